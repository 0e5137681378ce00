/*
 * Plays swing particle effects for the golfing ninja, one method per club type. Start loads each
 * prefab from a Resources path, so any Play call made before Start runs has no loaded prefab to
 * spawn. Each Play method instantiates its prefab as a child of this object, so the effect moves
 * with the ninja. The latest spawn is stored in currentEffect, and no method here reads it.
 */
using UnityEngine;

public class GolfNinjaEffectController : MonoBehaviour
{
    private GameObject driverSwingEffect;
    private GameObject woodSwingEffect;
    private GameObject ironSwingEffect;
    private GameObject ninjaIronSwingEffect;
    private GameObject wedgeSwingEffect;

    private GameObject currentEffect;

    private void Start()
    {
        // Resources.Load returns null when no asset exists at the path, so every prefab must stay
        // at these paths under a Resources folder.
        driverSwingEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Swing_Driver");
        woodSwingEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Swing_Wood");
        ironSwingEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Swing_Iron");
        ninjaIronSwingEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Swing_NinjaIron");
        wedgeSwingEffect = Resources.Load<GameObject>("Effects/Clubs/PRT_Swing_Wedge");
    }

    public void PlayDriverSwingEffect()
    {
        currentEffect = Instantiate(driverSwingEffect, gameObject.transform);
    }

    public void PlayWoodSwingEffect()
    {
        currentEffect = Instantiate(woodSwingEffect, gameObject.transform);
    }

    public void PlayIronSwingEffect()
    {
        currentEffect = Instantiate(ironSwingEffect, gameObject.transform);
    }

    public void PlayNinjaIronSwingEffect()
    {
        currentEffect = Instantiate(ninjaIronSwingEffect, gameObject.transform);
    }

    public void PlayWedgeSwingEffect()
    {
        currentEffect = Instantiate(wedgeSwingEffect, gameObject.transform);
    }
}
