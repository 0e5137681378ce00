/*
 * Tests the course leaderboards and the daily challenge against the backend. The board test builds
 * a menu with a hidden rank screen and a resort picker, then reads the rendered rows back as "rank
 * name score" strings, first from a fresh load and then from the cache. The challenge tests start
 * from the logged-in player's free ticket and 50 gems; a helper can burn the ticket and spend gems
 * on the backend and then restart, so that each test begins from a different ticket and gem state.
 * The last test checks the prize bands against the hole's par.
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
/// Jobs J21 and J22: the course leaderboards and the daily challenge.
/// </summary>
public class BoardsTests : GameTest
{
    /// <summary>
    /// Set by CreateMainMenu or CreateRankScreen inside each test; the Scrim, Entries and Rows
    /// helpers read rank, so CreateRankScreen must run before them.
    /// </summary>
    private MainMenuController menu;
    private RankPopupController rank;
    private LeaderboardSelectCarrousel picks;

    [Fact]
    public void CourseBoardListsTheSeededPlayersInScoreOrderAnswersFromItsCacheAndFlagsANewBest()
    {
        LogIn();
        EndRound(1, 4);
        CreateRankScreen();
        EngineHost.Frame();

        // Choosing the first resort pick opens the rank screen and starts a load; the loading
        // scrim stays up until the board arrives, so the test waits for it to hide.
        picks.GetComponentsInChildren<LeaderboardSelection>()[0].OnSelectClicked();
        Assert.True(EngineHost.RunUntil(() => !Scrim.activeSelf, 10));

        string me = PlayFabManager.DisplayName;
        // Rows come back in score order with the logged-in player in third place, e.g. "3 <name>
        // 290".
        Assert.Equal(new[] { "1 ShadowPutter 420", "2 KatanaCaddie 390", $"3 {me} 290", "4 IronLotus 250" }, Rows());
        // Only the player's own row turns on its highlight; the prefab starts with both flags off,
        // so any flag that is on was set by the board code.
        Assert.Equal(new[] { false, false, true, false }, Entries().Select(e => Flag(e, "playerHighlight")));
        Assert.DoesNotContain(Entries(), e => Flag(e, "newHighScoreFlare"));

        // Within the cache time the board answers at once, without the next round's score.
        EndRound(1, 2);
        // Index 1 is the Global button, following the Friends, Global, You order set in
        // CreateRankScreen.
        Button global = SceneBuilder.Get<Button[]>(rank, "leaderboardButtons")[1];
        rank.OnGlobalLeaderboardClicked(global);
        // The scrim never shows because the cached board answers without a request, so the row
        // still reads 290 rather than the new round's score.
        Assert.False(Scrim.activeSelf);
        EngineHost.Frame();
        Assert.Equal($"3 {me} 290", Rows()[2]);

        // The next round's intro keeps the board as the snapshot to beat.
        FindLeaderboardData().ClearCache();
        // With the cache cleared the board reloads, the scrim shows and the test waits for it to
        // hide; the player now leads at 490 and the flare marks the new best.
        rank.OnGlobalLeaderboardClicked(global);
        Assert.True(EngineHost.RunUntil(() => !Scrim.activeSelf, 10));
        EngineHost.Frame();
        Assert.Equal($"1 {me} 490", Rows()[0]);
        Assert.True(Flag(Entries()[0], "newHighScoreFlare"));
    }

    [Fact]
    public void FreeTicketStartsTheChallengeOnItsHole()
    {
        LogIn();
        DailyChallengeCarrouselItem item = CreateChallengeItem();

        // With a ticket held, the click spends the ticket and the balance stays at 50.
        item.ButtonClick();

        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("TestHole2"), 10));
        Assert.Equal("0", PlayFabBackend.ReadOnlyData()["DailyChallengeAttemptsRemaining"]);
        Assert.Equal(50, PlayFabBackend.Balance("NG"));
        // The controller records both that this is a challenge attempt and that the course is hole
        // 2, the hole whose scene loaded.
        Assert.True(MainController.IsDailyChallengeAttempt);
        Assert.Equal(2, MainController.CourseInfo.holeID);
    }

    [Fact]
    public void WithoutATicketTheChallengeIsBoughtWithGems()
    {
        LogIn();
        // Burns the ticket first, so this click has to pay: 50 gems drop to 25, on the backend and
        // in the local data alike.
        SpendOnBackendAndRestart(0);
        DailyChallengeCarrouselItem item = CreateChallengeItem();

        item.ButtonClick();

        Assert.True(EngineHost.RunUntil(() => SceneManager.LoadedSceneNames.Contains("TestHole2"), 10));
        Assert.Equal(25, PlayFabBackend.Balance("NG"));
        Assert.Equal(25, DataStore.LocalPlayerData.Gems);
        Assert.Equal("0", PlayFabBackend.ReadOnlyData()["DailyChallengeAttemptsRemaining"]);
    }

    [Fact]
    public void ASecondTryInTheSameSessionPaysGems()
    {
        LogIn();
        DailyChallengeCarrouselItem item = CreateChallengeItem();
        item.ButtonClick();
        // Waits until the first start has used up the ticket locally; only then does a second
        // click take the paid path.
        Assert.True(EngineHost.RunUntil(() => DataStore.LocalPlayerData.DailyChallengeTicketCount == 0, 10));

        item.ButtonClick();

        // The second click charges the same 25 gems, taking 50 down to 25.
        Assert.True(EngineHost.RunUntil(() => DataStore.LocalPlayerData.Gems == 25, 10));
        Assert.Equal(25, PlayFabBackend.Balance("NG"));
    }

    [Fact]
    public void TooFewGemsOpenTheGemShopAndTheButtonStillWorksAfter()
    {
        LogIn();
        // Spends 30 of the 50 gems, which leaves 20, fewer than the 25 the challenge costs.
        SpendOnBackendAndRestart(30);
        DailyChallengeCarrouselItem item = CreateChallengeItem();
        GameObject buyGems = SceneBuilder.Get<GameObject>(menu, "buyGemsPopup");

        item.ButtonClick();
        Assert.True(buyGems.activeSelf);
        // Hiding the shop and clicking again shows that the button still reacts after the first
        // refusal.
        buyGems.SetActive(false);
        item.ButtonClick();

        Assert.True(buyGems.activeSelf);
        // The extra frames give any backend call a chance to land; the balance stays at 20 and the
        // game scene never loads.
        EngineHost.RunFrames(3);
        Assert.Equal(20, PlayFabBackend.Balance("NG"));
        Assert.DoesNotContain("GolfGame", SceneManager.LoadedSceneNames);
    }

    [Fact]
    public void ChallengeRoundUnderParWinsTheFirstPrizeAndAtParTheSecond()
    {
        LogIn();
        // Par is read from resort 0, hole 2, the challenge hole; for a par of 4, 3 strokes win the
        // first prize, 4 the second and 5 nothing.
        int par = DataStore.ResortData.Resorts.Find(r => r.ID == 0).Holes.Find(h => h.ID == 2).Par;
        GameStatsController stats = SceneBuilder.Create<GameStatsController>("Stats");

        stats.Strokes = par - 1;
        Assert.Equal(DailyChallengeData.DailyChallengePrizeResult.FirstPrize, DailyChallengeData.GetDailyChallengeResult(stats));
        stats.Strokes = par;
        Assert.Equal(DailyChallengeData.DailyChallengePrizeResult.SecondPrize, DailyChallengeData.GetDailyChallengeResult(stats));
        stats.Strokes = par + 1;
        Assert.Equal(DailyChallengeData.DailyChallengePrizeResult.Nothing, DailyChallengeData.GetDailyChallengeResult(stats));
    }

    /// <summary>Uses the player's free ticket and spends gems on the backend, then starts the game again.</summary>
    private static void SpendOnBackendAndRestart(int gems)
    {
        bool started = false;
        // Starting the challenge on the backend uses up the free ticket; the callback flag is what
        // the wait below watches.
        CloudScriptFunctions.StartDailyChallenge(result => started = true, null);
        if (gems > 0)
        {
            // Buying a chest with its price set to the given gems lowers the backend balance by
            // that amount; with 0 nothing is bought and the balance stays at 50.
            PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { CatalogVersion = "Main", ItemId = "Tier2Chest", VirtualCurrency = "NG", Price = gems }, null, null);
        }
        Assert.True(EngineHost.RunUntil(() => started, 10));
        // One more frame runs before the restart, so that the client restarts from whatever the
        // backend now holds.
        EngineHost.Frame();
        Restart();
    }

    private DailyChallengeCarrouselItem CreateChallengeItem()
    {
        menu = CreateMainMenu();
        // Hidden up front, so that a later activeSelf check shows the challenge click opened it.
        SceneBuilder.Get<GameObject>(menu, "buyGemsPopup").SetActive(false);
        DailyChallengeCarrouselItem item = SceneBuilder.Create<DailyChallengeCarrouselItem>("DailyChallenge");
        // One frame lets the new item start before a test clicks it.
        EngineHost.Frame();
        return item;
    }

    /// <summary>The menu with its hidden rank screen (a tab per hole of the first resort) and the resort picks.</summary>
    private void CreateRankScreen()
    {
        menu = CreateMainMenu();
        rank = SceneBuilder.Create<RankPopupController>("RankScreen");
        // The row prefab's highlight and flare start off, so Flag reports only what the board code
        // switches on.
        LeaderboardEntry row = SceneBuilder.Create<LeaderboardEntry>("RowPrefab");
        SceneBuilder.Get<GameObject>(row, "playerHighlight").SetActive(false);
        SceneBuilder.Get<GameObject>(row, "newHighScoreFlare").SetActive(false);
        rank.playerRankingPrefab = row.gameObject;
        // Each course tab's LeaderboardKey matches its hole number, 1 and 2.
        Button[] tabs = new[] { 1, 2 }.Select(hole => TabButton("Hole" + hole)).ToArray();
        tabs[0].GetComponent<LeaderboardCourseTab>().LeaderboardKey = 1;
        tabs[1].GetComponent<LeaderboardCourseTab>().LeaderboardKey = 2;
        SceneBuilder.Set(rank, "courseTabButtons", tabs);
        SceneBuilder.Set(rank, "leaderboardButtons", new[] { TabButton("Friends"), TabButton("Global"), TabButton("You") });
        SceneBuilder.Set(menu, "rankScreen", rank.gameObject);
        // Hidden until a resort pick opens it.
        rank.gameObject.SetActive(false);

        picks = SceneBuilder.Create<LeaderboardSelectCarrousel>("Picks");
        // The picker clones this prefab once per resort; the board test picks the first of them.
        SceneBuilder.Set(picks, "leaderboardSelectionPrefab", SceneBuilder.Create<LeaderboardSelection>("PickPrefab"));
    }

    private static Button TabButton(string name)
    {
        // An Image is added along with the Button because Selectable.image looks up the Image
        // component on the same object.
        return new GameObject(name, typeof(Image), typeof(Button), typeof(LeaderboardCourseTab)).GetComponent<Button>();
    }

    private static LeaderboardData FindLeaderboardData()
    {
        return Object.FindObjectOfType<LeaderboardData>();
    }

    private GameObject Scrim
    {
        get { return SceneBuilder.Get<GameObject>(rank, "loadingScrim"); }
    }

    private LeaderboardEntry[] Entries()
    {
        // Reads the rows in the child order of the rank screen's content, which is the order the
        // board shows them.
        return Enumerable.Range(0, rank.content.childCount).Select(i => rank.content.GetChild(i).GetComponent<LeaderboardEntry>()).ToArray();
    }

    private string[] Rows()
    {
        // Joins the rank, name and score labels with spaces, giving strings such as "1
        // ShadowPutter 420".
        return Entries().Select(e => string.Join(" ", new[] { "rankText", "nameText", "scoreText" }.Select(f => SceneBuilder.Get<Text>(e, f).text))).ToArray();
    }

    private static bool Flag(LeaderboardEntry entry, string field)
    {
        return SceneBuilder.Get<GameObject>(entry, field).activeSelf;
    }
}
