/*
 * Plays particle effects for the running ninja's movement, sword attacks and six combo steps.
 * Start loads every prefab from Resources paths, including a fixed array of six combo prefabs, so
 * Play calls must come after Start. Each Play method instantiates its prefab, then SetPosition
 * snaps it to this object's world position and rotation. Run, jump and land effects are parented
 * to this object's parent, so the object must have one; sword, slide and combo effects are
 * parented to this object. currentEffect holds only the latest spawn, which is what ClearEffects
 * removes.
 */
using UnityEngine;

public class RunNinjaEffectController : MonoBehaviour
{
    private GameObject ninjaRunEffect;
    private GameObject ninjaJumpEffect;
    private GameObject ninjaLandEffect;
    private GameObject ninjaSwordEffect;
    private GameObject ninjaSlideEffect;

    /// <summary>
    /// Combo slots 0 to 5; the range check in PlayerNinjaAttackCombo relies on this length.
    /// </summary>
    private GameObject[] ninjaAttackComboEffect = new GameObject[6];

    private GameObject currentEffect;

    private void Start()
    {
        ninjaRunEffect = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaRun");
        ninjaJumpEffect = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaJump");
        ninjaLandEffect = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaLand");
        ninjaSwordEffect = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaAttack_Basic");
        ninjaSlideEffect = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaSlide");

        ninjaAttackComboEffect[0] = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaAttack_Combo1");
        ninjaAttackComboEffect[1] = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaAttack_Combo2");
        ninjaAttackComboEffect[2] = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaAttack_Combo3");
        ninjaAttackComboEffect[3] = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaAttack_Combo4");
        ninjaAttackComboEffect[4] = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaAttack_Combo5");
        ninjaAttackComboEffect[5] = Resources.Load<GameObject>("Effects/Ninja/PRT_NinjaAttack_Combo6");
    }

    public void PlayNinjaRunEffect()
    {
        // Parenting to the parent keeps the effect attached to the ninja's root rather than to
        // this child object's own motion.
        currentEffect = Instantiate(ninjaRunEffect, gameObject.transform.parent.gameObject.transform);
        // Instantiating under a parent keeps the prefab's local offset, so the pose is reset here
        // to match this object exactly.
        SetPosition();
    }

    public void PlayNinjaJumpEffect()
    {
        currentEffect = Instantiate(ninjaJumpEffect, gameObject.transform.parent.gameObject.transform);
        SetPosition();
    }

    public void PlayNinjaLandEffect()
    {
        currentEffect = Instantiate(ninjaLandEffect, gameObject.transform.parent.gameObject.transform);
        SetPosition();

    }

    public void PlayNinjaSwordEffect()
    {
        currentEffect = Instantiate(ninjaSwordEffect, gameObject.transform.transform);
        SetPosition();

    }

    public void PlayNinjaSlideEffect()
    {
        currentEffect = Instantiate(ninjaSlideEffect, gameObject.transform.transform);
        SetPosition();

    }

    /// <summary>
    /// Accepts only 0 to 5; for example, num 6 logs an error and spawns nothing.
    /// </summary>
    public void PlayerNinjaAttackCombo(int num)
    {
        if (num < 0 || num >= ninjaAttackComboEffect.Length)
        {
            Debug.LogError($"There are not {num} combo effects");
            return;
        }
        currentEffect = Instantiate(ninjaAttackComboEffect[num], gameObject.transform);
        SetPosition();
    }

    /// <summary>
    /// Only the most recently spawned effect is destroyed; earlier ones are untouched.
    /// </summary>
    public void ClearEffects()
    {
        Destroy(currentEffect);
    }

    /// <summary>
    /// Copies world position and rotation, so the result is the same whichever transform the effect
    /// was parented to; currentEffect must already be set.
    /// </summary>
    private void SetPosition()
    {
        currentEffect.transform.position = gameObject.transform.position;
        currentEffect.transform.rotation = gameObject.transform.rotation;
    }
}
