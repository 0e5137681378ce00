/*
 * Keeps one main scene loaded additively, named in currentScene, plus a list of additive
 * sub-scenes such as golf holes and the EndGame results screen, swapping them through LoadNewScene
 * and LoadNewSubScene. A match starts at StartGame() and passes through ConsumeBall to either
 * PlayFabManager's consume call or the fail path, and both end in StartGame(winnings, tour), which
 * loads the golf scene and then a hole. Static properties carry tour, wind, course and reward data
 * between scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelreRex.Data;
using UnityEngine.SceneManagement;

public class MainController : MonoBehaviour {

    public string GameVersion
    {
        get
        {
            return gameVersion;
        }
    }
    [SerializeField] private string gameVersion;

    public static string GolfGameSceneName = "GolfGame";
    /// <summary>
    /// Name of the one main scene loaded at a time, without the Scenes/ prefix; LoadNewScene
    /// unloads it before loading the next.
    /// </summary>
    private string currentScene;
    private bool hasSubLevel = false;
    public bool debugController = false;
    private float activeTranstionTime = 0f;
    private LoadingUI loadingUI;

    public int gameWinnings { get; private set; }
    /// <summary>
    /// Set only by the int overload of TransitionToChestScreen, which also clears Chest; a null
    /// Chest means the chest is picked by this number.
    /// </summary>
    public int chestToOpen { get; private set; }
    public ChestType? Chest { get; private set; }

    public enum ChestType { STAR, ENEMY, DAILY_CHALLENGE };

    public string CurrentGolfLevelName { get; private set; }

    [Header("Courses in Tours")]
    public string[] whiteBelt;
    public string[] yellowBelt;

    public enum Tours { WhiteBelt, YellowBelt };
    public const int CoursesPerTour = 2;

    public bool InitExp { get; set; }
    public int CurrentLevel { get; private set; }
    public int CurrentExp { get; private set; }
    public int PrevExp { get; private set; }

    /// <summary>
    /// Returns the name of the tour selected as Tours.ToString
    /// </summary>
    public static string SelectedTourName { get; set; }

    /// <summary>
    /// Set by TransitionToMatchmaking; StartGame() passes four times this as the winnings, so a
    /// price of 25 gives 100.
    /// </summary>
    public static int MatchmakingPrice { get; private set; }

    private bool hasShowRunIntro;
 
    private bool hasShownGolfIntro;

    [SerializeField] private GameObject leaderboardIntroPopup;
    public static float WindDirection { get; set; }
    public static float WindStrength { get; set; }
    public static bool IsDailyChallengeAttempt { get; set; }

    private static RewardInformation _rewardInfo;
    public static RewardInformation RewardInfo
    {
        get { return _rewardInfo; }
    }
    private static CourseInformation _courseInfo;
    public static CourseInformation CourseInfo
    {
        get { return _courseInfo; }
    }

    public struct RewardInformation
    {
        public int strokes;
        public int enemiesKilled;
        public float time;
    }

    public struct CourseInformation
    {
        public int resortID;
        public int holeID;
        public string name;
        public int par;
    }

    /// <summary>
    /// Set by SetBall and cleared by ResetBall or a failed consume; ConsumeBall tries to spend
    /// _ballToConsume only while this is true.
    /// </summary>
    private bool _consumeBall = false;
    private InventoryItem<TelreRex.Data.Ball> _ballToConsume;
    public bool IsConsumeBall { get { return _consumeBall; } }
    public InventoryItem<TelreRex.Data.Ball> BallToConsume { get { return _ballToConsume; } }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
    }

    private void Start()
    {
        loadingUI = FindObjectOfType<LoadingUI>();

        // Records MainMenu as the main scene already present, so the first LoadNewScene call
        // unloads it.
        currentScene = "MainMenu";

        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Sub-scene paths relative to Scenes/, such as GolfHoles/TestHole2; the Contains check in
    /// LoadNewSubScene keeps any path from loading twice.
    /// </summary>
    List<string> currentSubLevel = new List<string>();
    public string testHole = "TestHole2";

    public void RestartGame ()
    {

        // The reload uses the default Single mode, which replaces every loaded scene with a fresh
        // copy of the active one.
        SceneManager.UnloadSceneAsync(currentScene);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void FirstTimeLoad ()
    {
        SceneManager.LoadScene("Scenes/FTUEScene", LoadSceneMode.Additive);
        currentScene = "FTUEScene";
    }

    public void ReloadTutorial()
    {
        LoadNewScene("FTUEScene");
    }

    void LoadNewScene(string s)
    {
        // Asking for the scene that is already current does nothing, so it is not reloaded.
        if (currentScene != s)
        {
            // Sub-scenes go first so holes or result screens do not stay loaded after the main
            // scene changes.
            if (hasSubLevel)
            {
                UnloadSubScene();
            }

            SceneManager.UnloadSceneAsync(currentScene);
            // The new scene loads additively while the old one unloads in the background;
            // currentScene is updated at once, before either finishes.
            SceneManager.LoadScene("Scenes/" + s, LoadSceneMode.Additive);

            currentScene = s;
        }
    }
    
    private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Making the golf scene active means GameObjects created at runtime and its lighting
        // settings belong to it rather than to another loaded scene.
        if (scene.name == GolfGameSceneName)
            SceneManager.SetActiveScene(scene);
    }

    void LoadNewSubScene(string s)
    {
        if(!currentSubLevel.Contains(s))
        {
            SceneManager.LoadScene("Scenes/" + s, LoadSceneMode.Additive);

            currentSubLevel.Add(s);
            hasSubLevel = true;
        }
    }

    public void UnloadSubScene()
    {
        if(currentSubLevel.Count > 0)
        {
            foreach (string level in currentSubLevel)
            {
                SceneManager.UnloadSceneAsync("Scenes/" + level);
            }

            currentSubLevel.Clear();

            hasSubLevel = false;
        }
    }

    private static Tours GetTourFromName (string tourName)
    {
        switch (tourName)
        {
            case "WhiteBelt":
                return Tours.WhiteBelt;
            case "YellowBelt":
                return Tours.YellowBelt;
            default:
                return Tours.WhiteBelt;
        }
    }

    public void StartGame(int winnings, string tour)
    {
        var mc = FindObjectOfType<MusicController>();
        mc.FadeOut(1.5f);
        gameWinnings = winnings;
        LoadNewScene(GolfGameSceneName);
        // CurrentGolfLevelName first takes the tour name; LoadHole then overwrites it with
        // MainMenuController.HoleScenePath, while the forced debug path leaves the tour name.
        CurrentGolfLevelName = tour;
        Resources.UnloadUnusedAssets();

        // A non-empty DebugLoader.FORCED_SCENE_LOAD_NAME overrides the chosen hole, and the early
        // return skips LoadHole.
        if (!string.IsNullOrEmpty(DebugLoader.FORCED_SCENE_LOAD_NAME))
        {
            TransitionToGolfLevel(DebugLoader.FORCED_SCENE_LOAD_NAME);
            return;
        }

        LoadHole(MainMenuController.HoleScenePath);
    }

    public void StartGame()
    {
        ConsumeBall(MatchmakingPrice * 4, SelectedTourName);
    }

    public void StartGameDebug(string hole)
    {
        gameWinnings = 0;
        // Clearing the course info means readers of CourseInfo see zeros and a null name instead
        // of data from an earlier match.
        _courseInfo = default(CourseInformation);
        LoadNewScene(GolfGameSceneName);
        TransitionToGolfLevel(hole);
    }

    /// <summary>
    /// Disconnects the local network player (before a redeemed ticket there is none, and the
    /// search's connection gives the seat back) and sets CommandLineArgs.IsMultiplayer to false
    /// </summary>
    public void EndMultiplayer()
    {
        // Outside multiplayer nothing is disconnected; inside it, the local network player is
        // preferred and the ClientConnection is used only when no such player exists.
        if (CommandLineArgs.IsMultiplayer)
        {
            ClientConnection connection = FindObjectOfType<ClientConnection>();
            if (NetworkPlayer.LocalNetworkPlayer != null)
                NetworkPlayer.LocalNetworkPlayer.Disconnect();
            else if (connection != null)
                connection.Disconnect();
        }

        CommandLineArgs.IsMultiplayer = false;
    }

    /// <summary>
    /// Ends the game, updates the currency balance and disconnects if multiplayer
    /// </summary>
    public void EndGame()
    {
        var playFab = FindObjectOfType<PlayFabManager>();
        if(playFab != null)
            playFab.UpdateVirtualCurrencyBalance();

        EndMultiplayer();

        // The menu is loaded before the EndGame results sub-scene is unloaded.
        TransitionToMainMenu();
        SceneManager.UnloadSceneAsync("Scenes/EndGame");
    }

    #region Transition to different scenes
    public void TransitionToGolf()
    {
        LoadNewScene(GolfGameSceneName);
    }

    public void TransitionToRunning()
    {
        LoadNewScene("RunningGame");
    }

    public void TransitionToMainMenu()
    {
        LoadNewScene("MainMenu");
    }

    public void TransitionToVictory()
    {
        LoadNewSubScene("EndGame");
    }

    public void TransitionToChestScreen (int chest)
    {
        // Numbered chests clear Chest, while the ChestType overload below leaves chestToOpen at
        // its last value.
        chestToOpen = chest;
        Chest = null;
        LoadNewScene("ChestOpening");
    }

    public void TransitionToChestScreen (ChestType type)
    {
        Chest = type;
        LoadNewScene("ChestOpening");
    }

    public void TransitionToRunnerLevel (int level)
    {
        string levelToLoad = "RunnerLevels/TestLevel" + level;
        LoadNewSubScene(levelToLoad);
    }

    public void TransitionToGolfLevel (int level)
    {
        // Level 2 becomes GolfHoles/TestHole2; unlike LoadHole and the belt loaders, this leaves
        // CurrentGolfLevelName unchanged.
        string levelToLoad = "GolfHoles/" + "TestHole" + level;
        LoadNewSubScene(levelToLoad);
    }

    public void TransitionToGolfLevel(string level)
    {
        string levelToLoad = "GolfHoles/" + level;
        LoadNewSubScene(levelToLoad);
    }

    public void LoadWhiteBelt (int level)
    {
        // level must be a valid index into the whiteBelt array set in the inspector, or the lookup
        // throws before anything loads.
        CurrentGolfLevelName = whiteBelt[level];;
        string levelToLoad = "GolfHoles/" + whiteBelt[level];
        LoadNewSubScene(levelToLoad);
    }

    public void LoadYellowBelt (int level)
    {
        CurrentGolfLevelName = yellowBelt[level];
        string levelToLoad = "GolfHoles/" + yellowBelt[level];
        LoadNewSubScene(levelToLoad);
    }

    private void LoadHole(string holeScenePath)
    {
        CurrentGolfLevelName = holeScenePath;
        string levelToLoad = "GolfHoles/" + holeScenePath;
        LoadNewSubScene(levelToLoad);
    }
    #endregion

    public void TransitionToMatchmaking(int price)
    {
        MatchmakingPrice = price;
        LoadNewScene("Matchmaking");
    }

    public void SetExp(int exp)
    {
        // The old total is kept in PrevExp before being replaced, and the level is derived from
        // the new total by Leveling.
        PrevExp = CurrentExp;
        CurrentExp = exp;
        CurrentLevel = Leveling.GetLevelFromExp(exp);

        InitExp = true;
    }

    public void ShowGolfIntro()
    {
        // Each intro is shown at most once in this controller's lifetime, tracked by its own flag.
        if(!hasShownGolfIntro)
        {
            loadingUI.ShowGolfIntro();
            hasShownGolfIntro = true;
        }
    }

    public void ShowRunIntro()
    {
        if (!hasShowRunIntro)
        {
            loadingUI.ShowRunIntro();
            hasShowRunIntro = true;
        }
    }

    public void ShowDailyChallengeResult(CloudScriptFunctions.EndGameResult endGameResult)
    {
        loadingUI.ShowDailyChallengeResult();
        StartCoroutine(AnimateDailyChallengeResult(endGameResult));
    }

    IEnumerator AnimateDailyChallengeResult (CloudScriptFunctions.EndGameResult endGameResult)
    {
        // StartCoroutine runs this body up to the yield right away, so the result is on the popup
        // before ShowDailyChallengeResult returns.
        loadingUI.GetDailyChallengeResultPopup().EndGameResult = endGameResult;
        yield return null;
    }

    public void ShowDailyChallengeInfo()
    {
        loadingUI.ShowDailyChallengeInfoPopup();
        StartCoroutine(HideDailyChallengeInfoPopup());
    }

    public void OpenPopupLeaderboardIntro()
    {
        leaderboardIntroPopup.SetActive(true);
        leaderboardIntroPopup.GetComponent<LeaderboardIntroPopup>().Show();      
        StartCoroutine(HideLeaderboardIntroPopup());
    }

    IEnumerator HideLeaderboardIntroPopup()
    {
        // Counts four seconds down by frame time, about 240 frames at 60 fps, then starts the golf
        // timer, plays TransOut and deactivates the popup one second later.
        float hideDelay = 4f;
        while (hideDelay > 0)
        {      
            hideDelay -= Time.deltaTime;
            yield return null;
        }

        GamePlayerManager.LocalPlayer.GolfController.IsTimerStarted = true;
        leaderboardIntroPopup.GetComponent<Animator>().SetTrigger("TransOut");
        yield return new WaitForSeconds(1.0f);
        leaderboardIntroPopup.SetActive(false);
    }

    IEnumerator HideDailyChallengeInfoPopup ()
    {
        float hideDelay = 4f;
        while(hideDelay > 0)
        {
            hideDelay -= Time.deltaTime;
            yield return null;
        }
        loadingUI.HideDailyChallengeInfoPopup();
        GamePlayerManager.LocalPlayer.GolfController.IsTimerStarted = true;
    }


    public void SetRewardInfo(int strokes, int kills, float time)
    {
        _rewardInfo.strokes = strokes;
        _rewardInfo.enemiesKilled = kills;
        _rewardInfo.time = time;
    }

    public void SetCourseInfo (int resortID, int holeID, string courseName, int par, int windSpeed, int windDir)
    {
        _courseInfo.resortID = resortID;
        _courseInfo.holeID = holeID;
        _courseInfo.name = courseName;
        _courseInfo.par = par;

        WindStrength = windSpeed;
        WindDirection = windDir;
    }

    public void SetBall(InventoryItem<TelreRex.Data.Ball> ball)
    {
        _consumeBall = true;
        _ballToConsume = ball;
    }

    public void ResetBall()
    {
        _consumeBall = false;
    }

    private void ConsumeBall(int winnings, string tour)
    {
        // Without a selected ball the fail path runs, which still starts the game.
        if (!_consumeBall)
        {
            BallConsumedFail(winnings, tour);
            return;
        }

        // Searches the local inventory for the selected ball with ==; a match is handed to
        // PlayFabManager with both callbacks, and no match falls through to the fail path.
        foreach (InventoryItem<TelreRex.Data.Ball> ball in DataStore.LocalPlayerData.Inventory.Balls)
        {
            if (ball == _ballToConsume)
            {
                PlayFabManager manager = FindObjectOfType<PlayFabManager>();
                manager.ConsumePlayerBall(ball, BallConsumedSuccess, BallConsumedFail, winnings, tour);
                return;
            }
        }

        BallConsumedFail(winnings, tour);
    }

    private void BallConsumedSuccess(int winnings, string tour)
    {
        StartGame(winnings, tour);
    }

    private void BallConsumedFail(int winnings, string tour)
    {
        // Clearing the flag means the next StartGame() will not try to spend this ball unless
        // SetBall is called again.
        _consumeBall = false;
        StartGame(winnings, tour);
    }
}
