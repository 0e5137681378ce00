/// <summary>
/// What a player is doing in a round: waiting for it to start, playing golf, or running after the
/// ball.
/// </summary>
public enum NinjaGameMode
{
    Waiting,
    Golf,
    Running
}
