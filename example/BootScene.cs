using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boot scene's objects: the main controller with its leaderboard intro popup, the backend
/// manager, the loading screen, the music, the store and Facebook helpers, the leaderboard cache.
/// </summary>
public class BootScene
{
    public MainController MainController { get; private set; }
    public PlayFabManager PlayFabManager { get; private set; }
    public LoadingUI LoadingUI { get; private set; }
    public MusicController MusicController { get; private set; }

    /// <summary>Creates the objects; the engine starts them on the next frame.</summary>
    public static BootScene Create()
    {
        var scene = new BootScene();
        scene.MusicController = SceneBuilder.Create<MusicController>("MusicController", typeof(AudioSource));
        scene.MainController = SceneBuilder.Create<MainController>("MainController");
        GameObject intro = SceneBuilder.Get<GameObject>(scene.MainController, "leaderboardIntroPopup");
        intro.AddComponent<Animator>();
        LeaderboardIntroPopup introPopup = intro.AddComponent<LeaderboardIntroPopup>();
        SceneBuilder.Wire(introPopup);
        SceneBuilder.Set(introPopup, "leaderboardEntry", SceneBuilder.Create<LeaderboardEntry>("LeaderboardRow"));
        intro.SetActive(false);
        SceneBuilder.Create<IAP>("IAP");
        SceneBuilder.Create<FacebookHelper>("FacebookHelper");
        SceneBuilder.Create<LeaderboardData>("LeaderboardData");
        scene.PlayFabManager = SceneBuilder.Create<PlayFabManager>("PlayFabManager");
        scene.LoadingUI = SceneBuilder.Create<LoadingUI>("LoadingUI");
        GameObject resultPopup = SceneBuilder.Get<GameObject>(scene.LoadingUI, "dailyChallengeResultPopup");
        SceneBuilder.Wire(resultPopup.AddComponent<DailyChallengeResultPopup>());
        foreach (string hidden in new[] { "facebookButton", "loginButton", "golfIntroPopup", "runIntroPopup", "dailyChallengeInfoPopup", "connectionErrorPopup", "dailyChallengeResultPopup" })
        {
            GameObject shown = SceneBuilder.Get<object>(scene.LoadingUI, hidden) is Component c ? c.gameObject : SceneBuilder.Get<GameObject>(scene.LoadingUI, hidden);
            shown.SetActive(false);
        }
        return scene;
    }

    /// <summary>The login button, shown once all the player's data has loaded.</summary>
    public Button LoginButton
    {
        get { return SceneBuilder.Get<Button>(LoadingUI, "loginButton"); }
    }

    /// <summary>The login button's label: "Play!" for a returning player.</summary>
    public string LoginButtonText
    {
        get { return SceneBuilder.Get<Text>(LoadingUI, "loginButtonText").text; }
    }

    /// <summary>The popup that tells of a connection failure.</summary>
    public GameObject ConnectionErrorPopup
    {
        get { return SceneBuilder.Get<GameObject>(LoadingUI, "connectionErrorPopup"); }
    }

    /// <summary>Runs frames until the loading screen is done: all data loaded, or a failure.</summary>
    public bool RunUntilLoaded(int maxFrames = 60 * 60)
    {
        return EngineHost.RunUntil(() => ConnectionErrorPopup.activeSelf || LoginButton.gameObject.activeSelf && !LoadingProgress.gameObject.activeSelf, maxFrames);
    }

    private Slider LoadingProgress
    {
        get { return SceneBuilder.Get<Slider>(LoadingUI, "loadingProgressSlider"); }
    }
}
