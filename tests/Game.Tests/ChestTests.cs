/*
 * Tests the menu's chest buttons and slots and the chest-opening scene. CreateChestScreen builds
 * the opening scene's objects, and OpenChest waits for the rewards and then fires the chest's
 * animation events by hand in their order, returning the cards shown. Chests are bought or won
 * through rounds, then opened by type, by index or from the menu's four slots; each test checks
 * the local data against the backend inventory and balances. SlotStates and BackendChests turn the
 * slots and the backend chests into string arrays that can be compared.
 */
using System;
using System.Linq;
using System.Threading;
using PlayFab;
using PlayFab.ClientModels;
using TelreRex.Data;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs J12 (menu chest buttons), J13 (opening a chest) and J14 (timed chest slots).
/// </summary>
public class ChestTests : GameTest
{
    /// <summary>The chest-opening scene's objects: the screen, the chest with its animation events, a card prefab.</summary>
    internal static ChestScreenController CreateChestScreen()
    {
        // The card prefab carries an Animator, and the screen clones it once for each reward.
        ChestCardController card = SceneBuilder.Create<ChestCardController>("CardPrefab", typeof(Animator));
        var screen = SceneBuilder.Create<ChestScreenController>("ChestScreen");
        screen.cardPrefab = card.gameObject;
        var sound = SceneBuilder.Create<ChestSoundController>("ChestSound");
        // Each sound gets its own clip, so the played-clip list can be compared in order.
        sound.thudSound = new AudioClip();
        sound.openSound = new AudioClip();
        SceneBuilder.Set(screen, "chestSoundController", sound);
        // The chest's controller is added and wired to the screen's chest object, which holds the
        // animator whose triggers OpenChest waits on.
        SceneBuilder.Wire(screen.chest.gameObject.AddComponent<ChestController>());
        return screen;
    }

    /// <summary>Taps the chest once the rewards are in and plays its animation events.</summary>
    internal static ChestCardController[] OpenChest(ChestScreenController screen)
    {
        // The "Open" trigger is set once the rewards are in; tapping before then would find
        // nothing to show.
        Assert.True(EngineHost.RunUntil(() => screen.chest.Triggers.Contains("Open"), 10));
        ChestController chest = screen.chest.GetComponent<ChestController>();
        // Calls the tap and the animation events in the order the animation fires them: tap,
        // landing, opening, opened.
        chest.OnMouseDown();
        chest.Landed();
        chest.Open();
        chest.Opened();
        return screen.worldSpaceCanvas.GetComponentsInChildren<ChestCardController>();
    }

    private static int BallUses(string ballId)
    {
        // Adds up the remaining uses of every held ball with this id, counting a ball with no use
        // count as 0.
        return DataStore.LocalPlayerData.Inventory.Balls.Where(b => b.CatalogData.ItemId == ballId).Sum(b => b.InstanceData.RemainingUses ?? 0);
    }

