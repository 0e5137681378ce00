using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the players of the current round; each GamePlayer adds itself when it wakes.
/// </summary>
public class GamePlayerManager : MonoBehaviour
{
    /// <summary>
    /// Players in one networked match.
    /// </summary>
    public const int PlayersPerGame = 2;

    public List<GamePlayer> GamePlayers { get; } = new List<GamePlayer>();

    /// <summary>
    /// This device's player in the current round, or null outside a round.
    /// </summary>
    public static GamePlayer LocalPlayer
    {
        get
        {
            GamePlayerManager manager = FindObjectOfType<GamePlayerManager>();
            return manager != null ? manager.GamePlayers.Find(player => player != null && player.IsLocalPlayer()) : null;
        }
    }

    void Awake()
    {
        foreach (GamePlayer player in FindObjectsOfType<GamePlayer>())
        {
            if (!GamePlayers.Contains(player))
            {
                GamePlayers.Add(player);
            }
        }
    }
}
