/// <summary>
/// The match server's state of one player in the game (ServerGameState.PlayerStates).
/// </summary>
public class PlayerServerStateData
{
    /// <summary>
    /// The player's network object; a player without one, or with an unassigned netId, is not in
    /// the game.
    /// </summary>
    public NetworkPlayer NetPlayer { get; set; }
}
