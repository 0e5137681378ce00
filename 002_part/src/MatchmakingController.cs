using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The matchmaking screen. For a single-player round it asks the backend to start a game in the
/// chosen resort, sets the hole and wind it answered, and starts the round once the screen's chest
/// has shown the winnings and closed. A networked search is left to the multiplayer flow.
/// </summary>
public class MatchmakingController : MonoBehaviour
{
    [SerializeField] private Text winningsText;

    private MainController _mainController;
    private bool _isCourseSet;
    private bool _isChestClosed;

    void Start()
    {
        _mainController = FindObjectOfType<MainController>();

        if (!CommandLineArgs.IsMultiplayer)
        {
            CloudScriptFunctions.StartGame(MainMenuController.SelectedResortID, OnGameStarted, OnStartGameFailed);
        }
    }

    private void OnGameStarted(CloudScriptFunctions.StartGameResult result)
    {
        Hole hole = DataStore.ResortData.Resorts.Find(r => r.ID == result.resortID).Holes.Find(h => h.ID == result.holeID);
        MainController.IsDailyChallengeAttempt = false;
        MainMenuController.HoleScenePath = hole.Path;
        _mainController.SetCourseInfo(result.resortID, result.holeID, hole.Name, hole.Par, result.windSpeed, result.windDir);
        _isCourseSet = true;
        StartGameWhenReady();
    }

    /// <summary>
    /// Without a game from the backend there is no round to play, so the player goes back to the menu.
    /// </summary>
    private void OnStartGameFailed()
    {
        _mainController.TransitionToMainMenu();
    }

    /// <summary>
    /// The chest has opened: it shows what the round can win (four times the matchmaking price,
    /// as MainController.StartGame pays).
    /// </summary>
    public void ChestOpened()
    {
        winningsText.text = (MainController.MatchmakingPrice * 4).ToString();
    }

    public void ChestClosed()
    {
        _isChestClosed = true;
        StartGameWhenReady();
    }

    private void StartGameWhenReady()
    {
        if (_isCourseSet && _isChestClosed)
        {
            _mainController.StartGame();
        }
    }
}
