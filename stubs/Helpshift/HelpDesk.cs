// Stand-in for the Helpshift support service: showing the help screen shows nothing.
namespace Helpshift
{
    /// <summary>The support screen.</summary>
    public static class HelpDesk
    {
        public static void ShowHelp()
        {
        }
    }
}
