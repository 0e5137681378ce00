/*
 * Plays a new player's first run and the tutorial hole through the game's controllers, building
 * each scene's objects by hand once the boot scene has loaded it. OpenFtue boots a fresh device
 * into the FTUE scene and wires the master's popup and two tappable ninjas into FtueController.
 * The tests then drive it with Tap, the popup's buttons and the name field, checking the popup
 * text, the skin saved on the backend and which scenes are loaded. BuildTutorialHole logs in and
 * builds a tutorial golf hole, and Step checks that each action turns its hint off and the next
 * step's hint, finger and text on.
 */
using System.Linq;
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs J3 and J4: a new player's first run (pick a ninja, name it) and the tutorial hole's guided
/// steps, in scenes built as they hold their objects.
/// </summary>
public class FtueTests : GameTest
{
    /// <summary>
    /// Popup used by both the FTUE and the tutorial; PopupText and NameInput read its private
    /// fields.
    /// </summary>
    private MasterPopupController popup;
    private FtueController ftue;
    private GameObject blueNinja;
    private GameObject yellowNinja;

    private string PopupText
    {
        get { return SceneBuilder.Get<TextMeshProUGUI>(popup, "_masterText").text; }
    }

    private InputField NameInput
    {
        get { return SceneBuilder.Get<InputField>(popup, "_textInput"); }
    }

    /// <summary>
    /// A new device boots and Play is pressed; the FTUE scene it loads is built: the camera, the
    /// master's popup and the two ninjas that can be tapped.
    /// </summary>
    private void OpenFtue()
    {
        // GameTest gives every test a new device id, so this boot creates a new account and
        // IsNewPlayer must be true.
        BootScene boot = BootScene.Create();
        Assert.True(boot.RunUntilLoaded());
        Assert.True(PlayFabManager.IsNewPlayer);
        // The Play button loads FTUEScene; the scene's camera, popup and ninjas are then made here
        // and set into FtueController's fields.
        boot.LoadingUI.OnPlayfabButtonClicked();
        Assert.Contains("FTUEScene", SceneManager.LoadedSceneNames);

        // Tagged MainCamera so that Camera.main finds it in Tap.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        popup = SceneBuilder.Create<MasterPopupController>("MasterPopup", typeof(RectTransform));
        ftue = SceneBuilder.Create<FtueController>("FTUE");
        SceneBuilder.Set(ftue, "masterPopup", popup);
        // Blue (male) at x -5 and yellow (female) at x 5, both 30 ahead along z, in front of the
        // camera at the origin.
        blueNinja = Ninja("maleNinja", NinjaSelectController.NinjaType.Male, -5f);
        yellowNinja = Ninja("femaleNinja", NinjaSelectController.NinjaType.Female, 5f);
        // One frame lets the controllers start before the tests act.
        EngineHost.Frame();
    }

    private GameObject Ninja(string field, NinjaSelectController.NinjaType type, float x)
    {
        // Each ninja's Animator goes into FtueController's field of the same name, and its
        // NinjaSelectController's private type says which ninja it is.
        var ninja = new GameObject(field, typeof(Animator), typeof(BoxCollider));
        ninja.transform.position = new Vector3(x, 0f, 30f);
        SceneBuilder.Set(ninja.AddComponent<NinjaSelectController>(), "type", type);
        SceneBuilder.Set(ftue, field, ninja.GetComponent<Animator>());
        return ninja;
    }

    /// <summary>Presses and releases the pointer over the object.</summary>
    private static void Tap(GameObject target)
    {
        // The world position is projected through Camera.main to the pointer; the button is held
        // for one frame, then released for two.
        Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
        Input.SetMouseButton(0, true);
        EngineHost.Frame();
        Input.SetMouseButton(0, false);
        EngineHost.RunFrames(2);
    }

    /// <summary>The catalog item of the skin saved on the backend as current.</summary>
    private static string SavedSkin()
    {
        // Single fails unless exactly one backend item has the saved instance id.
        string instanceId = PlayFabBackend.UserData()["CurrentSkin"];
        return PlayFabBackend.Inventory().Single(item => item.ItemInstanceId == instanceId).ItemId;
    }

