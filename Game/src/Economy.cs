/// <summary>
/// Prices of the game's economy.
/// </summary>
public static class Economy
{
    /// <summary>
    /// The gems that skip a wait: one per whole minute left, rounded down, as for chest slots.
    /// </summary>
    public static int GetGemValueOfTimeSeconds(float seconds)
    {
        return seconds <= 0f ? 0 : (int)(seconds / 60f);
    }
}
