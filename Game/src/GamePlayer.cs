using UnityEngine;

/// <summary>
/// The root of one player's objects: it links the golf side, the running side, the round's stats
/// and, in a networked match, the player's NetworkPlayer. It switches the player between golf and
/// running when a switch is asked for through EventManager, and tells everyone through
/// EventManager.OnEnterGameMode.
/// </summary>
public class GamePlayer : MonoBehaviour
{
    public NinjaGameMode GameMode { get; private set; } = NinjaGameMode.Waiting;

    /// <summary>
    /// Set once the player's round has ended; the round's enemies and syncing stop then.
    /// </summary>
    public bool IsGameOver { get; set; }

    public RunningBehavior RunningBehavior
    {
        get { return GetComponentInChildren<RunningBehavior>(true); }
    }

    public GolfController GolfController
    {
        get { return GetComponentInChildren<GolfController>(true); }
    }

    public GameStatsController GameStats
    {
        get { return GetComponentInChildren<GameStatsController>(true); }
    }

    public PowerupController PowerupController
    {
        get { return GetComponentInChildren<PowerupController>(true); }
    }

    public NetworkPlayer NetworkPlayer
    {
        get { return GetComponentInChildren<NetworkPlayer>(true); }
    }

    public BallBehaviour Ball
    {
        get { return GetComponentInChildren<BallBehaviour>(true); }
    }

    /// <summary>
    /// The running level's controller: the player's own, or else the one in the scene.
    /// </summary>
    public RunningController RunningController
    {
        get
        {
            RunningController own = GetComponentInChildren<RunningController>(true);
            return own != null ? own : FindObjectOfType<RunningController>();
        }
    }

    void Awake()
    {
        GamePlayerManager manager = FindObjectOfType<GamePlayerManager>();
        if (manager != null && !manager.GamePlayers.Contains(this))
        {
            manager.GamePlayers.Add(this);
        }
    }

    void OnEnable()
    {
        EventManager.OnRequestEnterGameMode += OnRequestEnterGameMode;
        EventManager.OnSwitchToRunning += OnSwitchToRunning;
        EventManager.OnSwitchToGolf += OnSwitchToGolf;
    }

    void OnDisable()
    {
        EventManager.OnRequestEnterGameMode -= OnRequestEnterGameMode;
        EventManager.OnSwitchToRunning -= OnSwitchToRunning;
        EventManager.OnSwitchToGolf -= OnSwitchToGolf;
    }

    void OnDestroy()
    {
        GamePlayerManager manager = FindObjectOfType<GamePlayerManager>();
        if (manager != null)
        {
            manager.GamePlayers.Remove(this);
        }
    }

    /// <summary>
    /// Without a NetworkPlayer the player is this device's own; in a match, its NetworkPlayer says.
    /// </summary>
    public bool IsLocalPlayer()
    {
        NetworkPlayer networkPlayer = NetworkPlayer;
        return networkPlayer == null || networkPlayer.isLocalPlayer;
    }

    /// <summary>
    /// The player's number in the match, 0 outside one.
    /// </summary>
    public int GetPlayerNumber()
    {
        NetworkPlayer networkPlayer = NetworkPlayer;
        return networkPlayer != null ? networkPlayer.PlayerNumber : 0;
    }

    /// <summary>
    /// Puts the player in the mode and sends EventManager.OnEnterGameMode.
    /// </summary>
    private void EnterGameMode(NinjaGameMode gameMode)
    {
        GameMode = gameMode;
        EventManager.SendEnterGameMode(this);
    }

    private void OnRequestEnterGameMode(GamePlayer player, NinjaGameMode gameMode)
    {
        if (player == this)
        {
            EnterGameMode(gameMode);
        }
    }

    private void OnSwitchToRunning()
    {
        if (IsLocalPlayer())
        {
            EnterGameMode(NinjaGameMode.Running);
        }
    }

    private void OnSwitchToGolf()
    {
        if (IsLocalPlayer())
        {
            EnterGameMode(NinjaGameMode.Golf);
        }
    }
}
