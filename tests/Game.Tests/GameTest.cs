using System;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the game's tests: each starts from an empty engine, the backend's seed, a new device
/// and empty game state, and ends with the engine emptied again.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        PlayFabBackend.Reset();
        Billing.Store.Reset();
        Ads.RewardedVideo.Reset();
        Helpshift.HelpDesk.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayFabSettings.DeviceUniqueIdentifier = "device-" + Guid.NewGuid().ToString("N");
        PlayFabManager.IsNewPlayer = false;
        PlayFabManager.DisplayName = null;
        CommandLineArgs.IsMultiplayer = false;
        DebugLoader.FORCED_SCENE_LOAD_NAME = null;
        MainController.IsDailyChallengeAttempt = false;
        DataStore.Reset();
        Debug.Verbose = false;
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// Logs a returning player in through the boot scene: the device's first run makes the
    /// account, then the game is started again and loads it.
    /// </summary>
    protected static BootScene LogIn()
    {
        Assert.True(BootScene.Create().RunUntilLoaded());
        return Restart();
    }

    /// <summary>The main menu's controller with its profile badge.</summary>
    protected static MainMenuController CreateMainMenu()
    {
        ProfileImageController badge = SceneBuilder.Create<ProfileImageController>("ProfileImage", typeof(Animator));
        MainMenuController menu = SceneBuilder.Create<MainMenuController>("MainMenu");
        SceneBuilder.Set(menu, "profileImage", badge);
        SceneBuilder.Set(badge, "mainMenuController", menu);
        return menu;
    }

    /// <summary>Starts the game again on the same device and waits for the loading screen.</summary>
    protected static BootScene Restart()
    {
        EngineHost.Reset();
        DataStore.Reset();
        PlayFabManager.IsNewPlayer = false;
        BootScene boot = BootScene.Create();
        Assert.True(boot.RunUntilLoaded());
        return boot;
    }
}
