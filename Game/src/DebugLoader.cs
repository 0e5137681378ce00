/// <summary>
/// Developer settings for loading the game.
/// </summary>
public static class DebugLoader
{
    /// <summary>
    /// When set, a started round loads this hole in place of the one chosen in the menu.
    /// </summary>
    public static string FORCED_SCENE_LOAD_NAME;
}
