/*
 * Spawns inspector-assigned particle prefabs for an enemy ninja's death, appearance, attacks,
 * digging and hits. Each Play method instantiates one prefab as a child of this object, so the
 * effect follows the enemy. The most recent spawn is kept in currentEffect, and nothing here
 * destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyNinjaEffectController : MonoBehaviour
{
    public GameObject dieEffect;
    public GameObject appearEffect;

    public GameObject defaultAttackEffect;
    public GameObject giantAttackEffect;
    public GameObject gopherDirtEffect;

    [SerializeField, Header("Effect Lists")]
    private List<GameObject> hitEffects;

    private GameObject currentEffect;

    public void PlayDieEffect()
    {
        currentEffect = Instantiate(dieEffect, gameObject.transform);
    }

    public void PlayDirtEffect()
    {
        currentEffect = Instantiate(gopherDirtEffect, gameObject.transform);
    }

    /// <summary>
    /// Picks one hit prefab at random; Random.Range with integers excludes the upper bound, so
    /// three entries give index 0, 1 or 2. An empty list logs a warning and spawns nothing.
    /// </summary>
    public void PlayHitEffect()
    {
        if (hitEffects.Count <= 0)
        {
            Debug.LogWarning("There is no hit effect assigned.");
            return;
        }

        int length = hitEffects.Count;
        int effectNumber = Random.Range(0, length);
        currentEffect = Instantiate(hitEffects[effectNumber], gameObject.transform);
    }

    public void PlayAppearEffect()
    {
        currentEffect = Instantiate(appearEffect, gameObject.transform);
    }

    public void PlayDefaultAttackEffect()
    {
        currentEffect = Instantiate(defaultAttackEffect, gameObject.transform);
    }

    public void PlayGiantAttackEffect()
    {
        currentEffect = Instantiate(giantAttackEffect, gameObject.transform);
    }
}
