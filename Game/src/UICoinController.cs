using UnityEngine;

/// <summary>
/// A coin that pops up on the HUD when the runner collects one.
/// </summary>
public class UICoinController : MonoBehaviour
{
    /// <summary>
    /// Removes the coin after the given seconds, which leaves its pop animation time to play.
    /// </summary>
    public void Die(int seconds)
    {
        Destroy(gameObject, seconds);
    }
}
