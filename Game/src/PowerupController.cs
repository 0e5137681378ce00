using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's power-ups. A power-up pickup hands its power over with SetPower, and the power-up
/// button uses it with UsePower. HEAL gives the runner its full health at once; the others last
/// powerTime seconds: INVULNERABLE (no damage taken), DOUBLECOINS (each coin counts twice),
/// SPEEDBOOST (faster running) and LUNARLEAPS (lighter gravity, so higher and longer jumps).
/// </summary>
public class PowerupController : MonoBehaviour
{
    public float powerTime = 10f;
    public float speedBoostMultiplier = 1.5f;
    public float lunarGravityScale = 0.3f;

    private bool hasPower;
    private PickupController.PickupType heldPower;
    private readonly Dictionary<PickupController.PickupType, float> timeLeft = new Dictionary<PickupController.PickupType, float>();

    /// <summary>
    /// Holds the power until it is used; a new one replaces one not yet used.
    /// </summary>
    public void SetPower(PickupController.PickupType type)
    {
        heldPower = type;
        hasPower = true;
    }

    /// <summary>
    /// Uses the held power; with none held it does nothing. Using a power already in effect starts
    /// its time again.
    /// </summary>
    public void UsePower()
    {
        if (!hasPower)
        {
            return;
        }
        hasPower = false;

        if (heldPower == PickupController.PickupType.HEAL)
        {
            RunningBehavior runner = this.GetGamePlayer().RunningBehavior;
            runner.Heal();
        }
        else
        {
            timeLeft[heldPower] = powerTime;
        }
    }

    /// <summary>
    /// Whether the power is in effect now.
    /// </summary>
    public bool IsActive(PickupController.PickupType type)
    {
        return timeLeft.ContainsKey(type);
    }

    void Update()
    {
        foreach (PickupController.PickupType type in new List<PickupController.PickupType>(timeLeft.Keys))
        {
            timeLeft[type] -= Time.deltaTime;
            if (timeLeft[type] <= 0f)
            {
                timeLeft.Remove(type);
            }
        }
    }
}
