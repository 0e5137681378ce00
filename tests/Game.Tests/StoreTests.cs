/*
 * Drives the store as a logged-in player does. Each test builds the screens it needs, calls their
 * purchase, tap or ad handlers, and advances frames. It then checks both the backend inventory and
 * balances and the client's DataStore copy. Purchases finish asynchronously, so assertions come
 * after RunFrames or inside RunUntil with a bound of 10. The expected figures assume that LogIn
 * leaves 1000 GC and 50 NG.
 */
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs J15 and J16: the store's club, tour and currency purchases, and ad rewards.
/// </summary>
public class StoreTests : GameTest
{
    /// <summary>The store screen with its tiles and hidden compare popup; taps the club's tile and gives the popup.</summary>
    private static StoreCompareController ComparePopup(string clubName)
    {
        // The popup is hidden before the first frame, so the assertion below proves that the tile
        // tap is what opens it.
        StoreScreenController store = SceneBuilder.Create<StoreScreenController>("Store");
        store.dailyDealPrefab = Prefab<DailyDealClubController>().gameObject;
        GameObject popup = SceneBuilder.Get<GameObject>(store, "comparePopup");
        SceneBuilder.Wire(popup.AddComponent<StoreCompareController>());
        popup.SetActive(false);
        // One frame lets the store spawn its daily-deal tiles before they are searched.
        EngineHost.RunFrames(1);
        // Single throws unless exactly one tile shows this club name, so the name must be unique
        // among the tiles.
        Object.FindObjectsOfType<DailyDealClubController>().Single(tile => tile.clubNameText.text == clubName).OnTap();
        Assert.True(popup.activeSelf);
        return popup.GetComponent<StoreCompareController>();
    }

    private static int Owned(string itemId)
    {
        // Counts inventory entries, not a quantity field, so two copies of one item give 2.
        return PlayFabBackend.Inventory().Count(item => item.ItemId == itemId);
    }

    [Fact]
    public void AStoreTileBuysItsClubAndTheShownBalanceFallsByItsPrice()
    {
        LogIn();
        MainMenuController menu = CreateMainMenu();
        StoreCompareController compare = ComparePopup("Bamboo Driver");

        compare.BuyWithGold();

        // The menu exists before the purchase, so this checks that the shown gold refreshes to
        // 1000 − 400 = 600.
        Assert.True(EngineHost.RunUntil(() => SceneBuilder.Get<Text>(menu, "goldText").text == (1000 - 400).ToString(), 10));
        Assert.Equal(2, DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Driver).Count());
        // The price label still reads "400 Gold" after buying.
        Assert.Equal("400 Gold", SceneBuilder.Get<Text>(compare, "goldPriceText").text);
        Assert.Equal(2, Owned("DriverBasic"));
        Assert.Equal(1000 - 400, PlayFabBackend.Balance("GC"));
    }

    [Fact]
    public void AClubDearerThanTheBalanceIsNotBoughtInEitherCurrency()
    {
        LogIn();
        StoreCompareController compare = ComparePopup("Dragon Driver");
        // The compare side shows the already owned Bamboo Driver, not the tapped club.
        Assert.Equal("Bamboo Driver", compare.currName.text);

        compare.BuyWithGold();
        compare.BuyWithGems();
        // Both currencies are tried; unchanged balances of 1000 GC and 50 NG show that neither
        // purchase went through.
        EngineHost.RunFrames(5);

        Assert.Equal(0, Owned("DriverDragon"));
        Assert.DoesNotContain(DataStore.LocalPlayerData.Inventory.Clubs, club => club.CatalogData.ItemId == "DriverDragon");
        Assert.Equal(1000, PlayFabBackend.Balance("GC"));
        Assert.Equal(50, PlayFabBackend.Balance("NG"));
    }

    [Fact]
    public void ATourIsBoughtAndConsumed()
    {
        BootScene boot = LogIn();
        // The bool stays null until a callback fires, so RunUntil waits for either success or
        // failure.
        bool? bought = null;

        boot.PlayFabManager.PurchaseGolfTour(DataStore.TourCatalog.Items["Tour-White"], () => bought = true, () => bought = false);

        Assert.True(EngineHost.RunUntil(() => bought != null, 10));
        Assert.True(bought);
        // The tour was paid for, 1000 − 50 = 950, yet no copy remains, so it was consumed on
        // purchase.
        Assert.Equal(0, Owned("Tour-White"));
        Assert.Equal(1000 - 50, PlayFabBackend.Balance("GC"));
    }

    [Fact]
    public void ATourDearerThanTheBalanceStartsNoRound()
    {
        LogIn();
        CarrouselController carrousel = CreateCarrousel();
        // Two purchases at 500 GC each drain 1000 to 0, so the tour cannot be afforded.
        for (int i = 0; i < 2; i++)
        {
            PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { CatalogVersion = "Main", ItemId = "Katana", VirtualCurrency = "GC", Price = 500 }, null, null);
        }
        EngineHost.RunFrames(1);

        carrousel.GetComponentInChildren<TourBeltController>().GetComponent<Button>().Click();
        EngineHost.RunFrames(5);

        // The round would have loaded the Matchmaking scene.
        Assert.DoesNotContain("Matchmaking", SceneManager.LoadedSceneNames);
        Assert.Equal(0, PlayFabBackend.Balance("GC"));
    }

    [Fact]
    public void ACurrencyPackIsCreditedOnlyOnceBillingAnswersPaid()
    {
        LogIn();
        MainMenuController menu = CreateMainMenu();
        CurrencyPurchaseController shop = SceneBuilder.Create<CurrencyPurchaseController>("BuyGems");
        EngineHost.RunFrames(1);

        shop.PurchaseGems(100);
        EngineHost.RunFrames(5);

        // Billing has not answered paid yet, so 50 NG stays uncredited.
        Assert.Equal(50, PlayFabBackend.Balance("NG"));
        Assert.Equal(50, DataStore.LocalPlayerData.Gems);

        // Once the product is marked paid, the same call credits 100: 50 + 100 = 150 on the
        // backend, in DataStore and on the menu label.
        Billing.Store.SetPaid("gem_pack_small");
        shop.PurchaseGems(100);

        Assert.True(EngineHost.RunUntil(() => DataStore.LocalPlayerData.Gems == 150, 10));
        Assert.Equal(150, PlayFabBackend.Balance("NG"));
        Assert.Equal("150", SceneBuilder.Get<Text>(menu, "gemsText").text);
    }

    [Fact]
    public void AnAdRewardIsClaimedOnlyWhenAnAdWasReady()
    {
        LogIn();

        IronSourceHelper.ShowRewardedVideo(5);
        EngineHost.RunFrames(5);

        // With no ad ready, no gems are added, and the remaining count reads "3".
        Assert.Equal(50, PlayFabBackend.Balance("NG"));
        Assert.Equal("3", PlayFabBackend.ReadOnlyData()["AdRewardsRemaining"]);

        Ads.RewardedVideo.GiveAd();
        IronSourceHelper.ShowRewardedVideo(5);

        // After an ad is supplied, the reward of 5 gives 50 + 5 = 55 and the count drops to "2".
        Assert.True(EngineHost.RunUntil(() => DataStore.LocalPlayerData.Gems == 55, 10));
        Assert.Equal(55, PlayFabBackend.Balance("NG"));
        Assert.Equal("2", PlayFabBackend.ReadOnlyData()["AdRewardsRemaining"]);
    }
}
