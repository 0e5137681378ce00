/// <summary>
/// The game's countdowns.
/// </summary>
public static class Timers
{
    public enum TimerState
    {
        Stopped,
        Started
    }

    /// <summary>
    /// Time left of the current daily challenge.
    /// </summary>
    public static Timer DailyChallengeTimer { get; } = new Timer();
}
