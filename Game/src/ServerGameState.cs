/*
 * Every new match state starts in Waiting mode with an empty player list sized for one entry per
 * player.
 */
using System.Collections.Generic;


public class ServerGameState
{
    public NinjaGameMode CurrentMode { get; set; }
    public List<PlayerServerStateData> PlayerStates { get; set; }

    public ServerGameState()
    {
        CurrentMode = NinjaGameMode.Waiting;
        PlayerStates = new List<PlayerServerStateData>(GamePlayerManager.PlayersPerGame);
    }
}