    [Fact]
    public void OpeningAStarChestCreditsItsRewardsShowsTheirCardsAndRemovesIt()
    {
        BootScene boot = LogIn();
        BuyChest("StarChest");
        int gold = DataStore.LocalPlayerData.Gold;
        int balls = BallUses("Ball-Explode");
        boot.MainController.TransitionToChestScreen(MainController.ChestType.STAR);
        ChestScreenController screen = CreateChestScreen();

        ChestCardController[] cards = OpenChest(screen);

        // The star chest gives 250 gold, 5 Katana shards and 2 uses of the exploding ball, and the
        // cards list them in that order.
        Assert.Equal(gold + 250, DataStore.LocalPlayerData.Gold);
        Assert.Equal(5, DataStore.LocalPlayerData.Inventory.ShardsForItem("Katana"));
        Assert.Equal(balls + 2, BallUses("Ball-Explode"));
        Assert.Equal(new[] { "Gold x250", "Katana x5", "Bomb Ball x2" }, cards.Select(c => c.nameText.text + " " + c.amountText.text));
        ChestSoundController sound = SceneBuilder.Get<ChestSoundController>(screen, "chestSoundController");
        Assert.Equal(new[] { sound.thudSound, sound.openSound }, sound.audioSource.Played);
        Assert.Empty(DataStore.LocalPlayerData.Inventory.Chests);
        Assert.DoesNotContain(PlayFabBackend.Inventory(), i => i.ItemClass == "Chest");

        // The collect button appears only when the last card's animation ends; collecting returns
        // to the main menu.
        cards.Last().EndAnimation();
        Assert.True(screen.collectButton.activeSelf);
        screen.CollectButton();
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("MainMenu"), 10));
    }

    [Fact]
    public void OpeningByIndexOpensTheChestAtThatIndex()
    {
        BootScene boot = LogIn();
        BuyChest("EnemyChest");
        BuyChest("StarChest");
        BuyChest("EnemyChest");
        boot.MainController.TransitionToChestScreen(MainController.ChestType.STAR);
        ChestScreenController screen = CreateChestScreen();
        // Opens the star chest from the Enemy, Star, Enemy purchases, which leaves two enemy
        // chests.
        OpenChest(screen);
        screen.CollectButton();
        // The frames let the collect transition finish, and the screen is destroyed so that only
        // the next screen's chest remains.
        EngineHost.RunFrames(4);
        UnityEngine.Object.Destroy(screen.gameObject);

        // Index 1 now points at the second enemy chest; afterwards one enemy chest is left, and
        // its local instance id matches the backend's, so both sides removed the same instance.
        boot.MainController.TransitionToChestScreen(1);
        OpenChest(CreateChestScreen());

        Assert.Equal(new[] { "EnemyChest" }, PlayFabBackend.Inventory().Where(i => i.ItemClass == "Chest").Select(i => i.ItemId));
        Assert.Equal(DataStore.LocalPlayerData.Inventory.Chests.Single().InstanceData.ItemInstanceId, PlayFabBackend.Inventory().Single(i => i.ItemClass == "Chest").ItemInstanceId);
    }

    [Fact]
    public void ANewlyWonBallIsTheBackendsBallAndCanBeSpent()
    {
        BootScene boot = LogIn();
        InventoryItem<Ball> held = DataStore.LocalPlayerData.Inventory.Balls.Single();
        // Three uses spend the starting ball, so after the restart the only ball held is the one
        // the chest gives.
        for (int spent = 0; spent < 3; spent++)
        {
            boot.PlayFabManager.ConsumePlayerBall(held, (w, t) => { }, (w, t) => { }, 0, "");
            EngineHost.RunFrames(2);
        }
        // The restart reloads the inventory from the backend before the chest is bought.
        boot = Restart();
        BuyChest("StarChest");
        boot.MainController.TransitionToChestScreen(MainController.ChestType.STAR);
        OpenChest(CreateChestScreen());
        InventoryItem<Ball> won = DataStore.LocalPlayerData.Inventory.Balls.Single();
        bool spentWon = false;

        boot.PlayFabManager.ConsumePlayerBall(won, (w, t) => spentWon = true, (w, t) => { }, 0, "");
        EngineHost.RunFrames(2);

        Assert.True(spentWon);
        // The won ball arrives with 2 uses; spending one leaves 1, both locally and on the
        // backend.
        Assert.Equal(1, won.InstanceData.RemainingUses);
        Assert.Equal(1, PlayFabBackend.Inventory().Single(i => i.ItemId == "Ball-Explode").RemainingUses);
    }

    /// <summary>A chest button of the menu, with its gem skip button.</summary>
    private static T CreateChestButton<T>() where T : MonoBehaviour
    {
        GemResetButton gemButton = SceneBuilder.Create<GemResetButton>("GemResetButton");
        T button = SceneBuilder.Create<T>(typeof(T).Name);
        // The chest button's gem skip button is wired into its private field, as the menu scene
        // would do.
        SceneBuilder.Set(button, "gemResetButton", gemButton);
        return button;
    }

    [Fact]
    public void AStarChestButtonWhoseTimeHasRunOutOpensTheChestScreen()
    {
        BootScene boot = LogIn();
        // With the stars at the required count but no chest held yet, the button stays
        // non-interactable.
        DataStore.LocalPlayerData.CurrentStars = DataStore.StarChestStarsRequired;
        var star = CreateChestButton<StarChestButtonController>();
        EngineHost.RunFrames(2);
        Assert.False(SceneBuilder.Get<Button>(star, "starButton").interactable);
        BuyChest("StarChest");

        // Buying the chest is enough to make the button interactable and to change the label to
        // "Ready For Unlock".
        Assert.True(SceneBuilder.Get<Button>(star, "starButton").interactable);
        Assert.Equal("Ready For Unlock", SceneBuilder.Get<TextMeshProUGUI>(star, "timeRemainingText").text);
        star.OpenChest();
        EngineHost.RunFrames(2);

        Assert.Contains("ChestOpening", SceneManager.LoadedSceneNames);
        Assert.Equal(MainController.ChestType.STAR, boot.MainController.Chest);
    }

    [Fact]
    public void ACountingChestButtonShowsItsGemPriceAndSkipsOnlyWhenTheGemsCoverIt()
    {
        BootScene boot = LogIn();
        // Sets the kill count to the required number on the backend, then reloads the read-only
        // data so the client sees the new KillChestTime.
        CloudScriptFunctions.UpdateKillChest(DataStore.EnemyChestEnemiesRequired, r => { }, () => { });
        PlayFabManager.ReloadUserReadOnlyData(null);
        EngineHost.RunFrames(4);
        var enemy = CreateChestButton<EnemyChestButtonController>();
        EngineHost.RunFrames(2);
        GemResetButton gemButton = SceneBuilder.Get<GemResetButton>(enemy, "gemResetButton");
        string killChestTime = PlayFabBackend.ReadOnlyData()["KillChestTime"];

        Assert.True(gemButton.gameObject.activeSelf);
        // The count starts just under four hours, and the gem button shows a price of 239.
        Assert.StartsWith("03:59:", SceneBuilder.Get<TextMeshProUGUI>(enemy, "timeRemainingText").text);
        Assert.Equal("239", SceneBuilder.Get<TextMeshProUGUI>(gemButton, "gemCostText").text);
        Assert.False(SceneBuilder.Get<Button>(enemy, "enemyButton").interactable);

        // With 50 gems the skip fails: the balance, the backend's KillChestTime and the gem button
        // all stay as they were.
        enemy.OnGemResetButtonClicked();
        EngineHost.RunFrames(2);
        Assert.Equal(50, DataStore.LocalPlayerData.Gems);
        Assert.Equal(50, PlayFabBackend.Balance("NG"));
        Assert.Equal(killChestTime, PlayFabBackend.ReadOnlyData()["KillChestTime"]);
        Assert.True(gemButton.gameObject.activeSelf);

        // The paid store purchase is confirmed on the backend and then pulled into the local
        // balance before the button is tried again.
        Billing.Store.SetPaid("gem_pack_large");
        Billing.Store.Purchase("gem_pack_large", null);
        CloudScriptFunctions.CheckStorePurchases(r => { }, () => { });
        boot.PlayFabManager.UpdateVirtualCurrencyBalance();
        EngineHost.RunFrames(4);
        enemy.OnGemResetButtonClicked();
        EngineHost.RunFrames(2);

        // The balance ends 239 below 600, the price the button showed; the gem button hides and
        // the chest slider shows.
        Assert.Equal(600 - 239, PlayFabBackend.Balance("NG"));
        Assert.Equal(PlayFabBackend.Balance("NG"), DataStore.LocalPlayerData.Gems);
        Assert.False(gemButton.gameObject.activeSelf);
        Assert.True(SceneBuilder.Get<Slider>(enemy, "chestSlider").gameObject.activeSelf);
    }

    /// <summary>What each chest slot of the menu shows.</summary>
    private static string[] SlotStates(MainMenuController menu)
    {
        // Each slot must have exactly one of its four state objects active, or Single throws; that
        // object's name is the state.
        return SceneBuilder.Get<ChestSlotController[]>(menu, "chestSlots").Select(s => new[] { s.empty, s.locked, s.unlocking, s.unlocked }.Single(g => g.activeSelf).name).ToArray();
    }

    private static string[] BackendChests()
    {
        // Item ids of the backend's chest-class items, in inventory order.
        return PlayFabBackend.Inventory().Where(i => i.ItemClass == "Chest").Select(i => i.ItemId).ToArray();
    }

    [Fact]
    public void AHeldChestUnlocksInItsSlotForGemsOnlyWhenTheyCoverItOpensAndTheSlotsKeepTheirChestsOverARestart()
    {
        LogIn();
        // Three challenge rounds each leave a chest; the restart loads them into the first three
        // slots.
        EndRound(2, 5, dailyChallenge: true);
        EndRound(2, 5, dailyChallenge: true);
        EndRound(2, 4, dailyChallenge: true);
        Restart();
        MainMenuController menu = CreateMainMenu();
        ChestSlotController[] slots = SceneBuilder.Get<ChestSlotController[]>(menu, "chestSlots");
        EngineHost.RunFrames(2);
        Assert.Equal(new[] { "locked", "locked", "locked", "empty" }, SlotStates(menu));
        Assert.Equal("30M", slots[0].lockedTimeToUnlockText.text);

        // The first tap on slot 2 shows its gem price of 59 and the second starts its unlock; the
        // balance is still 50 afterwards, so starting an unlock costs nothing.
        menu.OnChestSlotClicked(2);
        EngineHost.RunFrames(2);
        Assert.Equal("59", slots[2].unlockingGemsText.text);
        menu.OnChestSlotClicked(2);
        menu.OnChestSlotClicked(0);
        EngineHost.RunFrames(2);
        Assert.Equal(new[] { "unlocking", "locked", "unlocking", "empty" }, SlotStates(menu));
        Assert.Equal(50, PlayFabBackend.Balance("NG"));
        // The backend's clock is the wall clock, which the frames here outrun: a second of it
        // passes, so that the backend counts no more whole minutes left than the menu does.
        Thread.Sleep(1000);
        // A tap on unlocking slot 0 pays gems to finish it at once, taking 50 down to 21 on both
        // sides.
        menu.OnChestSlotClicked(0);
        EngineHost.RunFrames(2);
        Assert.Equal(new[] { "unlocked", "locked", "unlocking", "empty" }, SlotStates(menu));
        Assert.Equal(21, DataStore.LocalPlayerData.Gems);
        Assert.Equal(21, PlayFabBackend.Balance("NG"));

        // A tap on an unlocked slot opens its chest; the backend keeps the two other chests.
        menu.OnChestSlotClicked(0);
        OpenChest(CreateChestScreen());
        Assert.Equal(new[] { "Tier2Chest", "Tier1Chest" }, BackendChests());
        Restart();
        menu = CreateMainMenu();
        EngineHost.RunFrames(2);
        // After the restart slot 0 is empty and slot 2 is still unlocking with 59 minutes left, so
        // the slots come back from the backend's state.
        Assert.Equal(new[] { "locked", "empty", "unlocking", "empty" }, SlotStates(menu));
        Assert.StartsWith("59M", SceneBuilder.Get<ChestSlotController[]>(menu, "chestSlots")[2].unlockingTimeText.text);
    }

    [Fact]
    public void AnUnlockingChestIsUnlockedOnceItsTimeHasPassedAndATapOpensIt()
    {
        LogIn();
        EndRound(2, 4, dailyChallenge: true);
        EndRound(2, 5, dailyChallenge: true);
        Restart();
        MainMenuController menu = CreateMainMenu();
        EngineHost.RunFrames(2);
        menu.OnChestSlotClicked(1);
        EngineHost.RunFrames(2);

        // With the time scale at 60 the minutes run quickly; at 29 minutes slot 1 is still
        // unlocking, and after one more minute it is unlocked.
        Time.timeScale = 60f;
        EngineHost.RunSeconds(29 * 60);
        Assert.Equal(new[] { "locked", "unlocking", "empty", "empty" }, SlotStates(menu));
        EngineHost.RunSeconds(60);
        Assert.Equal(new[] { "locked", "unlocked", "empty", "empty" }, SlotStates(menu));
        menu.OnChestSlotClicked(1);
        OpenChest(CreateChestScreen());

        Assert.Equal(new[] { "Tier1Chest" }, BackendChests());
    }
}
