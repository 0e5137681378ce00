using System.Collections.Generic;
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// The golf side of one player: the club in hand, the aim, the shot, the ball's flight each frame,
/// and what follows when the ball comes to rest: the end of the hole when it drops in, the next
/// shot when it lies near the hole, or running to it when it lies further away.
/// </summary>
public class GolfController : MonoBehaviour
{
    /// <summary>
    /// The round's clock runs while this is true; MainController sets it after its intro popups.
    /// </summary>
    public bool IsTimerStarted { get; set; }

    /// <summary>
    /// Set on the tutorial hole, where the player's actions are reported to tutorialController.
    /// </summary>
    public bool isTutorial;
    public TutorialController tutorialController;
    public GameObject golfHUD;

    [Header("Hole")]
    public Transform hole;

    /// <summary>
    /// A ball on the ground closer than this to the hole drops in.
    /// </summary>
    public float holeRadius = 1.5f;

    /// <summary>
    /// A shot that comes to rest further than this from the hole is followed by running to the
    /// ball; a closer one is played on from where it lies.
    /// </summary>
    public float runningDistance = 60f;

    /// <summary>
    /// The club in the golfer's hands; a ClubSoundController on it gives the club its own swing.
    /// </summary>
    [Header("Shot")]
    public GameObject club;

    /// <summary>
    /// Spin speed per point of the club's net spin, its top spin less its back spin.
    /// </summary>
    public float spinWeight = 20f;

    /// <summary>
    /// Template of the text that shows a shot's grade and the hole's result: each is shown on an
    /// active copy beside it, which removes itself when its animation ends.
    /// </summary>
    public ShotResultsController shotResults;

    /// <summary>
    /// The end-of-hole recap (the timeline holding the RewardCanvasController), shown when the
    /// local player's ball drops.
    /// </summary>
    public GameObject rewardCanvas;

    public AerialCameraPositionController aerialCamera;

    /// <summary>
    /// Degrees the aim turns per pixel of a sideways drag.
    /// </summary>
    [Header("Touch")]
    public float aimSpeed = 0.2f;

    /// <summary>
    /// Pixels a pull down must reach to take a shot.
    /// </summary>
    public float minPull = 30f;

    /// <summary>
    /// Pixels of pull down for a full-power shot; let go as far sideways, the shot curves with a
    /// hook/slice of 1.
    /// </summary>
    public float fullPull = 300f;

    private GamePlayer player;
    private BallBehaviour ball;
    private GameController gameController;
    private MainController mainController;
    private GolfSoundController golfSound;
    private HoleSoundController holeSound;
    private GolfNinjaEffectController ninjaEffects;

    private ClubType clubType = ClubType.Driver;
    private GolfClub observedClub;
    private Dictionary<ClubType, GolfClub> debugClubs;
    private Vector3 aimDirection;
    private bool holedOut;
    private NinjaGameMode lastGameMode;
    private Vector3 shotStart;
    private bool pointerHeld;
    private bool pulling;
    private Vector3 pressPosition;
    private float lastPointerX;

