/*
 * Tests the debug tools. The club picker test builds a player with an inactive golf child and a
 * debug menu with hidden contents, picks a driver and then reads the golfer's private debug clubs
 * by reflection. The catalog test saves the club catalog as JSON into a temporary folder and loads
 * it back, then loads from an empty folder. The last two tests check that a forced scene name and
 * the developer level select each load the right hole.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job J27: the in-game debug menu's club picker, the club catalog's JSON save, a forced hole and
/// the developer level select.
/// </summary>
public class DebugTests : GameTest
{
    [Fact]
    public void ClubPickerHandsThePickedClubAndPlaceholdersToTheGolfer()
    {
        LogIn();
        var player = new GameObject("Player", typeof(GamePlayer));
        var golf = new GameObject("Golf");
        // The golf object starts inactive under the player, as it does before a round; it still
        // holds the controller that receives the clubs.
        golf.SetActive(false);
        golf.transform.SetParent(player.transform, false);
        GolfController golfController = golf.AddComponent<GolfController>();
        SceneBuilder.Create<GamePlayerManager>("GamePlayerManager");

        var menu = new GameObject("DebugMenu");
        var contents = new GameObject("DebugContents");
        contents.SetActive(false);
        contents.transform.SetParent(menu.transform, false);
        DebugClubSelect picker = SceneBuilder.Create<DebugClubSelect>("ClubSelect");
        picker.gameObject.SetActive(false);
        picker.transform.SetParent(menu.transform, false);
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The prefab sits under an inactive parent so it never runs itself, and its Text child is
        // where each clone shows its club's name.
        picker.DebugClubPrefab = new GameObject("ClubButton", typeof(ClubDebugButtonController));
        picker.DebugClubPrefab.transform.SetParent(prefabs.transform, false);
        new GameObject("Label", typeof(Text)).transform.SetParent(picker.DebugClubPrefab.transform, false);
        DebugGolfMenu debugMenu = menu.AddComponent<DebugGolfMenu>();
        // One frame lets the new components start before the menu is used.
        EngineHost.RunFrames(1);

        debugMenu.ClickDebug();
        Assert.True(contents.activeSelf);
        debugMenu.OpenClubSelect();
        EngineHost.RunFrames(1);
        ClubDebugButtonController[] driverButtons = picker.driversContent.GetComponentsInChildren<ClubDebugButtonController>();
        GolfClub chosen = DataStore.ClubCatalog.GetItems().Where(c => c.ClubType == ClubType.Driver).Last();
        // There are two driver buttons, and the second belongs to the catalog's last driver; there
        // is a single putter button.
        Assert.Equal(2, driverButtons.Length);
        Assert.Equal(chosen.DisplayName, driverButtons[1].GetComponentInChildren<Text>().text);
        Assert.Single(picker.putterContent.GetComponentsInChildren<ClubDebugButtonController>());

        driverButtons[1].ButtonClicked();
        picker.AcceptButton();

        // debugClubs is private, so it is read through reflection.
        var clubs = (Dictionary<ClubType, GolfClub>)typeof(GolfController).GetField("debugClubs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(golfController);
        // The driver is the catalog's own instance, while the putter slot holds an "Offline
        // Putter" placeholder of the putter type.
        Assert.Same(chosen, clubs[ClubType.Driver]);
        Assert.Equal("Offline Putter", clubs[ClubType.Putter].DisplayName);
        Assert.Equal(ClubType.Putter, clubs[ClubType.Putter].ClubType);
        Assert.Equal(chosen.DisplayName, picker.driverText.text);
        Assert.False(picker.gameObject.activeSelf);
    }

    [Fact]
    public void ClubCatalogSavedAsJsonLoadsBackEqualAndAMissingFileLeavesItAsItWas()
    {
        LogIn();
        string folder = Application.persistentDataPath;
        // Points the data path at a new temporary folder so the save touches no real files; the
        // finally deletes it and puts the old path back.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        try
        {
            ItemCatalog<GolfClub> catalog = DataStore.ClubCatalog;
            DataStoreClubSave.SaveClubs();
            DataStore.ClubCatalog = new ItemCatalog<GolfClub>();
            DataStoreClubSave.LoadClubs();
            Assert.NotSame(catalog, DataStore.ClubCatalog);
            Assert.NotEmpty(DataStore.ClubCatalog.GetItems());
            // Loading replaces the catalog with a new instance whose contents are strictly
            // equivalent to the saved one.
            Assert.Equivalent(catalog, DataStore.ClubCatalog, strict: true);

            Directory.Delete(Application.persistentDataPath, true);
            // A fresh empty folder has no saved file, so loading keeps the same catalog instance.
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            catalog = DataStore.ClubCatalog;
            DataStoreClubSave.LoadClubs();
            Assert.Same(catalog, DataStore.ClubCatalog);
        }
        finally
        {
            Directory.Delete(Application.persistentDataPath, true);
            Application.persistentDataPath = folder;
        }
    }

    [Fact]
    public void ForcedSceneNameMakesStartGameLoadThatHoleInPlaceOfTheChosenOne()
    {
        BootScene boot = LogIn();
        // The button click takes the booted game into the menu before a hole is chosen.
        boot.LoadingUI.OnPlayfabButtonClicked();
        MainMenuController.HoleScenePath = DataStore.ResortData.Resorts[0].Holes[0].Path;
        // The forced name takes precedence over the hole path set just above.
        DebugLoader.FORCED_SCENE_LOAD_NAME = "TestHole5";

        boot.MainController.StartGame();
        EngineHost.RunFrames(1);

        // The forced hole loads together with the golf game scene; neither the chosen hole nor the
        // menu is loaded.
        Assert.Contains("TestHole5", SceneManager.LoadedSceneNames);
        Assert.Contains(MainController.GolfGameSceneName, SceneManager.LoadedSceneNames);
        Assert.DoesNotContain(MainMenuController.HoleScenePath, SceneManager.LoadedSceneNames);
        Assert.DoesNotContain("MainMenu", SceneManager.LoadedSceneNames);
    }

    [Fact]
    public void DeveloperLevelSelectListsTheBuildsHolesAndAButtonStartsItsHoleWithNoCourseAndTheClockRunning()
    {
        BootScene boot = LogIn();
        boot.LoadingUI.OnPlayfabButtonClicked();
        // The build list is replaced with four scenes, only two of which sit under GolfHoles.
        SceneManager.BuildScenePaths.Clear();
        SceneManager.BuildScenePaths.AddRange(new[]
        {
            "Assets/Scenes/Boot.unity", "Assets/Scenes/GolfHoles/TestHole1.unity", "Assets/Scenes/MainMenu.unity", "Assets/Scenes/GolfHoles/TestHole5.unity"
        });
        MainMenuController menu = CreateMainMenu();
        GameObject popup = SceneBuilder.Get<GameObject>(menu, "debugCourseSelectPopup");
        popup.SetActive(false);
        DevLevelSelectController levelSelect = popup.AddComponent<DevLevelSelectController>();
        SceneBuilder.Wire(levelSelect);
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        DevLevelSelectButton prefab = SceneBuilder.Create<DevLevelSelectButton>("LevelButton");
        // The button prefab is parked under an inactive parent so that only its clones run.
        prefab.transform.SetParent(prefabs.transform, false);
        SceneBuilder.Set(levelSelect, "levelSelectButtonPrefab", prefab);

        menu.OpenPopupDebugCourseSelect();
        EngineHost.RunFrames(2);
        DevLevelSelectButton[] buttons = SceneBuilder.Get<GridLayoutGroup>(levelSelect, "levelSelectGroup").GetComponentsInChildren<DevLevelSelectButton>();
        // Only the GolfHoles scenes get buttons, labelled with the file name and no folder or
        // extension.
        Assert.Equal(new[] { "TestHole1", "TestHole5" }, buttons.Select(b => b.LevelName));

        // The session's last round was a tour's hole.
        boot.MainController.SetCourseInfo(0, 1, "Bamboo Forest", 4, 0, 0);
        buttons[1].Play();
        EngineHost.RunFrames(1);

        Assert.Contains("TestHole5", SceneManager.LoadedSceneNames);
        Assert.DoesNotContain("TestHole1", SceneManager.LoadedSceneNames);
        Assert.Contains(MainController.GolfGameSceneName, SceneManager.LoadedSceneNames);
        Assert.DoesNotContain("MainMenu", SceneManager.LoadedSceneNames);
        // Winnings are 0 after the earlier tour round set through SetCourseInfo, so the dev hole
        // carries none of that course over.
        Assert.Equal(0, boot.MainController.gameWinnings);

        // The hole is no resort's: it has no board to show, and its clock starts at once.
        var hole = new GolfHole(GolfHole.Cup + new Vector3(0f, 0.5f, -12f));
        EngineHost.RunFrames(2);
        Assert.True(hole.Golf.IsTimerStarted);
        Assert.False(SceneBuilder.Get<GameObject>(boot.MainController, "leaderboardIntroPopup").activeSelf);
    }
}
