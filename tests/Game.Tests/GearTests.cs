/*
 * Exercises choosing, unlocking and upgrading clubs, weapons and skins through the menu
 * controllers, checking DataStore's local inventory against the backend's inventory, balance and
 * user data. Gear comes through the shared helpers: BuyChest or a won daily challenge puts a chest
 * on the account, and OpenChestsAndLogInAgain opens it and restarts so that its shards load. Menu,
 * GearTab, WeaponScreenAndUpgradePopup and SkinCard then build the screens and find the card for
 * an item. Its select, upgrade or equip call is awaited until backend and local state agree, and a
 * Restart at the end of some tests shows the choice was saved.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs J17 to J20: clubs, weapons and skins chosen, unlocked with shards and upgraded.
/// </summary>
public class GearTests : GameTest
{
    /// <summary>
    /// The logged-in player's local inventory as last loaded; a Restart replaces it.
    /// </summary>
    private static PlayerInventory Inventory
    {
        get { return DataStore.LocalPlayerData.Inventory; }
    }

    /// <summary>
    /// Backend count of an item: a stack counts its remaining uses, an item whose RemainingUses is
    /// null counts 1, and none gives 0; a stack of 5 shards gives 5.
    /// </summary>
    private static int Owned(string itemId)
    {
        return PlayFabBackend.Inventory().Where(item => item.ItemId == itemId).Sum(item => item.RemainingUses ?? 1);
    }

    /// <summary>The main menu with its ninja model and its club and weapon compare and upgrade popups.</summary>
    private static MainMenuController Menu()
    {
        // The menu from CreateMainMenu gets the ninja model and the compare and upgrade
        // controllers on its popup objects, each passed to SceneBuilder.Wire.
        MainMenuController menu = CreateMainMenu();
        SceneBuilder.Wire(menu.ninja.AddComponent<NinjaModelController>());
        SceneBuilder.Wire(SceneBuilder.Get<GameObject>(menu, "clubComparePopup").AddComponent<StoreCompareController>());
        GameObject weaponCompare = SceneBuilder.Get<GameObject>(menu, "weaponComparePopup");
        weaponCompare.AddComponent<PopupController>();
        SceneBuilder.Wire(weaponCompare.AddComponent<WeaponCompareController>());
        SceneBuilder.Wire(SceneBuilder.Get<GameObject>(menu, "weaponUpgradePopup").AddComponent<WeaponUpgradePopup>());
        SceneBuilder.Wire(SceneBuilder.Get<GameObject>(menu, "clubUpgradePopup").AddComponent<ClubUpgradePopup>());
        return menu;
    }

    private static void GearTab()
    {
        // The club list and its tile are prefabs under an inactive holder, so only the copies
        // GearTabController makes run; two frames let it fill the tiles.
        ClubSelectController clubList = Prefab<ClubSelectController>();
        clubList.clubPrefab = Prefab<ClubController>(typeof(Button)).gameObject;
        SceneBuilder.Create<GearTabController>("GearTab").clubListPrefab = clubList.gameObject;
        EngineHost.RunFrames(2);
    }

    private static WeaponUpgradePopup WeaponScreenAndUpgradePopup()
    {
        MainMenuController menu = Menu();
        WeaponScreenController screen = SceneBuilder.Create<WeaponScreenController>("WeaponScreen");
        screen.weaponPrefab = Prefab<WeaponController>(typeof(Button)).gameObject;
        SceneBuilder.Set(screen, "rangedWeaponPrefab", Prefab<RangedWeaponButtonController>(typeof(Button)).gameObject);
        EngineHost.RunFrames(2);
        // The popup returned is the one Menu added to the menu's weaponUpgradePopup object.
        return SceneBuilder.Get<GameObject>(menu, "weaponUpgradePopup").GetComponent<WeaponUpgradePopup>();
    }

    private static WeaponController WeaponCard(string weaponId)
    {
        // Single fails unless exactly one card shows the weapon.
        return Object.FindObjectsOfType<WeaponController>().Single(card => card.SelectedWeapon.CatalogData.ItemId == weaponId);
    }

    private static SkinController SkinCard(string skinId)
    {
        // Each call makes a new skin screen; a second call would double the cards and make Single
        // fail, so tests call it once.
        SceneBuilder.Create<SkinScreenController>("SkinScreen").skinPrefab = Prefab<SkinController>(typeof(Button)).gameObject;
        EngineHost.RunFrames(2);
        return Object.FindObjectsOfType<SkinController>().Single(card => card.Skin.ItemId == skinId);
    }

    /// <summary>
    /// Wins a daily-challenge round on its par-5 hole: under par earns the chest with Dragon Driver
    /// shards, par the chest with Naginata shards. Logs in again so that the chest loads.
    /// </summary>
    private static void WinDailyChallengePrize(int strokes)
    {
        // Hole 2 has par 5, so 4 strokes is under par and 5 is par; either must win, and Restart
        // loads the prize chest.
        Assert.True(EndRound(2, strokes, dailyChallenge: true).HasWon);
        Restart();
    }

    /// <summary>Opens every chest held, then logs in again so that their contents load.</summary>
    private static void OpenChestsAndLogInAgain()
    {
        // One callback per chest is counted, and frames run until every chest held has answered.
        int opened = 0;
        foreach (InventoryItem<Chest> chest in Inventory.Chests)
        {
            PlayFabManager.OpenChest(chest.InstanceData, items => opened++);
        }
        Assert.True(EngineHost.RunUntil(() => opened == Inventory.Chests.Count, 10));
        Restart();
    }

    [Fact]
    public void ChoosingAClubMakesItCurrentAndSavesItForTheNextLogin()
    {
        BootScene boot = LogIn();
        // Buying a second DriverBasic gives two tiles named Bamboo Driver, of which only one is
        // selected.
        boot.PlayFabManager.PurchaseGolfClub(DataStore.ClubCatalog.Items["DriverBasic"], CurrencyType.Gold);
        Assert.True(EngineHost.RunUntil(() => Inventory.GetClubsOfType(ClubType.Driver).Count() == 2, 10));
        Menu();
        GearTab();
        ClubController[] drivers = Object.FindObjectsOfType<ClubController>().Where(tile => tile.clubNameText.text == "Bamboo Driver").ToArray();
        ClubController other = drivers.Single(tile => !tile.selectedBanner.activeSelf);

        // Selecting the other moves the banner so exactly one tile shows it, and saves its
        // instance id as CurrentDriver, which the next login loads.
        other.ClubSelected();
        EngineHost.RunFrames(2);

        Assert.True(other.selectedBanner.activeSelf);
        Assert.Single(drivers, tile => tile.selectedBanner.activeSelf);
        string chosen = Inventory.CurrentClubs[ClubType.Driver].InstanceData.ItemInstanceId;
        Assert.Equal(chosen, PlayFabBackend.UserData()["CurrentDriver"]);
        Restart();
        Assert.Equal(chosen, Inventory.CurrentClubs[ClubType.Driver].InstanceData.ItemInstanceId);
    }

    [Fact]
    public void UnlockingAClubSpendsItsUnlockPriceInShards()
    {
        LogIn();
        // The under-par prize gives the Dragon Driver its shards, 5/5 on the tile, so the tile can
        // be pressed.
        WinDailyChallengePrize(4);
        OpenChestsAndLogInAgain();
        Menu();
        GearTab();
        ClubController dragon = Object.FindObjectsOfType<ClubController>().Single(tile => tile.clubNameText.text == "Dragon Driver");
        Assert.Equal("5/5", dragon.progressText.text);
        Assert.True(dragon.GetComponent<Button>().interactable);

        // Selecting a locked club with enough shards unlocks it: the backend then holds one
        // DriverDragon and no shards, and the local shard count is 0.
        dragon.ClubSelected();

        Assert.True(EngineHost.RunUntil(() => Inventory.Clubs.Any(club => club.CatalogData.ItemId == "DriverDragon"), 10));
        Assert.Equal(1, Owned("DriverDragon"));
        Assert.Equal(0, Owned("Shard-DriverDragon"));
        Assert.Equal(0, Inventory.ShardsForItem("DriverDragon"));
    }

    [Fact]
    public void AClubUpgradesThroughItsPopup()
    {
        LogIn();
        // An EnemyChest gives the Bamboo Driver its 5 shards; clearing the driver's CustomData
        // makes it read as level 1.
        BuyChest("EnemyChest");
        OpenChestsAndLogInAgain();
        Inventory.CurrentClubs[ClubType.Driver].InstanceData.CustomData = null;
        int gold = PlayFabBackend.Balance("GC");
        MainMenuController menu = Menu();
        GearTab();
        ClubController bamboo = Object.FindObjectsOfType<ClubController>().Single(tile => tile.clubNameText.text == "Bamboo Driver");
        bamboo.ClubSelected();
        ClubUpgradePopup popup = SceneBuilder.Get<GameObject>(menu, "clubUpgradePopup").GetComponent<ClubUpgradePopup>();
        // Popup texts: level 1, shards 5 of 5, and the gold held against a cost of 100.
        Assert.Equal(new[] { "1", "5/5", gold + "/100" }, new[] { "currLevelText", "shardCost", "goldCost" }.Select(field => SceneBuilder.Get<Text>(popup, field).text));
        // SetClub with DriverDragon and true leaves the tile's Button not interactable; the
        // upgrade goes on through the popup already open.
        bamboo.SetClub(DataStore.ClubCatalog.Items["DriverDragon"], true);
        Assert.False(bamboo.GetComponent<Button>().interactable);

        popup.UpgradeClub();

        // The backend stores Level 2 on DriverBasic; the upgrade took 100 gold and all 5 shards,
        // and the Bamboo Driver tile reads Level 2.
        Assert.True(EngineHost.RunUntil(() => PlayFabBackend.Inventory().Single(item => item.ItemId == "DriverBasic").CustomData["Level"] == "2", 10));
        EngineHost.RunFrames(2);
        Assert.Equal(gold - 100, PlayFabBackend.Balance("GC"));
        Assert.Equal(0, Owned("Shard-DriverBasic"));
        Assert.Equal("Level 2", Object.FindObjectsOfType<ClubController>().Single(tile => tile.clubNameText.text == "Bamboo Driver").levelText.text);
    }

    [Fact]
    public void AnUpgradeWithEnoughGoldAndShardsRaisesTheLevelAndSpendsThem()
    {
        LogIn();
        // A StarChest gives Katana shards; the Katana's CustomData is then cleared so it starts at
        // level 1.
        BuyChest("StarChest", 1);
        OpenChestsAndLogInAgain();
        int gold = PlayFabBackend.Balance("GC");
        WeaponUpgradePopup popup = WeaponScreenAndUpgradePopup();
        InventoryItem<Weapon> katana = Inventory.CurrentWeapon;
        katana.InstanceData.CustomData = null;
        WeaponCard("Katana").WeaponSelected();
        Assert.True(SceneBuilder.Get<Button>(popup, "upgradeButton").interactable);

        popup.UpgradeWeapon();

        // LevelInfo reads the level from the instance data; both it and the backend's CustomData
        // show 2 afterwards.
        Assert.True(EngineHost.RunUntil(() => LevelInfo.GetItemLevel(katana.InstanceData) == 2, 10));
        EngineHost.RunFrames(1);
        Assert.Equal("2", PlayFabBackend.Inventory().Single(item => item.ItemId == "Katana").CustomData["Level"]);
        // 100 gold and every Katana shard are spent, locally and on the backend.
        Assert.Equal(gold - 100, PlayFabBackend.Balance("GC"));
        Assert.Equal(gold - 100, DataStore.LocalPlayerData.Gold);
        Assert.Equal(0, Owned("Shard-Katana"));
        Assert.Equal(0, Inventory.ShardsForItem("Katana"));
        WeaponController card = Object.FindObjectsOfType<WeaponController>().Single(c => c.SelectedWeapon == katana);
        Assert.Equal("Level 2", SceneBuilder.Get<Text>(card, "levelText").text);
        // Reopening the card shows damage 26 at the new level and 27 for the level after it.
        card.WeaponSelected();
        Assert.Equal("26", SceneBuilder.Get<Text>(popup, "damageStat").text);
        Assert.Equal("27", SceneBuilder.Get<Text>(popup, "damageStatNew").text);
    }

    [Fact]
    public void AnUpgradeWithoutEnoughShardsIsRefused()
    {
        LogIn();
        // Without a chest the Katana has no shards, so the button is off, and calling
        // UpgradeWeapon anyway changes nothing.
        WeaponUpgradePopup popup = WeaponScreenAndUpgradePopup();
        InventoryItem<Weapon> katana = Inventory.CurrentWeapon;
        popup.SetWeapon(katana);
        Assert.False(SceneBuilder.Get<Button>(popup, "upgradeButton").interactable);

        popup.UpgradeWeapon();
        EngineHost.RunFrames(5);

        Assert.Equal(1, LevelInfo.GetItemLevel(katana.InstanceData));
        Assert.Equal("1", PlayFabBackend.Inventory().Single(item => item.ItemId == "Katana").CustomData["Level"]);
        // Gold stays at 1000, on the backend and locally.
        Assert.Equal(1000, PlayFabBackend.Balance("GC"));
        Assert.Equal(1000, DataStore.LocalPlayerData.Gold);
    }

    [Fact]
    public void AWeaponCardUnlocksItsWeaponAndEquippingItMakesItCurrentAndSavesIt()
    {
        LogIn();
        // A StarChest and the par prize chest are opened; afterwards the Naginata card can be
        // unlocked.
        BuyChest("StarChest");
        WinDailyChallengePrize(5);
        OpenChestsAndLogInAgain();
        WeaponUpgradePopup popup = WeaponScreenAndUpgradePopup();
        // Selecting the locked card unlocks the Naginata and uses up its shards; selecting it
        // again opens the popup, with no upgrade possible and health 120.
        WeaponCard("Naginata").WeaponSelected();
        Assert.True(EngineHost.RunUntil(() => Inventory.Weapons.Any(weapon => weapon.CatalogData.ItemId == "Naginata"), 10));
        EngineHost.RunFrames(1);
        Assert.Equal(0, Inventory.ShardsForItem("Naginata"));
        InventoryItem<Weapon> naginata = Inventory.Weapons.Single(weapon => weapon.CatalogData.ItemId == "Naginata");
        WeaponCard("Naginata").WeaponSelected();
        Assert.False(SceneBuilder.Get<Button>(popup, "upgradeButton").interactable);
        Assert.Equal("120", SceneBuilder.Get<Text>(popup, "healthStat").text);

        // Equipping goes through the compare popup and takes effect on ClickAccept: the Naginata
        // becomes current, is saved as CurrentWeapon, is named on the screen and is the model
        // socket's only child.
        popup.EquipWeapon();
        Object.FindObjectOfType<WeaponCompareController>().ClickAccept();
        EngineHost.RunFrames(2);

        Assert.Same(naginata, Inventory.CurrentWeapon);
        Assert.Equal(naginata.InstanceData.ItemInstanceId, PlayFabBackend.UserData()["CurrentWeapon"]);
        Assert.Equal("Naginata", Object.FindObjectOfType<WeaponScreenController>().meleeNameText.text);
        var model = Object.FindObjectOfType<NinjaModelController>();
        Assert.Equal(1, model.weaponSocket.childCount);
        Assert.Contains("Naginata", model.weaponSocket.GetChild(0).name);
        // Switching to the Katana and back with no frames between must leave the Naginata saved,
        // as the login after Restart shows.
        WeaponCard("Katana").WeaponSelected();
        Assert.True(SceneBuilder.Get<Button>(popup, "upgradeButton").interactable);
        popup.EquipWeapon();
        Object.FindObjectOfType<WeaponCompareController>().ClickAccept();
        popup.SetWeapon(naginata);
        popup.EquipWeapon();
        Object.FindObjectOfType<WeaponCompareController>().ClickAccept();
        EngineHost.RunFrames(2);
        Restart();
        Assert.Equal("Naginata", Inventory.CurrentWeapon.CatalogData.ItemId);
    }

    [Fact]
    public void UnlockingASkinWithItsShardsGrantsIt()
    {
        LogIn();
        // Two EnemyChests give enough NinjaRed shards to unlock it; one chest alone leaves 10, too
        // few, as the next test shows.
        BuyChest("EnemyChest", 2);
        OpenChestsAndLogInAgain();
        SkinController card = SkinCard("NinjaRed");
        Assert.True(card.Locked && card.ReadyForUpgrade);

        // Selecting a locked, ready card grants the skin, spends its shards and shows the card
        // unlocked.
        card.SkinSelected();

        Assert.True(EngineHost.RunUntil(() => Inventory.Skins.Any(skin => skin.CatalogData.ItemId == "NinjaRed"), 10));
        EngineHost.RunFrames(1);
        Assert.Equal(1, Owned("NinjaRed"));
        Assert.Equal(0, Owned("Shard-NinjaRed"));
        Assert.Equal(0, Inventory.ShardsForItem("NinjaRed"));
        Assert.False(Object.FindObjectsOfType<SkinController>().Single(c => c.Skin.ItemId == "NinjaRed").Locked);
    }

    [Fact]
    public void ASkinWithFewerShardsIsRefused()
    {
        LogIn();
        BuyChest("EnemyChest", 1);
        OpenChestsAndLogInAgain();
        SkinController card = SkinCard("NinjaRed");
        // With 10 shards the card is not ready and its button is off, so the unlock is called on
        // CloudScriptFunctions directly.
        Assert.False(card.ReadyForUpgrade);
        Assert.False(card.GetComponent<Button>().interactable);
        bool? unlocked = null;

        CloudScriptFunctions.UnlockSkinWithShards(Inventory.GetShardItem(card.Skin), () => unlocked = true, () => unlocked = false);

        Assert.True(EngineHost.RunUntil(() => unlocked != null, 10));
        // The failure callback runs; no skin is granted and the 10 shards remain.
        Assert.False(unlocked);
        Assert.Equal(0, Owned("NinjaRed"));
        Assert.Equal(10, Inventory.ShardsForItem("NinjaRed"));
    }

    [Fact]
    public void ChoosingASkinSavesItAndDressesTheNinja()
    {
        LogIn();
        // The loader maps skin names to materials; the yellow one is kept to compare by reference.
        var yellow = new Material();
        NinjaSkinLoader ninja = SceneBuilder.Create<NinjaSkinLoader>("Ninja", typeof(Renderer));
        ninja.ninjaSkins = ScriptableObject.CreateInstance<NinjaSkins>();
        ninja.ninjaSkins.Skins = new List<NinjaSkins.NinjaSkin>
        {
            new NinjaSkins.NinjaSkin { Name = "NinjaMale", Mat = new Material() },
            new NinjaSkins.NinjaSkin { Name = "NinjaYellow", Mat = yellow }
        };
        SkinController card = SkinCard("NinjaYellow");
        SkinController male = Object.FindObjectsOfType<SkinController>().Single(c => c.Skin.ItemId == "NinjaMale");
        Assert.NotSame(yellow, ninja.GetComponent<Renderer>().material);

        // Yellow, then male, then yellow again: the last choice is the current skin, saved as
        // CurrentSkin, and the renderer uses that same yellow material object.
        card.SkinSelected();
        male.SkinSelected();
        card.SkinSelected();
        EngineHost.RunFrames(2);

        Assert.Equal("NinjaYellow", Inventory.CurrentSkin.CatalogData.ItemId);
        Assert.Equal(Inventory.CurrentSkin.InstanceData.ItemInstanceId, PlayFabBackend.UserData()["CurrentSkin"]);
        Assert.Same(yellow, ninja.GetComponent<Renderer>().material);
    }
}
