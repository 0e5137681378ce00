/*
 * Walks the menu flow through real scene loads. OpenMainMenu logs in, presses Play and builds the
 * carousel and ball picker in the MainMenu scene, filling the boot, carrousel and levelSelect
 * fields; every test calls it first. Matchmake taps a belt, waits for the Matchmaking scene,
 * builds its controller and chest, then opens and closes the chest and waits for the golf scene.
 * Each scene is made active before its objects are created, so they land in it. Assertions read
 * the PlayFabBackend helper's balance and inventory, MainController's course info and the list of
 * loaded scenes.
 */
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs J2, J5 and J6: the main menu's carousel and ball picker, matchmaking, the round's start
/// and the way back to the menu.
/// </summary>
public class MenuTests : GameTest
{
    private BootScene boot;
    private CarrouselController carrousel;
    private LevelSelectLayoutController levelSelect;

    [Fact]
    public void BeltRoundWithABallSpendsItSetsTheCourseAndLoadsTheHole()
    {
        OpenMainMenu();
        InventoryItem<Ball> ball = DataStore.LocalPlayerData.Inventory.Balls[0];
        // Read before the ball is picked, so the spend can be measured as uses minus one.
        int uses = ball.InstanceData.RemainingUses.Value;
        // Picks the first ball button under the level select.
        levelSelect.GetComponentInChildren<BallButtonController>().TappedBall();

        Assert.Equal(DailyHoleName(), SceneBuilder.Get<Text>(carrousel.GetComponentInChildren<DailyChallengeCarrouselItem>(), "nameText").text);
        TourBeltController[] belts = carrousel.GetComponentsInChildren<TourBeltController>();
        Assert.Equal(DataStore.ResortData.Resorts.Select(r => r.Name), belts.Select(b => SceneBuilder.Get<Text>(b, "nameText").text));
        Assert.Equal("100", SceneBuilder.Get<Text>(belts[1], "priceText").text);

        Matchmake(belts[1]);

        Assert.Equal(1000 - 100, PlayFabBackend.Balance("GC"));
        Assert.Equal(uses - 1, PlayFabBackend.Inventory().Single(i => i.ItemInstanceId == ball.InstanceData.ItemInstanceId).RemainingUses);
        // The use must be spent in the backend and also in the local inventory copy.
        Assert.Equal(uses - 1, ball.InstanceData.RemainingUses);
        // 400 is four times the 100 paid.
        Assert.Equal(400, boot.MainController.gameWinnings);
        Resort resort = DataStore.ResortData.Resorts[1];
        Assert.Equal(resort.ID, MainController.CourseInfo.resortID);
        Hole hole = resort.Holes.Single(h => h.ID == MainController.CourseInfo.holeID);
        Assert.Equal(hole.Name, MainController.CourseInfo.name);
        Assert.Equal(hole.Par, MainController.CourseInfo.par);
        // The wind is drawn from within the hole's own speed range.
        Assert.InRange(MainController.WindStrength, hole.MinWindSpeed, hole.MaxWindSpeed);
        Assert.Contains(hole.Path, SceneManager.LoadedSceneNames);
        Assert.Contains(MainController.GolfGameSceneName, SceneManager.LoadedSceneNames);
        Assert.DoesNotContain("Matchmaking", SceneManager.LoadedSceneNames);
        Assert.DoesNotContain("MainMenu", SceneManager.LoadedSceneNames);

        // The golf scene's GameController starts; the round keeps its one hole.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(MainController.GolfGameSceneName));
        // Only the texts and animator that this test's frames touch are added.
        GameController game = SceneBuilder.Create<GameController>("GameController");
        game.playerNameText.AddComponent<Text>();
        game.currentPlayerNameDisplay.AddComponent<Text>();
        game.currentPlayerNameDisplay.AddComponent<Animator>();
        EngineHost.RunFrames(2);
        // The exact ordered list shows that the round loaded its hole once and nothing else
        // remains.
        Assert.Equal(new[] { SceneManager.BootSceneName, MainController.GolfGameSceneName, hole.Path }, SceneManager.LoadedSceneNames);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RoundStartsWithoutABallAndWhenTheBallCannotBeSpent(bool ballSpentElsewhere)
    {
        OpenMainMenu();
        InventoryItem<Ball> ball = DataStore.LocalPlayerData.Inventory.Balls[0];
        int uses = ball.InstanceData.RemainingUses.Value;
        if (ballSpentElsewhere)
        {
            levelSelect.GetComponentInChildren<BallButtonController>().TappedBall();
            // Consumes every remaining use straight through the client API, so the picked ball can
            // no longer be spent; both callbacks are ignored.
            PlayFabClientAPI.ConsumeItem(new ConsumeItemRequest { ItemInstanceId = ball.InstanceData.ItemInstanceId, ConsumeCount = uses }, r => { }, e => { });
            EngineHost.RunFrames(2);
        }

        Matchmake(carrousel.GetComponentInChildren<TourBeltController>());

        // The round still starts, on the menu's hole scene.
        Assert.Contains(MainMenuController.HoleScenePath, SceneManager.LoadedSceneNames);
        // Uses are summed over matching items, with null counted as 0. An unpicked ball keeps all
        // its uses; a ball spent elsewhere ends at 0.
        Assert.Equal(ballSpentElsewhere ? 0 : uses, PlayFabBackend.Inventory().Where(i => i.ItemInstanceId == ball.InstanceData.ItemInstanceId).Sum(i => i.RemainingUses ?? 0));
        // In both cases no ball is marked for spending.
        Assert.False(boot.MainController.IsConsumeBall);
    }

    [Fact]
    public void EndGameGoesBackToTheMenuWithFreshBalancesAndUnloadsTheResults()
    {
        OpenMainMenu();
        Matchmake(carrousel.GetComponentInChildren<TourBeltController>());
        boot.MainController.TransitionToVictory();
        EngineHost.RunFrames(1);
        Assert.Contains("EndGame", SceneManager.LoadedSceneNames);

        DataStore.LocalPlayerData.Gold = -1;

        boot.MainController.EndGame();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainMenu"));
        MainMenuController menu = CreateMainMenu();
        EngineHost.RunFrames(3);

        Assert.Equal(PlayFabBackend.Balance("GC").ToString(), SceneBuilder.Get<Text>(menu, "goldText").text);

        Assert.Contains("MainMenu", SceneManager.LoadedSceneNames);
        Assert.DoesNotContain("EndGame", SceneManager.LoadedSceneNames);
        Assert.DoesNotContain(MainController.GolfGameSceneName, SceneManager.LoadedSceneNames);
        Assert.DoesNotContain(MainMenuController.HoleScenePath, SceneManager.LoadedSceneNames);
    }

    private static string DailyHoleName()
    {
        var challenge = DataStore.LocalPlayerData.DailyChallenge;
        // Find returns null when no resort or hole matches, and the chained Find would then throw.
        return DataStore.ResortData.Resorts.Find(r => r.ID == challenge.ResortID).Holes.Find(h => h.ID == challenge.HoleID).Name;
    }

    /// <summary>Logs in, presses Play and builds the main menu scene's carousel and ball picker.</summary>
    private void OpenMainMenu()
    {
        boot = LogIn();
        boot.LoadingUI.OnPlayfabButtonClicked();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainMenu"));

        var prefabs = new GameObject("Prefabs");
        // Under an inactive parent, the button serves only as a prefab template and doesn't run in
        // the scene.
        prefabs.SetActive(false);
        BallButtonController ballButton = SceneBuilder.Create<BallButtonController>("BallButton");
        ballButton.transform.SetParent(prefabs.transform, false);

        carrousel = CreateCarrousel();
        levelSelect = SceneBuilder.Create<LevelSelectLayoutController>("LevelSelect");
        // Sets the private ballButtonPrefab field, which the level select uses for its ball
        // buttons.
        SceneBuilder.Set(levelSelect, "ballButtonPrefab", ballButton.gameObject);
        EngineHost.RunFrames(1);
    }

    /// <summary>Taps the belt, which pays the tour, builds the matchmaking scene and runs it until the round has started.</summary>
    private void Matchmake(TourBeltController belt)
    {
        belt.GetComponent<Button>().Click();
        // Tapping the belt must load the Matchmaking scene within the given limit.
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("Matchmaking"), 10));
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Matchmaking"));
        MatchmakingController matchmaking = SceneBuilder.Create<MatchmakingController>("Matchmaking");
        MatchmakingChestController chest = SceneBuilder.Create<MatchmakingChestController>("Chest");
        chest.matchmakingController = matchmaking;
        EngineHost.RunFrames(3);

        chest.Open();
        // While the chest is open, the winnings text shows four times the matchmaking price.
        Assert.Equal((MainController.MatchmakingPrice * 4).ToString(), SceneBuilder.Get<Text>(matchmaking, "winningsText").text);
        chest.Close();
        // Closing the chest starts the round, which loads the golf game scene.
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains(MainController.GolfGameSceneName), 20));
        EngineHost.RunFrames(3);
    }
}
