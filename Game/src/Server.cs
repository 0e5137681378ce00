/*
 * Holds the listen settings, counters, timers, flags and game state for a networked match server.
 * Coin rewards are stored per finishing place, and wind strength ranges are kept per tour name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TelreRex.Data;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using TelreRex;

public class Server : MonoBehaviour
{

    public string ListenAddress;
    public int ListenPort;

    public NetworkPrefabs prefabs;

    int clientCount = 0;
    int playerAddedCount = 0;
    string ipAddress;
    int serverPort;

    private const string DefaultListenAddress = "0.0.0.0";
    private const float MaxGameDurationSeconds = 480;
    private const float MaxMatchmakingWaitSeconds = 8;

    private bool isGameStarted = false;
    private bool isStartingGame = false;

    private float gameDuration = 0f;
    private float matchmakingDuration = 0f;
    private float waitForPlayersTimer = 0f;

    private bool isAcceptingConnections = true;

    /// <summary>
    /// ConcurrentQueue can be filled and drained from different threads without extra locking.
    /// </summary>
    private ConcurrentQueue<int> playerNumbers = new ConcurrentQueue<int>();
    int pendingJobCount = 0;
    const float FailsafeTimeSeconds = 20F;

    public Dictionary<NetworkInstanceId, int> AckBarrierCount { get; set; }
    public ServerGameState GameState { get; private set; }

    /// <summary>
    /// Index 0 is the first-place reward, and there is one slot per player in a game.
    /// </summary>
    private int[] coinsPerPlace = new int[GamePlayerManager.PlayersPerGame];    // coins per finishing place (in order).

    //WIND RANGES PER TOUR IN UNITY
    static Dictionary<string, Tuple<float, float>> windRangesPerTour = new Dictionary<string, Tuple<float, float>>
    {
        {"WhiteBelt", new Tuple<float, float>(0f,2f) },
        {"YellowBelt", new Tuple<float, float>(0f,8f) }
    };

}
