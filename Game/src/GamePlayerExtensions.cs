using UnityEngine;

/// <summary>
/// Finds the GamePlayer that a component belongs to.
/// </summary>
public static class GamePlayerExtensions
{
    /// <summary>
    /// The GamePlayer on this object or one of its parents, or null.
    /// </summary>
    public static GamePlayer GetGamePlayer(this Component component)
    {
        return component.GetComponentInParent<GamePlayer>();
    }

    /// <summary>
    /// Whether the component belongs to this device's player; a component of no player is not.
    /// </summary>
    public static bool IsLocalPlayer(this Component component)
    {
        GamePlayer player = component.GetGamePlayer();
        return player != null && player.IsLocalPlayer();
    }
}