    void OnEnable()
    {
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    /// <summary>
    /// The local player takes the driver and, outside a networked match (whose server sets the
    /// modes), starts the round in golf.
    /// </summary>
    void Start()
    {
        player = this.GetGamePlayer();
        ball = player.Ball;
        gameController = FindObjectOfType<GameController>();
        mainController = FindObjectOfType<MainController>();
        golfSound = FindObjectOfType<GolfSoundController>();
        holeSound = FindObjectOfType<HoleSoundController>();
        ninjaEffects = player.GetComponentInChildren<GolfNinjaEffectController>();

        // The flying ball strikes the enemies of the player's running level.
        ball.enemyListRef = player.RunningController.enemies;
        AimAtHole();

        if (player.IsLocalPlayer())
        {
            SelectClub(ClubType.Driver);
            if (!CommandLineArgs.IsMultiplayer)
            {
                EventManager.SendRequestEnterGameMode(player, NinjaGameMode.Golf);
                // The round's clock starts once the intro popup has been shown.
                if (MainController.IsDailyChallengeAttempt)
                {
                    mainController.ShowDailyChallengeInfo();
                }
                else if (!isTutorial)
                {
                    // A hole from the developer level select is no resort's hole and has no
                    // board to show, so its clock starts at once.
                    MainController.CourseInformation course = MainController.CourseInfo;
                    if (DataStore.ResortData.Resorts.Exists(r => r.ID == course.resortID && r.Holes.Exists(h => h.ID == course.holeID)))
                    {
                        mainController.OpenPopupLeaderboardIntro();
                    }
                    else
                    {
                        IsTimerStarted = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the local player's touch on its turn, steps the ball, drops it in the hole when it
    /// reaches it, and handles its coming to rest.
    /// </summary>
    void Update()
    {
        if (holedOut)
        {
            // The ball sinks into the cup and then lies there.
            if (ball.transform.position.y > hole.position.y)
            {
                ball.UpdateGolfPhysics();
            }
            return;
        }

        ReadPointer();
        ball.UpdateGolfPhysics();

        if ((ball.InFlight() || ball.InPut()) && IsBallAtHole())
        {
            ball.InHole();
            EndHole();
        }
        else if (ball.waitForEndShot)
        {
            ball.waitForEndShot = false;
            OnShotEnded();
        }
    }

    /// <summary>
    /// Hits the resting ball with the current club: its power and the swing's power launch the
    /// ball, hookSlice (signed, 0 is straight) curves it, its spin acts on landing; the putter rolls
    /// it instead. The local player's shot counts a stroke and is sent to a networked match.
    /// </summary>
    public void StartShot(float power, float hookSlice)
    {
        if (holedOut || ball.InFlight() || ball.InPut())
        {
            return;
        }

        GolfClub golfClub = CurrentClub;
        ClubStats stats = CurrentClubStats();
        BallBehaviour.ClubPhysicsProto proto = ball.currentClubProto;
        // A less accurate club curves the ball more for the same miss.
        proto.accuracyModifier = ball.sliceWeight * (1f - stats.accuracy);
        proto.topSpinModifier = spinWeight;
        proto.backSpinModifier = spinWeight;
        ball.currentClubProto = proto;
        shotStart = ball.transform.position;

        if (player.IsLocalPlayer() && CommandLineArgs.IsMultiplayer)
        {
            player.NetworkPlayer.CmdHitBall(ball.transform.position, power, hookSlice);
        }

        if (golfClub.ClubType == ClubType.Putter)
        {
            ball.PutBall(stats.power * power, hookSlice, aimDirection);
        }
        else
        {
            ball.HitBall(stats.power, hookSlice, aimDirection, power, stats.topSpin - stats.backSpin);
        }

        if (player.IsLocalPlayer())
        {
            player.GameStats.Strokes++;
            if (gameController)
            {
                gameController.IncPlayerStrokes();
            }
            if (isTutorial)
            {
                tutorialController.ShotTaken();
            }
        }
        else if (gameController)
        {
            gameController.IncOpStrokes();
        }

        golfSound.PlayClubSound(club, golfClub, hookSlice);
        PlaySwingEffect(golfClub.ClubType);
        ShowResult().SetShotResults(ShotGrade(hookSlice));
    }

    /// <summary>
    /// The local player's turn in golf with the ball at rest, by touch: a sideways drag turns the
    /// aim; a pull down, let go at least minPull below the press, takes the shot, its power from
    /// the pull's length (full at fullPull) and its hook/slice from how far sideways it is let go.
    /// </summary>
    private void ReadPointer()
    {
        if (!player.IsLocalPlayer() || player.GameMode != NinjaGameMode.Golf || ball.InFlight() || ball.InPut())
        {
            pointerHeld = false;
            return;
        }

        Vector3 pointer = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            pointerHeld = true;
            pulling = false;
            pressPosition = pointer;
        }
        else if (pointerHeld && Input.GetMouseButton(0))
        {
            Vector3 drag = pointer - pressPosition;
            pulling = pulling || -drag.y > Mathf.Abs(drag.x);
            if (!pulling && pointer.x != lastPointerX)
            {
                RotateAim((pointer.x - lastPointerX) * aimSpeed);
            }
        }
        else if (pointerHeld && Input.GetMouseButtonUp(0))
        {
            pointerHeld = false;
            float pull = pressPosition.y - pointer.y;
            if (pulling && pull >= minPull)
            {
                StartShot(Mathf.Min(pull / fullPull, 1f), (pointer.x - pressPosition.x) / fullPull);
            }
        }
        lastPointerX = pointer.x;
    }

    /// <summary>
    /// Takes the club of this type of the player's set into the golfer's hands.
    /// </summary>
    public void SelectClub(ClubType type)
    {
        clubType = type;
        golfSound.PlayClubSwap();
        if (player.IsLocalPlayer() && CommandLineArgs.IsMultiplayer)
        {
            player.NetworkPlayer.CmdSetClub(CurrentClub.ItemId);
        }
    }

    /// <summary>
    /// The club a networked opponent has in hand; its shots are played with it.
    /// </summary>
    public void SetObservedClub(GolfClub club)
    {
        observedClub = club;
    }

    /// <summary>
    /// Plays with these clubs instead of the player's own.
    /// </summary>
    public void SetDebugGolfClubs(GolfClub driver, GolfClub wood, GolfClub iron, GolfClub ninjaIron, GolfClub wedge, GolfClub putter)
    {
        debugClubs = new Dictionary<ClubType, GolfClub>
        {
            { ClubType.Driver, driver },
            { ClubType.Wood, wood },
            { ClubType.Iron, iron },
            { ClubType.NinjaIron, ninjaIron },
            { ClubType.Wedge, wedge },
            { ClubType.Putter, putter }
        };
    }

    public void SwitchToRunnningDebug()
    {
        EventManager.SendSwitchToRunning();
    }

    /// <summary>
    /// Turns the aim by degrees about the vertical, clockwise seen from above.
    /// </summary>
    public void RotateAim(float degrees)
    {
        aimDirection = Quaternion.Euler(0f, degrees, 0f) * aimDirection;
        if (isTutorial)
        {
            tutorialController.RotateShot();
        }
    }

    /// <summary>
    /// Switches between the view from above, which starts over the ball, and the view behind it.
    /// </summary>
    public void SetAerialView(bool aerial)
    {
        aerialCamera.gameObject.SetActive(aerial);
        aerialCamera.aerialViewHUD.SetActive(aerial);
        golfHUD.SetActive(!aerial);
        if (aerial)
        {
            aerialCamera.SetStartPosition(ball.transform.position);
        }

        if (isTutorial)
        {
            if (aerial)
            {
                tutorialController.SwitchToAerialView();
            }
            else
            {
                tutorialController.SwitchToGolfView();
            }
        }
    }

    /// <summary>
    /// The club in use: a networked opponent's observed club, else the debug set's, else the
    /// player's current club of the chosen type.
    /// </summary>
    private GolfClub CurrentClub
    {
        get
        {
            if (observedClub != null)
            {
                return observedClub;
            }
            if (debugClubs != null)
            {
                return debugClubs[clubType];
            }
            return DataStore.LocalPlayerData.Inventory.CurrentClubs[clubType].CatalogData;
        }
    }

    /// <summary>
    /// The current club's stats; the player's own club has them at its level.
    /// </summary>
    private ClubStats CurrentClubStats()
    {
        if (observedClub == null && debugClubs == null)
        {
            return LevelInfo.GetClubLeveledStats(DataStore.LocalPlayerData.Inventory.CurrentClubs[clubType], false);
        }
        GolfClub golfClub = CurrentClub;
        return new ClubStats(golfClub.Power, golfClub.Accuracy, golfClub.Focus, golfClub.TopSpin, golfClub.BackSpin, golfClub.SpecialProperty, golfClub.SpecialValue);
    }

    private void PlaySwingEffect(ClubType type)
    {
        switch (type)
        {
            case ClubType.Driver:
                ninjaEffects.PlayDriverSwingEffect();
                break;
            case ClubType.Wood:
                ninjaEffects.PlayWoodSwingEffect();
                break;
            case ClubType.Iron:
                ninjaEffects.PlayIronSwingEffect();
                break;
            case ClubType.NinjaIron:
                ninjaEffects.PlayNinjaIronSwingEffect();
                break;
            case ClubType.Wedge:
                ninjaEffects.PlayWedgeSwingEffect();
                break;
        }
    }

    /// <summary>
    /// The shot's grade by the same accuracy bands as its sound: under 0.07 off straight is
    /// Perfect, under 0.14 Good, else a Slice to one side and a Hook to the other.
    /// </summary>
    private static ShotResultsController.ShotResults ShotGrade(float hookSlice)
    {
        if (Mathf.Abs(hookSlice) < 0.07f)
        {
            return ShotResultsController.ShotResults.PERFECT;
        }
        if (Mathf.Abs(hookSlice) < 0.14f)
        {
            return ShotResultsController.ShotResults.GOOD;
        }
        return hookSlice > 0f ? ShotResultsController.ShotResults.SLICE : ShotResultsController.ShotResults.HOOK;
    }

    private ShotResultsController ShowResult()
    {
        ShotResultsController result = Instantiate(shotResults, shotResults.transform.parent);
        result.gameObject.SetActive(true);
        return result;
    }

    private void AimAtHole()
    {
        aimDirection = hole.position - ball.transform.position;
        aimDirection.y = 0f;
        aimDirection.Normalize();
    }

    private float FlatDistanceToHole()
    {
        Vector3 offset = hole.position - ball.transform.position;
        offset.y = 0f;
        return offset.magnitude;
    }

    /// <summary>
    /// On the ground (centre less than a unit above the hole) and inside its radius.
    /// </summary>
    private bool IsBallAtHole()
    {
        return FlatDistanceToHole() < holeRadius && ball.transform.position.y - hole.position.y < 1f;
    }

    /// <summary>
    /// The local player's ball at rest: the shot's distance adds to the round's, and far from the
    /// hole the player runs to it, near it the next shot is aimed at the hole.
    /// </summary>
    private void OnShotEnded()
    {
        if (!player.IsLocalPlayer())
        {
            return;
        }

        player.GameStats.BallDistanceTraveled += Vector3.Distance(shotStart, ball.transform.position);
        float distance = FlatDistanceToHole();
        if (gameController)
        {
            gameController.SetPlayerDistanceToHole(distance);
        }

        if (distance > runningDistance)
        {
            EventManager.SendSwitchToRunning();
        }
        else
        {
            AimAtHole();
        }
    }

    /// <summary>
    /// The ball dropped in: the local player's round ends with its strokes against the hole's
    /// par shown, called out and handed to MainController for the rewards; the round's stats go to
    /// the backend and the recap shows them.
    /// </summary>
    private void EndHole()
    {
        holedOut = true;
        golfSound.PlayBallInHole();
        if (!player.IsLocalPlayer())
        {
            return;
        }

        player.IsGameOver = true;
        golfHUD.SetActive(false);

        GameStatsController stats = player.GameStats;
        stats.BallDistanceTraveled += Vector3.Distance(shotStart, ball.transform.position);
        int overPar = stats.Strokes - MainController.CourseInfo.par;
        ShowResult().SetGameResults(HoleResult(stats.Strokes, overPar), overPar);
        golfSound.PlayScoreSound(ScoreCall(stats.Strokes, overPar));
        mainController.SetRewardInfo(stats.Strokes, stats.NinjasKilled, (float)stats.TotalTime.TotalSeconds);
        CloudScriptFunctions.EndGame(stats, OnEndGame, () => { });
        rewardCanvas.SetActive(true);
    }

    /// <summary>
    /// A daily challenge's result is shown in its own popup, once the held chests, with the prize
    /// chest the backend granted, are loaded again.
    /// </summary>
    private void OnEndGame(CloudScriptFunctions.EndGameResult result)
    {
        if (MainController.IsDailyChallengeAttempt)
        {
            PlayFabManager.ReloadChestInventory(() => mainController.ShowDailyChallengeResult(result));
        }
    }

    private static ShotResultsController.GameResults HoleResult(int strokes, int overPar)
    {
        if (strokes == 1)
        {
            return ShotResultsController.GameResults.HOLEINONE;
        }
        switch (overPar)
        {
            case -2:
                return ShotResultsController.GameResults.EAGLE;
            case -1:
                return ShotResultsController.GameResults.BIRDIE;
            case 0:
                return ShotResultsController.GameResults.PAR;
            case 1:
                return ShotResultsController.GameResults.BOGEY;
            case 2:
                return ShotResultsController.GameResults.DOUBLEBOGEY;
            case 3:
                return ShotResultsController.GameResults.TRIPLEBOGEY;
        }
        return overPar < 0 ? ShotResultsController.GameResults.ALBATROSS : ShotResultsController.GameResults.PLUS;
    }

    /// <summary>
    /// The score call: bogey and anything worse share the bogey call.
    /// </summary>
    private static GolfSoundController.Score ScoreCall(int strokes, int overPar)
    {
        if (strokes == 1)
        {
            return GolfSoundController.Score.HoleInOne;
        }
        if (overPar <= -3)
        {
            return GolfSoundController.Score.Albatross;
        }
        switch (overPar)
        {
            case -2:
                return GolfSoundController.Score.Eagle;
            case -1:
                return GolfSoundController.Score.Birdie;
            case 0:
                return GolfSoundController.Score.Par;
        }
        return GolfSoundController.Score.Bogey;
    }

    /// <summary>
    /// For the local player: running hides the golf controls and starts the runner's start call
    /// and music; coming back to golf at the ball stops the music, aims at the hole and shows the
    /// controls again.
    /// </summary>
    private void OnEnterGameMode(GamePlayer enteredPlayer)
    {
        if (enteredPlayer != player || !player.IsLocalPlayer())
        {
            return;
        }

        if (player.GameMode == NinjaGameMode.Running)
        {
            golfHUD.SetActive(false);
            golfSound.PlayRunnerStart();
            holeSound.PlayRunnerMusic();
            if (isTutorial)
            {
                tutorialController.SwitchToRunning();
            }
        }
        else if (player.GameMode == NinjaGameMode.Golf && lastGameMode == NinjaGameMode.Running)
        {
            holeSound.StopRunnerMusic();
            AimAtHole();
            golfHUD.GetComponent<GolfHUD>().ShowHUD();
        }
        lastGameMode = player.GameMode;
    }
}
