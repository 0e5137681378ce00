using System;
using System.Linq;
using System.Reflection;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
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
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayFabSettings.DeviceUniqueIdentifier = "device-" + Guid.NewGuid().ToString("N");
        PlayFabManager.IsNewPlayer = false;
        PlayFabManager.DisplayName = null;
        CommandLineArgs.IsMultiplayer = false;
        DebugLoader.FORCED_SCENE_LOAD_NAME = null;
        MainController.IsDailyChallengeAttempt = false;
        typeof(MainController).GetField("_courseInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, default(MainController.CourseInformation));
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

    /// <summary>A prefab: the script's object, kept under an inactive holder so that only its copies run.</summary>
    protected static T Prefab<T>(params Type[] components) where T : MonoBehaviour
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        T prefab = SceneBuilder.Create<T>(typeof(T).Name, components);
        prefab.transform.SetParent(holder.transform, false);
        return prefab;
    }

    /// <summary>The main menu's controller with its profile badge and four chest slots.</summary>
    protected static MainMenuController CreateMainMenu()
    {
        ProfileImageController badge = SceneBuilder.Create<ProfileImageController>("ProfileImage", typeof(Animator));
        MainMenuController menu = SceneBuilder.Create<MainMenuController>("MainMenu");
        SceneBuilder.Set(menu, "profileImage", badge);
        SceneBuilder.Set(badge, "mainMenuController", menu);
        SceneBuilder.Set(menu, "chestSlots", Enumerable.Range(0, 4).Select(i => SceneBuilder.Create<ChestSlotController>("ChestSlot" + i, typeof(Button))).ToArray());
        return menu;
    }

    /// <summary>
    /// The main menu scene's controller and tour carousel, its belt and daily challenge prefabs
    /// held inactive.
    /// </summary>
    protected static CarrouselController CreateCarrousel()
    {
        var prefabs = new GameObject("CarrouselPrefabs");
        prefabs.SetActive(false);
        TourBeltController belt = SceneBuilder.Create<TourBeltController>("TourBelt", typeof(RectTransform), typeof(Button));
        DailyChallengeCarrouselItem daily = SceneBuilder.Create<DailyChallengeCarrouselItem>("DailyChallenge", typeof(RectTransform), typeof(Button));
        belt.transform.SetParent(prefabs.transform, false);
        daily.transform.SetParent(prefabs.transform, false);
        ((RectTransform)belt.transform).sizeDelta = new Vector2(300, 400);

        CreateMainMenu();
        var scroll = SceneBuilder.Create("Scroll", typeof(RectTransform), typeof(ScrollRect));
        CarrouselController carrousel = SceneBuilder.Create<CarrouselController>("Carrousel", typeof(RectTransform), typeof(HorizontalLayoutGroup));
        carrousel.transform.SetParent(scroll.transform, false);
        carrousel.tourBeltPrefab = belt.gameObject;
        SceneBuilder.Set(carrousel, "dailyChallengeItem", daily);
        return carrousel;
    }

    /// <summary>
    /// Reports a round of the given strokes on the hole of resort 0 (its name and par from the
    /// resort data) to the backend, as the end of a round does, and gives the backend's answer.
    /// </summary>
    protected static CloudScriptFunctions.EndGameResult EndRound(int holeId, int strokes, bool dailyChallenge = false)
    {
        TelreRex.Data.Hole hole = DataStore.ResortData.Resorts.Find(r => r.ID == 0).Holes.Find(h => h.ID == holeId);
        UnityEngine.Object.FindObjectOfType<MainController>().SetCourseInfo(0, holeId, hole.Name, hole.Par, 0, 0);
        MainController.IsDailyChallengeAttempt = dailyChallenge;
        GameStatsController stats = SceneBuilder.Create<GameStatsController>("GameStats");
        stats.Strokes = strokes;
        CloudScriptFunctions.EndGameResult? answer = null;
        CloudScriptFunctions.EndGame(stats, result => answer = result, null);
        MainController.IsDailyChallengeAttempt = false;
        Assert.True(EngineHost.RunUntil(() => answer != null, 10));
        return answer.Value;
    }

    /// <summary>Buys a chest for gold through the store code and waits for it in the inventory and for the balance fetched after it.</summary>
    protected static void BuyChest(string chestId, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            int held = DataStore.LocalPlayerData.Inventory.Chests.Count;
            UnityEngine.Object.FindObjectOfType<PlayFabManager>().PurchaseChest(DataStore.ChestCatalog.Items[chestId]);
            Assert.True(EngineHost.RunUntil(() => DataStore.LocalPlayerData.Inventory.Chests.Count == held + 1 && DataStore.LocalPlayerData.Gold == PlayFabBackend.Balance("GC"), 10));
        }
    }

    /// <summary>The running HUD's on-screen stick, hidden until the left half of the screen is pressed.</summary>
    protected static void CreateStick()
    {
        VStickController stick = SceneBuilder.Create<VStickController>("Stick");
        stick.wholeStick.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
        stick.wholeStick.SetActive(false);
    }

    /// <summary>Presses the stick's half of the screen and pushes it forward; it stays held until the button is let go.</summary>
    protected static void PushStickForward()
    {
        Input.mousePosition = new Vector3(500f, 500f, 0f);
        Input.SetMouseButton(0, true);
        EngineHost.Frame();
        Input.mousePosition = new Vector3(500f, 600f, 0f);
    }

    /// <summary>Presses the pointer at from, moves it to to over four frames and lets go there.</summary>
    protected static void Drag(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        EngineHost.Frame();
        for (int i = 1; i <= 4; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, to, i / 4f);
            EngineHost.Frame();
        }
        Input.SetMouseButton(0, false);
        EngineHost.Frame();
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
