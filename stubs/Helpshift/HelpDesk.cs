// Stand-in for the Helpshift support service: showing the help screen is recorded, nothing is shown.
namespace Helpshift
{
    /// <summary>The support screen; counts how often it was asked for.</summary>
    public static class HelpDesk
    {
        public static int TimesShown { get; private set; }

        public static void ShowHelp()
        {
            TimesShown++;
        }

        public static void Reset()
        {
            TimesShown = 0;
        }
    }
}