    [Fact]
    public void NewPlayerPicksTheYellowNinjaNamesItAndTheTutorialHoleLoads()
    {
        OpenFtue();
        Assert.StartsWith("After many long years", PopupText);
        // The intro text shows first, with the select buttons hidden.
        Assert.False(SceneBuilder.Get<GameObject>(ftue, "selectButtons").activeSelf);

        popup.ContinueButton();
        Assert.Equal("Now young Grasshopper, choose your ninja!", PopupText);
        // Picking yellow hides blue and makes NinjaYellow the current skin, both locally and on
        // the backend, then asks for a name.
        Tap(yellowNinja);

        Assert.False(blueNinja.activeSelf);
        Assert.Equal("NinjaYellow", DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId);
        Assert.Equal("NinjaYellow", SavedSkin());
        Assert.Equal("And what should I call you?", PopupText);
        Assert.True(NameInput.IsActive());

        NameInput.text = "Kenji";
        popup.ContinueButton();
        // 1.5 seconds let the name reach the backend and the FTUE scene give way to GolfGame and
        // TutorialHole.
        EngineHost.RunSeconds(1.5f);

        Assert.Equal("Kenji", PlayFabBackend.DisplayName);
        Assert.Equal("Kenji", PlayFabManager.DisplayName);
        Assert.DoesNotContain("FTUEScene", SceneManager.LoadedSceneNames);
        Assert.Contains("GolfGame", SceneManager.LoadedSceneNames);
        Assert.Contains("TutorialHole", SceneManager.LoadedSceneNames);
    }

    [Fact]
    public void TapsWaitForTheChoiceBackAllowsAnotherPickAndShortNamesAreRefused()
    {
        OpenFtue();
        // A tap before Continue is ignored: blue stays and the saved skin is still NinjaMale.
        Tap(yellowNinja);
        Assert.True(blueNinja.activeSelf);
        Assert.Equal("NinjaMale", SavedSkin());

        popup.ContinueButton();
        Tap(yellowNinja);
        // Back after picking yellow brings blue back and hides the name field, so blue can be
        // picked instead.
        popup.BackButton();
        Assert.True(blueNinja.activeSelf);
        Assert.False(NameInput.IsActive());
        Tap(blueNinja);
        Assert.False(yellowNinja.activeSelf);
        Assert.Equal("NinjaMale", SavedSkin());

        // The backend's display name before any accepted name; a refused name must leave it as it
        // is.
        string guestName = PlayFabBackend.DisplayName;
        // Two letters are refused with the popup's message and the tutorial does not load; three
        // letters pass.
        NameInput.text = "Jo";
        popup.ContinueButton();
        EngineHost.RunSeconds(1.5f);
        Assert.Equal("That name is a tad short, maybe try another one?", PopupText);
        Assert.Equal(guestName, PlayFabBackend.DisplayName);
        Assert.DoesNotContain("TutorialHole", SceneManager.LoadedSceneNames);

        NameInput.text = "Joe";
        popup.ContinueButton();
        EngineHost.RunFrames(2);
        Assert.Equal("Joe", PlayFabBackend.DisplayName);
    }

    /// <summary>
    /// The tutorial hole with a logged-in player: a GolfHole whose golf side is the tutorial's,
    /// with its aerial camera, the runner and its HUDs, the master's popup, the course panel and
    /// the tutorial with its hint finger.
    /// </summary>
    private TutorialController BuildTutorialHole(out GamePlayer player)
    {
        LogIn();
        // Ball half a unit above the origin; isTutorial is set and the aerial camera made inactive
        // before any frame runs.
        var hole = new GolfHole(new Vector3(0f, 0.5f, 0f));
        player = hole.Player;
        GolfController golf = hole.Golf;
        golf.isTutorial = true;
        golf.aerialCamera = SceneBuilder.Create<AerialCameraPositionController>("AerialCamera");
        golf.aerialCamera.gameObject.SetActive(false);
        // The runner's Animator and RunningBehavior sit under the player for the running steps
        // after the shot.
        var runner = new GameObject("Runner", typeof(Animator));
        runner.transform.SetParent(player.transform, false);
        runner.AddComponent<RunningBehavior>();
        SceneBuilder.Create<RunningHUDController>("RunningHUD");
        CreateStick();

        // The tutorial is made after the HUD, stick, popup and course panel, then given the popup.
        popup = SceneBuilder.Create<MasterPopupController>("MasterPopup", typeof(RectTransform));
        SceneBuilder.Create<CourseInformationController>("CourseInformation");
        TutorialController tutorial = SceneBuilder.Create<TutorialController>("Tutorial");
        SceneBuilder.Set(tutorial, "masterPopup", popup);
        return tutorial;
    }

