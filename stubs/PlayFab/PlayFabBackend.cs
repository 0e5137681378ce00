// Stand-in for PlayFab's server side, control surface: hosts and tests reset the title to its seed and read the logged-in player's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    /// <summary>
    /// The in-memory title behind PlayFabClientAPI, loaded from PlayFab/title.json beside this
    /// assembly. Reset goes back to the seed; the readers answer copies of the logged-in player's
    /// state and throw when nobody is logged in.
    /// </summary>
    public static class PlayFabBackend
    {
        private static Title title;

        internal static Title State
        {
            get { return title ??= Title.Load(SeedPath); }
        }

        /// <summary>The seed file: PlayFab/title.json in the directory of the stubs assembly.</summary>
        public static string SeedPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(PlayFabBackend).Assembly.Location), "PlayFab", "title.json"); }
        }

        /// <summary>Drops every account made since the seed and logs out.</summary>
        public static void Reset()
        {
            title = Title.Load(SeedPath);
        }

        private static Player Current
        {
            get { return State.Current ?? throw new InvalidOperationException("No player is logged in"); }
        }

        /// <summary>The logged-in player's id, or null.</summary>
        public static string PlayFabId
        {
            get { return State.Current?.PlayFabId; }
        }

        public static string DisplayName
        {
            get { return Current.DisplayName; }
        }

        /// <summary>The balance of a virtual currency ("GC" gold, "NG" gems).</summary>
        public static int Balance(string currency)
        {
            return Current.Balance(currency);
        }

        public static List<ItemInstance> Inventory()
        {
            return Current.Inventory.Select(Title.Copy).ToList();
        }

        public static Dictionary<string, string> UserData()
        {
            return new Dictionary<string, string>(Current.UserData);
        }

        public static Dictionary<string, string> ReadOnlyData()
        {
            return new Dictionary<string, string>(Current.ReadOnlyData);
        }

        public static Dictionary<string, int> Statistics()
        {
            return new Dictionary<string, int>(Current.Statistics);
        }
    }
}
