/// <summary>
/// The way into the Helpshift support service.
/// </summary>
public static class HelpshiftStartup
{
    /// <summary>
    /// Opens Helpshift's help screen.
    /// </summary>
    public static void ShowHelp()
    {
        Helpshift.HelpDesk.ShowHelp();
    }
}
