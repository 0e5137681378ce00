/*
 * Checks the main menu's profile, news and music. After EndRound, the profile popup opened from
 * the menu's badge shows the level Leveling computes from the Exp statistic, and the leveling
 * table's boundaries are checked directly. The news popup fills its list, and opening a row shows
 * that entry. The menu music controller fades the title track before switching clips. Each test
 * builds only the objects it needs with SceneBuilder and advances the engine with EngineHost.
 */
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs J23, J24 and J26's menu part: profile and level, news, menu music.
/// </summary>
public class ProfileTests : GameTest
{
    [Fact]
    public void ProfileShowsTheLevelThatLevelingGivesForTheExpStatistic()
    {
        LogIn();
        // EndRound(1, 4) leaves 290 Exp and one game played, as the checks below read them.
        EndRound(1, 4);
        ProfilePopupController profile = SceneBuilder.Create<ProfilePopupController>("ProfilePopup");
        profile.gameObject.SetActive(false);
        // The popup stays inactive until the badge opens it; three frames let the menu start.
        ProfileImageController badge = CreateMenu(profile.gameObject);
        EngineHost.RunFrames(3);

        badge.ButtonPress();
        // Up to 10 frames are allowed for the profile's statistics; the games-played text stays
        // empty until they arrive.
        Assert.True(EngineHost.RunUntil(() => profile.gamesPlayedText.text != "", 10));

        int exp = PlayFabBackend.Statistics()["Exp"];
        // Worked value: 290 Exp gives level 4, shown as "Level 4" in the popup and as the bare 4
        // on the badge.
        Assert.Equal(290, exp);
        Assert.Equal("Level " + Leveling.GetLevelFromExp(exp), profile.levelText.text);
        Assert.Equal("Level 4", profile.levelText.text);
        Assert.Equal("4", badge.levelText.text);
        Assert.Equal("1", profile.gamesPlayedText.text);
    }

    [Fact]
    public void ExpTableBoundariesHold()
    {
        // Level 2 starts at 30 Exp. GetExpForLevel(n) is the first Exp of level n, one below it is
        // still level n − 1, and GetExpForLevelUp(n) is the gap between levels n and n + 1.
        Assert.Equal(1, Leveling.GetLevelFromExp(29));
        Assert.Equal(2, Leveling.GetLevelFromExp(30));
        Assert.Equal(3, Leveling.GetLevelFromExp(Leveling.GetExpForLevel(3)));
        Assert.Equal(3, Leveling.GetLevelFromExp(Leveling.GetExpForLevel(4) - 1));
        Assert.Equal(4, Leveling.GetLevelFromExp(Leveling.GetExpForLevel(4)));
        Assert.Equal(Leveling.GetExpForLevel(4) - Leveling.GetExpForLevel(3), Leveling.GetExpForLevelUp(3));
    }

    [Fact]
    public void NewsListShowsAnEntrysTitleDateAndBodyWhenOpened()
    {
        LogIn();
        NewsEntryController row = SceneBuilder.Create<NewsEntryController>("NewsRowPrefab");
        NewsPopupController news = SceneBuilder.Create<NewsPopupController>("NewsPopup");
        SceneBuilder.Set(news, "newsEntryPrefab", row);
        GameObject entryPanel = SceneBuilder.Get<GameObject>(news, "entryPanel");
        entryPanel.SetActive(false);
        Transform list = SceneBuilder.Get<Transform>(news, "entryParent");

        // Up to 10 frames are allowed for both rows to appear; the titles are then checked in the
        // order the list holds them.
        Assert.True(EngineHost.RunUntil(() => list.childCount == 2, 10));
        NewsEntryController[] rows = Enumerable.Range(0, 2).Select(i => list.GetChild(i).GetComponent<NewsEntryController>()).ToArray();
        Assert.Equal(new[] { "Kyoto Gardens is open", "Welcome to Ninja Golf" }, rows.Select(r => r.titleText.text));
        rows[0].ReadEntry();

        // Reading the first row opens the entry panel with that entry's title, date and body.
        Assert.True(entryPanel.activeSelf);
        Assert.Equal("Kyoto Gardens is open", SceneBuilder.Get<Text>(news, "titleText").text);
        Assert.Equal("15 Jun 2024", SceneBuilder.Get<Text>(news, "dateText").text);
        Assert.Equal("A new resort with two holes and stronger winds.", SceneBuilder.Get<Text>(news, "bodyText").text);
    }

    [Fact]
    public void MenuMusicFadesTheTitleTrackOutOverItsTimeThenPlays()
    {
        BootScene boot = LogIn();
        AudioSource music = boot.MusicController.GetComponent<AudioSource>();
        music.loop = true;
        var menuTrack = new AudioClip();
        SceneBuilder.Set(boot.MusicController, "mainMenuTrack", menuTrack);
        SceneBuilder.Create<MainMenuSoundController>("MainMenuSound");
        EngineHost.Frame();

        EngineHost.RunSeconds(0.75f);
        // At 0.75 s the title track is still playing at about half volume; after 1.6 s in total
        // the menu track has replaced it at full volume.
        Assert.InRange(music.volume, 0.4f, 0.6f);
        Assert.True(music.isPlaying);
        Assert.NotSame(menuTrack, music.clip);
        EngineHost.RunSeconds(0.85f);

        Assert.Same(menuTrack, music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);
    }

    /// <summary>The main menu with its profile badge; the profile popup given is hidden until opened.</summary>
    private static ProfileImageController CreateMenu(GameObject profilePopup)
    {
        MainMenuController menu = CreateMainMenu();
        SceneBuilder.Set(menu, "profilePopup", profilePopup);
        return SceneBuilder.Get<ProfileImageController>(menu, "profileImage");
    }
}
