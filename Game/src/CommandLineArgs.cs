/// <summary>
/// How the game was started.
/// </summary>
public static class CommandLineArgs
{
    /// <summary>
    /// True while the player is in a networked match.
    /// </summary>
    public static bool IsMultiplayer { get; set; }
}
