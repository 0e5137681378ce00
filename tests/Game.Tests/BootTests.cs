/*
 * Tests the boot scene's login and data load. Each test builds the boot scene, runs it until
 * loaded and then checks the visible login state together with what the shared data store and
 * player manager hold, compared against the backend's own records. A returning player is made by
 * booting once, wiping the engine and the data store while the backend keeps the account, and
 * booting again. The network and catalog cases check that the connection error popup appears.
 */
using System.Linq;
using PlayFab;
using TelreRex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// Job J1: the boot scene logs in and loads the player.
/// </summary>
public class BootTests : GameTest
{
    [Fact]
    public void ReturningPlayerLoadsEverythingAndIsOfferedPlay()
    {
        bool hasAllData = false;
        EventManager.HasAllData onHasAllData = () => hasAllData = true;
        // The first boot creates the account; the resets below clear the engine and the local data
        // but leave the backend account, so the second boot sees a returning player.
        BootScene.Create().RunUntilLoaded();
        EngineHost.Reset();
        DataStore.Reset();
        PlayFabManager.IsNewPlayer = false;
        // Subscribed only for the second boot, so the flag reports that boot alone; the finally
        // removes the handler, so the static event holds on to nothing after the test.
        EventManager.OnHasAllData += onHasAllData;
        BootScene boot = BootScene.Create();
        try
        {
            Assert.True(boot.RunUntilLoaded());
        }
        finally
        {
            EventManager.OnHasAllData -= onHasAllData;
        }

        Assert.True(hasAllData);
        Assert.Equal("Play!", boot.LoginButtonText);
        Assert.True(boot.LoginButton.gameObject.activeSelf);
        Assert.Equal(PlayFabBackend.Balance("GC"), DataStore.LocalPlayerData.Gold);
        Assert.Equal(PlayFabBackend.Balance("NG"), DataStore.LocalPlayerData.Gems);
        Assert.NotEmpty(DataStore.ClubCatalog.GetItems());
        Assert.NotEmpty(DataStore.ChestCatalog.GetItems());
        PlayerInventory inventory = DataStore.LocalPlayerData.Inventory;
        // Every club type must have a current club of that same type equipped.
        foreach (ClubType clubType in System.Enum.GetValues(typeof(ClubType)))
        {
            Assert.Equal(clubType, inventory.CurrentClubs[clubType].CatalogData.ClubType);
        }
        Assert.Equal("NinjaMale", inventory.CurrentSkin.CatalogData.ItemId);
        Assert.Equal("Katana", inventory.CurrentWeapon.CatalogData.ItemId);
        Assert.Equal("RW-Shuriken", inventory.CurrentRangedWeapon.CatalogData.ItemId);
        // The local ball count equals the number of Ball-class items in the backend inventory.
        Assert.Equal(PlayFabBackend.Inventory().Count(i => i.ItemClass == "Ball"), inventory.Balls.Count);
        Assert.NotNull(DataStore.LocalPlayerData.DailyChallenge);
        // The daily challenge timer must be counting, with between one second and a day left.
        Assert.InRange(Timers.DailyChallengeTimer.TimeRemaining, 1f, 24 * 3600f);
        Assert.NotEmpty(DataStore.ResortData.Resorts);
        Assert.NotEmpty(DataStore.UpgradeData.Upgrades);
    }

    [Fact]
    public void NewDeviceLogsInAgainUntilItsAccountHoldsAClub()
    {
        BootScene boot = BootScene.Create();
        Assert.True(boot.RunUntilLoaded());

        Assert.True(PlayFabManager.IsNewPlayer);
        Assert.NotEqual("Play!", boot.LoginButtonText);
        Assert.Contains(DataStore.LocalPlayerData.Inventory.Clubs, club => club.CatalogData.ClubType == ClubType.Driver);
        // GetInt returns the -1 default only when the key is missing, so 0 shows that the boot
        // wrote the intro flag.
        Assert.Equal(0, PlayerPrefs.GetInt("ng_has_shown_intro", -1));
    }

    [Fact]
    public void ProfileWithoutANameGetsAGuestNameSavedOnTheBackend()
    {
        BootScene.Create().RunUntilLoaded();

        // A profile with no name gets a name starting with "GuestNinja", and the same name is
        // stored on the backend.
        Assert.StartsWith("GuestNinja", PlayFabManager.DisplayName);
        Assert.Equal(PlayFabManager.DisplayName, PlayFabBackend.DisplayName);
    }

    [Fact]
    public void WithoutNetworkTheConnectionFailureShows()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        BootScene boot = BootScene.Create();

        Assert.True(boot.RunUntilLoaded());
        Assert.True(boot.ConnectionErrorPopup.activeSelf);
        // No PlayFab id means the login never reached the backend.
        Assert.Null(PlayFabBackend.PlayFabId);
    }

    [Fact]
    public void WhenTheCatalogFailsTheConnectionFailureShows()
    {
        BootScene boot = BootScene.Create();
        // With the manager pointed at catalog version "Retired", the catalog load fails and the
        // error popup shows in place of the login button.
        SceneBuilder.Set(boot.PlayFabManager, "currentCatalogVersion", "Retired");

        Assert.True(boot.RunUntilLoaded());
        Assert.True(boot.ConnectionErrorPopup.activeSelf);
        Assert.False(boot.LoginButton.gameObject.activeSelf);
    }
}
