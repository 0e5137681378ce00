/*
 * Tracks one round of golf between the local player and an opponent: strokes, ninjas killed and
 * gold for each side, the matching HUD texts, and a short banner naming whose turn it is. Start
 * finds the MainController, or loads the default scene additively when there is none. In
 * multiplayer it also loads the hole and listens for server events that switch between golf and
 * running. The Inc methods update the counters and text, TransitionToVictory settles the winner
 * from the counts, and the getters expose both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class GameController : MonoBehaviour
{
    [HideInInspector]
    MainController mainController;

    /// <summary>
    /// Scene name under Scenes/ that is loaded when no MainController is present.
    /// </summary>
    public string defaultScene;

    // Player stats
    int playerStrokes = 0;
    int playerNinjasKilled = 0;
    int playerGoldCollected = 0;

    // Opponent stats
    int opStrokes = 0;
    int opNinjasKilled = 0;
    int opGoldCollected = 0;
    /// <summary>
    /// Starts at 0, so the first GetRunnerSceneToLoad call returns 1.
    /// </summary>
    int currentRunnerSceneIndex;

    public GameObject playerNameText;
    public GameObject playerDistanceToHole;
    public GameObject playerNinjasKilledText;
    public GameObject playerStrokesText;

    public GameObject opNameText;
    public GameObject opDistanceToHole;
    public GameObject opNinjasKilledText;
    public GameObject opStrokesText;
    public GameObject currentPlayerNameDisplay;

    public string PlayerName { get; set; }
    public string OpName { get; set; }

    bool isPlayerWin;
    bool isGameOver;

    void Start()
    {
        mainController = FindObjectOfType<MainController>();
        // mainController stays null after this load, so the block below is skipped and the names
        // and turn banner are not set.
        if (!mainController)
            SceneManager.LoadScene("Scenes/" + defaultScene, LoadSceneMode.Additive);

        if (mainController)
        {
            // A single-player round's hole was loaded with the golf scene by MainController.StartGame
            // or StartGameDebug; a networked round loads the match's hole here.
            if (CommandLineArgs.IsMultiplayer)
                mainController.TransitionToGolfLevel(GetGolfHoleToLoad());
            currentPlayerNameDisplay.SetActive(false);
            SetPlayerName();
            SetOpName();
            StartCoroutine(ShowCurrentPlayerName());
        }
    }

    void OnEnable()
    {
        // if this is a multiplayer game, subscribe to the game state events
        if (CommandLineArgs.IsMultiplayer)
        {
            // Single-player games subscribe to none of these, so their handlers never run there.
            EventManager.OnServerConnectionClosed += OnServerConnectionClosed;
            EventManager.OnSwitchToRunning += OnSwitchToRunning;
            EventManager.OnSwitchToGolf += OnSwitchToGolf;
        }
    }

    void OnDisable()
    {
        RemoveListeners();
    }

    // Remove all the event listeners
    private void RemoveListeners()
    {
        // Removing a handler that was never added leaves a C# event unchanged, so this needs no
        // multiplayer check.
        EventManager.OnServerConnectionClosed -= OnServerConnectionClosed;
        EventManager.OnSwitchToRunning -= OnSwitchToRunning;
        EventManager.OnSwitchToGolf -= OnSwitchToGolf;
    }

    IEnumerator ShowCurrentPlayerName()
    {
        //If Multiplayer
        if (CommandLineArgs.IsMultiplayer)
        {
            //If player's turn
            if (NetworkPlayer.LocalNetworkPlayer.PlayerState == NetworkPlayer.PlayerGameState.Golfing ||
                NetworkPlayer.LocalNetworkPlayer.PlayerState == NetworkPlayer.PlayerGameState.Running)
            {
                currentPlayerNameDisplay.GetComponent<Text>().text = PlayerName;
            }
            else
            {
                currentPlayerNameDisplay.GetComponent<Text>().text = OpName;
            }
        }
        //If single-player, always display player's name.
        else
        {
            currentPlayerNameDisplay.GetComponent<Text>().text = PlayFabManager.DisplayName;
        }
        currentPlayerNameDisplay.SetActive(true);
        currentPlayerNameDisplay.GetComponent<Animator>().SetTrigger("TransIn");
        //Stay on screen for 1 second
        yield return new WaitForSeconds(1.0f);
        currentPlayerNameDisplay.GetComponent<Animator>().SetTrigger("TransOut");
        //Wait for animation to play before hiding panel
        yield return new WaitForSeconds(1.0f);
        currentPlayerNameDisplay.SetActive(false);
    }

    void OnSwitchToRunning()
    {
        if (CommandLineArgs.IsMultiplayer)
        {
            // Both switch handlers acknowledge the phase change to the server before showing the
            // turn banner.
            MPLog.LogFrameEvent("Sending runner ACK");
            NetworkPlayer.LocalNetworkPlayer.CmdSendAck();
        }
        StartCoroutine(ShowCurrentPlayerName());
    }

    void OnSwitchToGolf()
    {
        if (CommandLineArgs.IsMultiplayer)
        {
            MPLog.LogFrameEvent("Sending golf ACK");
            NetworkPlayer.LocalNetworkPlayer.CmdSendAck();
        }
        StartCoroutine(ShowCurrentPlayerName());
    }

    void OnServerConnectionClosed()
    {
        // Ends the game only if TransitionToVictory has not already marked it over. It then stops
        // listening, so later server events are ignored.
        if (!isGameOver)
            mainController.EndGame();
        RemoveListeners();
    }

    public int GetRunnerSceneToLoad()
    {
        // Counts up to 2 and then stays there: successive calls return 1, 2, 2, 2 and so on.
        if (currentRunnerSceneIndex < 2)
            currentRunnerSceneIndex++;

        return currentRunnerSceneIndex;
    }

    public void TransitionToVictory()
    {
        // Gold plays no part in the decision. Fewer strokes wins; on equal strokes the player wins
        // with at least as many kills. For example, 4 strokes and 3 kills each gives the player
        // the win.
        isGameOver = true;

        // Go by strokes first
        if (playerStrokes < opStrokes)
        {
            isPlayerWin = true;
        }
        else if (playerStrokes > opStrokes)
        {
            isPlayerWin = false;
        }
        else // Then go by ninjas killed
        {
            isPlayerWin = (playerNinjasKilled >= opNinjasKilled);
        }
    }

    //The only game hole
    public int GetGolfHoleToLoad()
    {
        return 2;
    }

    public void SetPlayerName()
    {
        PlayerName = PlayFabManager.DisplayName;
        playerNameText.GetComponent<Text>().text = PlayerName;
    }

    public void SetOpName()
    {
        // The opponent (a player or a bot) is the one the server synced to the local player.
        if (CommandLineArgs.IsMultiplayer && NetworkPlayer.LocalNetworkPlayer.Opponents.Count > 0)
        {
            // Only the first opponent is named. In single-player, OpName stays null and the text
            // keeps its existing value.
            OpName = NetworkPlayer.LocalNetworkPlayer.Opponents[0].DisplayName;
            opNameText.GetComponent<Text>().text = OpName;
        }
    }

    public void SetPlayerDistanceToHole(float distance)
    {
        // Math.Round with no mode rounds halves to even, so 12.5 shows as 12 ft and 13.5 as 14 ft.
        playerDistanceToHole.GetComponent<Text>().text = "Distance to Hole: " + Math.Round(distance) + " ft.";
    }

    public void SetOpDistanceToHole(float distance)
    {
        opDistanceToHole.GetComponent<Text>().text = "Distance to Hole: " + Math.Round(distance) + " ft.";
    }

    public void IncPlayerStrokes()
    {
        ++playerStrokes;
        playerStrokesText.GetComponent<Text>().text = "Strokes: " + playerStrokes;
    }

    public void IncOpStrokes()
    {
        ++opStrokes;
        opStrokesText.GetComponent<Text>().text = "Strokes: " + opStrokes;
    }

    public void IncPlayerNinjasKilled()
    {
        ++playerNinjasKilled;
        playerNinjasKilledText.GetComponent<Text>().text = "Ninjas Killed: " + playerNinjasKilled;
    }

    public void IncOpNinjasKilled()
    {
        ++opNinjasKilled;
        opNinjasKilledText.GetComponent<Text>().text = "Ninjas Killed: " + opNinjasKilled;
    }

    public void IncPlayerGoldCollected()
    {
        // Gold counts have no HUD text; they are only read back through GetPlayerCoins and
        // GetOpCoins.
        ++playerGoldCollected;
    }

    public void IncOpGoldCollected()
    {
        ++opGoldCollected;
    }

    public int GetPlayerStrokes()
    {
        return playerStrokes;
    }

    public int GetOpStrokes()
    {
        return opStrokes;
    }

    public int GetPlayerNinjas()
    {
        return playerNinjasKilled;
    }

    public int GetOpNinjas()
    {
        return opNinjasKilled;
    }

    public int GetPlayerCoins()
    {
        return playerGoldCollected;
    }

    public int GetOpCoins()
    {
        return opGoldCollected;
    }

    public bool IsPlayerWinner()
    {
        // False until TransitionToVictory runs.
        return isPlayerWin;
    }
}
