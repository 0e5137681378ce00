// Stand-in for the rewarded-video ad network (IronSource): no ad is ready unless a test's own call gives one.
using System;
using UnityEngine;

namespace Ads
{
    /// <summary>Rewarded videos: showing one answers rewarded on a later frame only if one was ready, and uses it up.</summary>
    public static class RewardedVideo
    {
        private static int ready;

        public static void Show(Action<bool> onClosed)
        {
            bool rewarded = ready > 0;
            if (rewarded)
            {
                ready--;
            }
            EngineHost.Post(() => onClosed?.Invoke(rewarded));
        }

        /// <summary>A test's own call: makes one ad ready.</summary>
        public static void GiveAd()
        {
            ready++;
        }

        public static void Reset()
        {
            ready = 0;
        }
    }
}
