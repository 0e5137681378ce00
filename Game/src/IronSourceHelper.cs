using TelreRex.Data;
using UnityEngine;

/// <summary>
/// Rewarded ads.
/// </summary>
public static class IronSourceHelper
{
    /// <summary>
    /// How many ad rewards the player may still claim, as the backend last said.
    /// </summary>
    public static int AdRewardsAvailable { private get; set; }

    /// <summary>
    /// Shows a rewarded ad; once it was watched, the backend gives credits gems and counts the
    /// reward off. Nothing is claimed when no ad is ready or the ad was not watched.
    /// </summary>
    public static void ShowRewardedVideo(int credits)
    {
        Ads.RewardedVideo.Show((bool rewarded) =>
        {
            if (!rewarded)
            {
                Debug.Log("No rewarded ad was watched");
                return;
            }

            CloudScriptFunctions.GetAdReward(credits, (CloudScriptFunctions.GetAdRewardResult result) =>
            {
                AdRewardsAvailable = result.AdRewardsRemaining;
                // The backend answers the new total; the difference goes through PlayFabManager so
                // that the shown balance follows.
                Object.FindObjectOfType<PlayFabManager>().AddVirtualCurrency(CurrencyType.Gems, result.GemCount - DataStore.LocalPlayerData.Gems);
            }, () => { });
        });
    }
}
