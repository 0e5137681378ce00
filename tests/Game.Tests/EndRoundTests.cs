/*
 * Drives a round's end through the game's own controllers. BuildHole puts a logged-in player 12
 * units short of the cup, with the recap parented under an inactive timeline. A putt ends the
 * hole, and the tests read the recap's text fields, the backend's statistics and balance, then
 * step through the EndGame scene to MainMenu. LogInAfterRound skips the hole and only records a
 * finished round on MainController, so that ResultsScene can build the results controllers and
 * wait for the chest. The fields are set by these helpers, so one of them must run before a test
 * reads boot, player, golf or recap.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using TelreRex.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs J10 and J11: the end of a round, from the ball dropping through the recap, the backend's
/// report and the results screen's chests back to the menu.
/// </summary>
public class EndRoundTests : GameTest
{
    /// <summary>
    /// Par of the default hole; tests derive strokes from it, for example Par - 1 = 3 for a birdie
    /// round.
    /// </summary>
    private const int Par = 4;

    /// <summary>
    /// Boot scene of the current login, set by both setup helpers; its MainController holds the
    /// course and reward info the end screens read.
    /// </summary>
    private BootScene boot;
    private GamePlayer player;
    private GolfController golf;
    private RewardCanvasController recap;

    /// <summary>
    /// The logged-in player on a hole of resort 0 (GolfHole): the ball on the green 12 from the
    /// cup, the recap hidden under its timeline until the hole ends.
    /// </summary>
    private void BuildHole(int holeId = 1, int par = Par)
    {
        boot = LogIn();
        // The transition to golf comes first, then SetCourseInfo gives hole holeId of resort 0 its
        // name and par for the scoring.
        boot.MainController.TransitionToGolf();
        boot.MainController.SetCourseInfo(0, holeId, "Test Hole", par, 0, 0);
        // The recap sits under this inactive PlayableDirector object, so it stays hidden until
        // golf activates rewardCanvas at the hole's end; tests wait on recap.isActiveAndEnabled
        // for that.
        var timeline = new GameObject("RewardTimeline", typeof(PlayableDirector));
        timeline.SetActive(false);
        recap = SceneBuilder.Create<RewardCanvasController>("RewardCanvas");
        recap.transform.SetParent(timeline.transform, false);
        // Ball start: half a unit above the cup and 12 back along z, so one full putt sinks it and
        // a half-power one stops short.
        var hole = new GolfHole(GolfHole.Cup + new Vector3(0f, 0.5f, -12f));
        player = hole.Player;
        golf = hole.Golf;
        golf.rewardCanvas = timeline;
    }

    /// <summary>
    /// Logs in with a finished round on record: its course, strokes and kills, and the local player.
    /// </summary>
    private void LogInAfterRound(string course, int strokes, int kills)
    {
        boot = LogIn();
        // Records the course name with Par for the header, then the strokes and kills that the
        // results and the chest slider show.
        boot.MainController.SetCourseInfo(0, 1, course, Par, 0, 0);
        boot.MainController.SetRewardInfo(strokes, kills, 60f);
        // Only a bare player manager and a player object with GamePlayer and GameStatsController
        // are made; no hole is built.
        SceneBuilder.Create<GamePlayerManager>("GamePlayerManager");
        new GameObject("Player", typeof(GamePlayer), typeof(GameStatsController));
    }

    /// <summary>
    /// The results sub-scene's objects; gives its controller once the results have slid in and
    /// brought in the chest.
    /// </summary>
    private static EndGameController ResultsScene()
    {
        // Each sub-controller gets its back reference to the one EndGameController before any
        // frame runs.
        EndGameController end = SceneBuilder.Create<EndGameController>("EndGame");
        end.header = SceneBuilder.Create<EndGameHeader>("Header");
        end.header.endGameController = end;
        end.results = SceneBuilder.Create<EndGameResults>("Results");
        end.results.endGameController = end;
        end.chest = SceneBuilder.Create<EndGameChest>("Chest");
        end.chest.endGameController = end;
        // Frames run until the chest's Animator has In set, i.e. the results have slid in and
        // brought the chest; the assert fails if the limit passes first.
        Assert.True(EngineHost.RunUntil(() => SceneBuilder.Get<Animator>(end.chest, "anim").GetBool("In"), 120));
        return end;
    }

    private string Recap(string field)
    {
        // s4TotalScore stays empty until the recap writes the total, which the tests use as their
        // wait condition.
        return SceneBuilder.Get<TextMeshProUGUI>(recap, field).text;
    }

    [Fact]
    public void FinishedRoundShowsItsScoreReportsItAndGoesThroughTheResultsBackToTheMenu()
    {
        BuildHole();
        // 14 seconds pass, of which the clock counts only those after the 4-second intro, hence
        // the 10 to 11 range below.
        EngineHost.RunSeconds(14f);
        GameStatsController stats = player.GameStats;
        // The putt adds a third stroke, so strokes end at 3, one under par 4, which the recap
        // names Birdie.
        stats.Strokes = 2;
        stats.NinjasKilled = 3;
        stats.CoinsCollected = 5;
        int gold = PlayFabBackend.Balance("GC");

        golf.SelectClub(ClubType.Putter);
        golf.StartShot(1f, 0f);
        Assert.True(EngineHost.RunUntil(() => recap.isActiveAndEnabled && Recap("s4TotalScore") != "", 600));
        EngineHost.RunFrames(5);

        // The clock ran only after the leaderboard intro's 4 seconds.
        int seconds = (int)stats.TotalTime.TotalSeconds;
        Assert.InRange(seconds, 10, 11);
        // With 10 seconds: 150 + (240 - 10) + 3 * 2 = 386; each further second takes one point
        // off.
        int score = 150 + (240 - seconds) + 3 * 2;
        Assert.Equal("Birdie", Recap("s1Score"));
        Assert.Equal("150 PTS", Recap("s1Points"));
        Assert.Equal(score.ToString(), Recap("s4TotalScore"));
        // The score is stored under a key made of resort and hole, "0_1_score", beside strokes,
        // kills and coins; the 5 coins also raise the GC balance.
        Dictionary<string, int> statistics = PlayFabBackend.Statistics();
        Assert.Equal(score, statistics["0_1_score"]);
        Assert.Equal(3, statistics["Strokes"]);
        Assert.Equal(3, statistics["EnemyKills"]);
        Assert.Equal(5, statistics["CoinsCollected"]);
        Assert.Equal(gold + 5, PlayFabBackend.Balance("GC"));

        // Leaving the recap loads EndGame, whose objects ResultsScene then builds; the gold row
        // shows the 5 coins.
        recap.ExitGame();
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("EndGame"), 60));
        EndGameController end = ResultsScene();
        Assert.Equal("5", end.results.gold.text);

        // Leaving the results loads MainMenu, and the local gold then matches the backend's raised
        // balance.
        end.ExitRewardScreen();
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("MainMenu"), 60));
        EngineHost.RunFrames(2);
        Assert.Equal(gold + 5, DataStore.LocalPlayerData.Gold);
    }

    [Fact]
    public void BallDistanceOfTheRoundsShotsIsReportedToTheBackend()
    {
        BuildHole();
        EngineHost.RunFrames(2);
        golf.SelectClub(ClubType.Putter);
        // A half-power putt stops short; frames run until InPut() turns false before the full putt
        // that sinks the ball.
        golf.StartShot(0.5f, 0f);
        Assert.True(EngineHost.RunUntil(() => !player.Ball.InPut(), 600));
        EngineHost.RunFrames(2);
        golf.StartShot(1f, 0f);
        Assert.True(EngineHost.RunUntil(() => recap.isActiveAndEnabled && Recap("s4TotalScore") != "", 600));

        Assert.Equal(2, PlayFabBackend.Statistics()["Strokes"]);
        // The two shots together covered about the 12 units from start to cup, reported as a whole
        // number.
        Assert.InRange(PlayFabBackend.Statistics()["BallDistanceTraveled"], 11, 12);
    }

    [Fact]
    public void DailyChallengeRoundStartsItsClockAfterItsInfoShowsItsPrizeThenEndsAsAnyRoundWithThePrizeInASlot()
    {
        // The daily flag is set before the hole is built; BuildHole(2, 5) plays hole 2 at par 5.
        MainController.IsDailyChallengeAttempt = true;
        BuildHole(2, 5);
        GameObject info = SceneBuilder.Get<GameObject>(boot.LoadingUI, "dailyChallengeInfoPopup");
        EngineHost.RunFrames(2);
        // The info popup is up in the first frames, gone after 4.5 seconds, and only then is the
        // timer running.
        Assert.True(info.activeSelf);
        EngineHost.RunSeconds(4.5f);
        Assert.False(info.activeSelf);
        Assert.True(golf.IsTimerStarted);

        // Four strokes plus the putt make 5, par here, which completes the challenge with a
        // Tier2Chest prize.
        player.GameStats.Strokes = 4;
        player.GameStats.NinjasKilled = 6;
        golf.SelectClub(ClubType.Putter);
        golf.StartShot(1f, 0f);
        DailyChallengeResultPopup result = boot.LoadingUI.GetDailyChallengeResultPopup();
        Assert.True(EngineHost.RunUntil(() => result.gameObject.activeSelf, 600));
        EngineHost.RunFrames(2);
        Assert.Equal("Challenge complete!", SceneBuilder.Get<Text>(result, "resultText").text);
        Assert.Equal("Tier2Chest", SceneBuilder.Get<Text>(result, "rewardText").text);

        result.ButtonClick();
        Assert.False(result.gameObject.activeSelf);
        recap.ExitGame();
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("EndGame"), 60));
        ResultsScene().ExitRewardScreen();
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("MainMenu"), 60));
        // The backend's read-only data holds the 6 kills and 1 star.
        Assert.Equal("6", PlayFabBackend.ReadOnlyData()["KillCount"]);
        Assert.Equal("1", PlayFabBackend.ReadOnlyData()["StarCount"]);
        // A fresh main menu shows the prize chest, locked, in its first slot under its display
        // name.
        MainMenuController menu = CreateMainMenu();
        EngineHost.RunFrames(2);
        ChestSlotController slot = SceneBuilder.Get<ChestSlotController[]>(menu, "chestSlots")[0];
        Assert.True(slot.locked.activeSelf);
        Assert.Equal("Silver Challenge Chest", slot.lockedChestTypeText.text);
    }

    [Theory]
    [InlineData(4, true)]
    [InlineData(5, false)]
    public void StarsThatReachTheThresholdEarnAStarChestThatIsInTheInventoryAfter(int strokes, bool earned)
    {
        // A round at par (4) or one over (5), with 9 stars given through cloud script before the
        // results load.
        LogInAfterRound("Bamboo Forest", strokes, 0);
        CloudScriptFunctions.GiveStars(9, result => DataStore.LocalPlayerData.CurrentStars = result.starCount, null);
        EngineHost.RunFrames(2);
        boot.MainController.TransitionToGolf();
        boot.MainController.TransitionToVictory();

        EndGameController end = ResultsScene();
        Assert.Equal("Bamboo Forest", end.header.courseName.text);
        // The slider shows those 9 stars against the star chest's threshold of 10.
        Assert.Equal("9/10", SceneBuilder.Get<TextMeshProUGUI>(end.chest, "sliderText").text);

        end.ExitRewardScreen();
        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("MainMenu"), 60));
        // At par the round's star reaches 10: one StarChest is added, stars go back to 0 and the
        // chest timer runs; one over earns none and the 9 stand.
        Assert.Equal(earned ? 1 : 0, DataStore.LocalPlayerData.Inventory.Chests.Count(c => c.CatalogData.ItemId == "StarChest"));
        Assert.Equal(earned ? 0 : 9, DataStore.LocalPlayerData.CurrentStars);
        Assert.Equal(earned, DataStore.LocalPlayerData.SecondsRemainingStarChest > 0);
        Assert.DoesNotContain("EndGame", SceneManager.LoadedSceneNames);
    }

    [Fact]
    public void KilledEnemiesThenEarnedStarsFlyToTheChestAndFillItsSlider()
    {
        // A birdie round, 3 strokes on par 4, with 2 kills.
        LogInAfterRound("Test Hole", Par - 1, 2);
        EndGameController end = ResultsScene();
        // Prefabs and spawn points for the flying kills and stars; two star spawn points for the
        // birdie's two stars.
        end.enemyKillPrefab = new GameObject("EnemyPrefab", typeof(EnemyKillController));
        end.starPrefab = new GameObject("StarPrefab", typeof(EndgameStarController));
        end.results.EnemySpawn.position = new Vector3(0f, -300f, 0f);
        end.results.StarSpawn = new[] { new GameObject("Star1").transform, new GameObject("Star2").transform };
        Animator chest = SceneBuilder.Get<Animator>(end.chest, "anim");
        TextMeshProUGUI slider = SceneBuilder.Get<TextMeshProUGUI>(end.chest, "sliderText");
        // The enemy chest comes first, with a threshold of 20 and nothing filled yet.
        Assert.Equal("0/20", slider.text);

        // The chest's animation events: the enemy chest is in, then out, then the star chest is in.
        end.chest.SlideInFinished();
        // After the first slide-in the 2 kills fly in and the chest slides out, In turning false,
        // at 2/20.
        Assert.True(EngineHost.RunUntil(() => !chest.GetBool("In"), 300));
        Assert.Equal("2/20", slider.text);
        // Sliding out switches the slider to the star chest, threshold 10, from 0.
        end.chest.SlideOutFinished();
        Assert.Equal("0/10", slider.text);
        end.chest.SlideInFinished();
        // The birdie's two stars then fill it to 2/10.
        Assert.True(EngineHost.RunUntil(() => !chest.GetBool("In"), 300));
        Assert.Equal("2/10", slider.text);
    }

    [Fact]
    public void ResultsStillSlideInWhenTheBackendRefusesTheKillsAndTheStars()
    {
        LogInAfterRound("Test Hole", Par - 1, 2);
        // The backend loses the session, so updateKillChest and giveStars both answer an error.
        PlayFabBackend.Reset();

        // Strokes and kills still show from the round on record, and CurrentStars keeps its 0 as
        // no star count came back.
        EndGameController end = ResultsScene();
        Assert.Equal("3", end.results.strokes.text);
        Assert.Equal("2", end.results.enemies.text);
        Assert.Equal(0, DataStore.LocalPlayerData.CurrentStars);
    }
}
