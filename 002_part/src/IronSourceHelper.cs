/// <summary>
/// Rewarded ads.
/// </summary>
public static class IronSourceHelper
{
    /// <summary>
    /// How many ad rewards the player may still claim, as the backend last said.
    /// </summary>
    public static int AdRewardsAvailable { get; set; }
}