    /// <summary>
    /// Does a step's action: its hint goes off at once, and the next step shows its text and hint.
    /// </summary>
    private void Step(TutorialController tutorial, System.Action action, string hint, string nextHint, string nextText)
    {
        // The finger and the old hint go off in the same frame as the action; the next hint may
        // come late, within a RunUntil limit of 60 * 60.
        action();
        Assert.False(tutorial.tutorialFinger.activeSelf);
        Assert.False(tutorial.tutorialAnimator.GetBool(hint));
        Assert.True(EngineHost.RunUntil(() => tutorial.tutorialAnimator.GetBool(nextHint), 60 * 60));
        Assert.True(tutorial.tutorialFinger.activeSelf);
        Assert.True(popup.gameObject.activeSelf);
        Assert.StartsWith(nextText, PopupText);
    }

    [Fact]
    public void TutorialHoleWalksFromStepToStepAsEachActionIsDoneToItsEnd()
    {
        TutorialController tutorial = BuildTutorialHole(out GamePlayer player);
        EngineHost.RunFrames(2);
        GolfController golf = player.GolfController;
        RunningHUDController hud = Object.FindObjectOfType<RunningHUDController>();
        CourseInformationController course = Object.FindObjectOfType<CourseInformationController>();
        // The course panel shows the tutorial hole as Mount Fuji, par 5, and the greeting uses the
        // player's display name.
        Assert.Equal("Mount Fuji", SceneBuilder.Get<Text>(course, "courseNameText").text);
        Assert.Equal("Par 5", SceneBuilder.Get<Text>(course, "parText").text);
        Assert.Equal("Welcome to Ninja Golf, " + PlayFabManager.DisplayName + "-san. Let us go over the basics of golf to get your training started.", PopupText);
        // The golf HUD stays hidden until Continue, which also raises the first hint, LeftRight.
        Assert.False(golf.golfHUD.activeSelf);

        popup.ContinueButton();
        Assert.True(golf.golfHUD.activeSelf);
        Assert.True(tutorial.tutorialAnimator.GetBool("LeftRight"));
        // A rightward drag rotates the shot; aerial view on, a leftward drag and aerial view off
        // repeat it and lead to the shot hint.
        Step(tutorial, () => Drag(new Vector3(800f, 500f, 0f), new Vector3(900f, 500f, 0f)), "LeftRight", "SwitchToAerial", "Tap here to go to your aerial view.");
        Step(tutorial, () => golf.SetAerialView(true), "SwitchToAerial", "LeftRight", "Swipe left and right to rotate your shot again.");
        Step(tutorial, () => Drag(new Vector3(900f, 500f, 0f), new Vector3(800f, 500f, 0f)), "LeftRight", "SwitchToAerial", "Tap here once again");
        Step(tutorial, () => golf.SetAerialView(false), "SwitchToAerial", "TakeShot", "Pull down here to take your shot.");
        // Pulling down from y 800 to 400 takes the shot, after which the player is in Running mode
        // for the jump hint.
        Step(tutorial, () => Drag(new Vector3(960f, 800f, 0f), new Vector3(960f, 400f, 0f)), "TakeShot", "Jump", "Now you are ready to learn how to run and fight");
        Assert.Equal(NinjaGameMode.Running, player.GameMode);
        Step(tutorial, hud.Jump, "Jump", "Attack", "To attack tap here.");
        Step(tutorial, hud.Attack, "Attack", "RotateCamera", "Use the right half of your device to look around.");
        // A drag at x 1400 to 1500 does the look-around; the stick is pressed further left, at x
        // 500.
        Step(tutorial, () => Drag(new Vector3(1400f, 500f, 0f), new Vector3(1500f, 500f, 0f)), "RotateCamera", "RunForward", "Use the left half of your device to run.");

        // The stick stays held until the final text appears; release turns the RunForward hint
        // off, and the popup closes within 5.1 seconds.
        PushStickForward();
        Assert.True(EngineHost.RunUntil(() => PopupText.StartsWith("I have taught you everything"), 60 * 5));
        Input.SetMouseButton(0, false);
        Assert.False(tutorial.tutorialAnimator.GetBool("RunForward"));
        EngineHost.RunSeconds(5.1f);
        Assert.False(popup.gameObject.activeSelf);
    }
}
