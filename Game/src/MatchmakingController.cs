using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The matchmaking screen. For a single-player round it asks the backend to start a game in the
/// chosen resort, sets the hole and wind it answered, and starts the round once the screen's chest
/// has shown the winnings and closed. In a networked match the scene's ClientConnection searches and
/// the player's NetworkPlayer redeems the ticket; the screen shows the opponents as they arrive and
/// goes back to the menu when the player cancels or matchmaking is cancelled.
/// </summary>
public class MatchmakingController : MonoBehaviour
{
    [SerializeField] private Text winningsText;
    /// <summary>
    /// One label per opponent, filled in the order the opponents arrive.
    /// </summary>
    [SerializeField] private Text[] opponentNameTexts;

    private MainController _mainController;
    private ClientConnection _connection;
    private int _opponentsShown;
    private bool _isCourseSet;
    private bool _isChestClosed;

    void OnEnable()
    {
        EventManager.OnCancelMatchmaking += LeaveMatchmaking;
        EventManager.OnHasOpponentPlayerData += ShowOpponent;
    }

    void OnDisable()
    {
        EventManager.OnCancelMatchmaking -= LeaveMatchmaking;
        EventManager.OnHasOpponentPlayerData -= ShowOpponent;
    }

    void Start()
    {
        _mainController = FindObjectOfType<MainController>();
        _connection = FindObjectOfType<ClientConnection>();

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

    /// <summary>
    /// The cancel button: it ends the networked search and goes back to the menu, but only while
    /// the search can still be cancelled (from the redeemed ticket until the game mode arrives).
    /// </summary>
    public void OnCancelButtonClicked()
    {
        if (_connection.CanCancelMatchmakingSearch)
        {
            LeaveMatchmaking();
        }
    }

    private void LeaveMatchmaking()
    {
        _mainController.EndMultiplayer();
        _mainController.TransitionToMainMenu();
    }

    private void ShowOpponent(NetworkPlayer.PlayerSyncData opponent)
    {
        opponentNameTexts[_opponentsShown++].text = opponent.DisplayName;
    }
}
