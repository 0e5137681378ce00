using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PlayFab.ClientModels;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job J7 with J6's ball abilities and J26's golf sounds: a golf hole played through the player's
/// GolfController on flat ground, a green and a hole that the test places.
/// </summary>
public class GolfTests : GameTest
{
    private const int Par = 4;
    private static readonly Vector3 Tee = new Vector3(0f, 0.5f, 0f);
    private static readonly Vector3 Cup = new Vector3(0f, 0f, 650f);

    /// <summary>The scene of one player's hole.</summary>
    private class Hole
    {
        public MainController Main;
        public GameController Game;
        public GamePlayer Player;
        public GolfController Golf;
        public BallBehaviour Ball;
        public GolfSoundController Sound;
        public RunningController Running;
        public GolfTerrain Fairway;

        /// <summary>The text of the last shot or hole result shown.</summary>
        public string LastResult
        {
            get { return Object.FindObjectsOfType<ShotResultsController>().Last().textMesh.text; }
        }
    }

    /// <summary>
    /// The hole's objects: fairway from z -100 to 600, the green beyond it with the hole at Cup, the
    /// player with the ball at ballAt. Without a given MainController a player is logged in and the
    /// debug clubs are used.
    /// </summary>
    private static Hole BuildHole(Vector3 ballAt, MainController main = null, float wind = 0f, Ball special = null)
    {
        var hole = new Hole();
        hole.Main = main ?? LogIn().MainController;
        hole.Main.SetCourseInfo(1, 1, "Test Hole", Par, (int)wind, 90);
        if (special != null)
        {
            hole.Main.SetBall(new InventoryItem<Ball>(special, new ItemInstance()));
        }
        SceneBuilder.Create<GamePlayerManager>("GamePlayerManager");
        hole.Game = SceneBuilder.Create<GameController>("GameController");
        foreach (string text in new[] { "playerNameText", "playerStrokesText", "playerDistanceToHole", "currentPlayerNameDisplay" })
        {
            SceneBuilder.Get<GameObject>(hole.Game, text).AddComponent<Text>();
        }
        hole.Game.currentPlayerNameDisplay.AddComponent<Animator>();
        hole.Sound = SceneBuilder.Create<GolfSoundController>("GolfSound");
        foreach (FieldInfo clips in typeof(GolfSoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
        {
            clips.SetValue(hole.Sound, new AudioClip[0]);
        }
        SceneBuilder.Create<HoleSoundController>("HoleSound");
        new GameObject("Main Camera", typeof(Camera), typeof(GolfCameraBehaviour)).tag = "MainCamera";
        hole.Running = SceneBuilder.Create<RunningController>("RunningController");
        hole.Running.enemies = new List<EnemyNinjaBehavior>();

        hole.Fairway = Ground("Fairway", GolfTerrain.TerrainType.FAIRWAY, new Vector3(0f, -0.5f, 250f), new Vector3(400f, 1f, 700f));
        Ground("Green", GolfTerrain.TerrainType.GREEN, new Vector3(0f, -0.5f, 650f), new Vector3(400f, 1f, 100f));
        var cup = new GameObject("Hole");
        cup.transform.position = Cup;

        var player = new GameObject("Player", typeof(GamePlayer), typeof(GameStatsController), typeof(GolfNinjaEffectController));
        hole.Player = player.GetComponent<GamePlayer>();

        var ball = new GameObject("Ball");
        ball.SetActive(false);
        ball.transform.SetParent(player.transform, false);
        ball.transform.position = ballAt;
        new GameObject("Ball_SmallDimples_Skelmesh").transform.SetParent(ball.transform, false);
        hole.Ball = ball.AddComponent<BallBehaviour>();
        hole.Ball.bounceDamp = 0.5f;
        hole.Ball.stopThreshold = 2f;
        hole.Ball.putStopThreshold = 1f;
        hole.Ball.greenFriction = 10f;
        hole.Ball.sliceWeight = 100f;
        hole.Ball.golfParticleController = SceneBuilder.Create<GolfParticleController>("Particles");
        hole.Ball.golfParticleController.transform.SetParent(ball.transform, false);
        var abilities = ball.AddComponent<BallAbilityController>();
        SceneBuilder.Wire(abilities);
        SceneBuilder.Set(abilities, "runningController", hole.Running);
        SceneBuilder.Set(hole.Ball, "_ballAbilityController", abilities);
        ball.SetActive(true);

        var golf = new GameObject("Golf");
        golf.SetActive(false);
        golf.transform.SetParent(player.transform, false);
        hole.Golf = golf.AddComponent<GolfController>();
        hole.Golf.hole = cup.transform;
        hole.Golf.shotResults = SceneBuilder.Create<ShotResultsController>("ShotResult");
        hole.Golf.shotResults.gameObject.SetActive(false);
        SceneBuilder.Wire(hole.Golf);
        hole.Golf.golfHUD.AddComponent<Animator>();
        hole.Golf.golfHUD.AddComponent<GolfHUD>();
        if (main == null)
        {
            hole.Golf.SetDebugGolfClubs(Club(ClubType.Driver, 0.6f, 0.5f), Club(ClubType.Wood, 0.5f, 0.55f), Club(ClubType.Iron, 0.4f, 0.6f),
                Club(ClubType.NinjaIron, 0.45f, 0.55f), Club(ClubType.Wedge, 0.3f, 0.65f), Club(ClubType.Putter, 0.2f, 0.7f));
        }
        golf.SetActive(true);
        return hole;
    }

    private static GolfTerrain Ground(string name, GolfTerrain.TerrainType type, Vector3 center, Vector3 size)
    {
        var ground = new GameObject(name, typeof(BoxCollider));
        ground.transform.position = center;
        ground.GetComponent<BoxCollider>().size = size;
        GolfTerrain terrain = ground.AddComponent<GolfTerrain>();
        terrain.terrainType = type;
        return terrain;
    }

    private static GolfClub Club(ClubType type, float power, float accuracy)
    {
        return new GolfClub(type + " Test", type, power, accuracy, 0.3f, 0.2f, 0.5f, 0, 0f);
    }

    private static void RunUntilRunning(Hole hole)
    {
        Assert.True(EngineHost.RunUntil(() => hole.Player.GameMode == NinjaGameMode.Running, 60 * 60));
    }

    [Fact]
    public void DriveFliesLandsRollsStopsCountsAStrokeAndHandsOverToRunning()
    {
        BootScene boot = LogIn();
        Hole hole = BuildHole(Tee, boot.MainController);
        EngineHost.RunFrames(2);
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);

        hole.Golf.StartShot(1f, 0.1f);
        float highest = 0f;
        Assert.True(EngineHost.RunUntil(() =>
        {
            highest = Mathf.Max(highest, hole.Ball.transform.position.y);
            return hole.Player.GameMode == NinjaGameMode.Running;
        }, 60 * 60));

        Vector3 rest = hole.Ball.transform.position;
        Assert.True(highest > 30f);
        Assert.InRange(rest.z, 300f, 600f);
        Assert.Equal(0.5f, rest.y, 2);
        Assert.True(Mathf.Abs(rest.x) > 1f);
        Assert.False(hole.Ball.InFlight());
        Assert.Same(hole.Fairway, hole.Ball.currentTerrain);
        Assert.Equal(1, hole.Player.GameStats.Strokes);
        Assert.Equal("Strokes: 1", hole.Game.playerStrokesText.GetComponent<Text>().text);
        Assert.Equal("Good", hole.LastResult);
        Assert.False(hole.Golf.golfHUD.activeSelf);

        EventManager.SendSwitchToGolf();
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);
        Assert.True(hole.Golf.golfHUD.activeSelf);
    }

    [Fact]
    public void PuttThatDropsEndsTheHoleWithTheResultOfItsStrokesAgainstPar()
    {
        Hole hole = BuildHole(Cup + new Vector3(0f, 0.5f, -12f));
        var birdie = new AudioClip { length = 1f };
        var inHole = new AudioClip { length = 1f };
        SceneBuilder.Set(hole.Sound, "birdieSound", birdie);
        SceneBuilder.Set(hole.Sound, "ballInHoleSound", inHole);
        EngineHost.RunFrames(2);
        hole.Player.GameStats.Strokes = 2;

        hole.Golf.SelectClub(ClubType.Putter);
        hole.Golf.StartShot(1f, 0f);
        Assert.True(EngineHost.RunUntil(() => hole.Player.IsGameOver, 60 * 10));
        EngineHost.RunSeconds(1f);

        Assert.Equal("Birdie", hole.LastResult);
        Assert.Equal(3, MainController.RewardInfo.strokes);
        Assert.True(hole.Ball.transform.position.y < Cup.y);
        List<AudioClip> played = hole.Sound.GetComponents<AudioSource>().SelectMany(source => source.Played).ToList();
        Assert.Contains(inHole, played);
        Assert.Contains(birdie, played);
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);
    }

    [Fact]
    public void PuttThatStopsShortStaysInGolfForTheNextShot()
    {
        Hole hole = BuildHole(Cup + new Vector3(0f, 0.5f, -12f));
        EngineHost.RunFrames(2);

        hole.Golf.SelectClub(ClubType.Putter);
        hole.Golf.StartShot(0.5f, 0f);
        Assert.True(EngineHost.RunUntil(() => !hole.Ball.InPut(), 60 * 10));
        EngineHost.RunFrames(2);

        Assert.False(hole.Player.IsGameOver);
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);
        Assert.InRange(hole.Ball.transform.position.z, Cup.z - 11f, Cup.z - 2f);
        hole.Golf.StartShot(1f, 0f);
        Assert.Equal(2, hole.Player.GameStats.Strokes);
    }

    [Fact]
    public void ExplodingBallHurtsEnemiesInItsRangeOnItsFirstBounce()
    {
        Hole hole = BuildHole(Tee, special: new Ball(BallAbilities.Explode, 100f, 30f));
        hole.Running.ninjaRef.AddComponent<RunningBehavior>();
        SceneBuilder.Create<FloatingTextController>("FloatingText");
        EnemyNinjaBehavior near = SceneBuilder.Create<EnemyNinjaBehavior>("Near", typeof(Animator));
        EnemyNinjaBehavior far = SceneBuilder.Create<EnemyNinjaBehavior>("Far", typeof(Animator));
        EngineHost.RunFrames(2);
        Vector3 landing = hole.Ball.PredictFirstBounce(0.6f, Vector3.forward);
        near.transform.position = landing + new Vector3(20f, -0.5f, 0f);
        far.transform.position = landing + new Vector3(40f, -0.5f, 0f);

        hole.Golf.StartShot(1f, 0f);
        RunUntilRunning(hole);

        Assert.True(near.IsDead());
        Assert.False(far.IsDead());
        Assert.Equal(1f, far.currentHealth);
    }

    [Fact]
    public void WindCarriesTheFlightSidewaysAndAWindResistBallLess()
    {
        float still = DriveAcross(0f, null);
        float windy = DriveAcross(10f, null);
        float resisted = DriveAcross(10f, new Ball(BallAbilities.WindResist, 0.5f, 0f));

        Assert.Equal(0f, still, 3);
        Assert.True(windy > 20f);
        Assert.InRange(resisted, windy * 0.3f, windy * 0.7f);
    }

    /// <summary>Drives from the tee with the wind blowing across; gives how far sideways the ball rests.</summary>
    private float DriveAcross(float wind, Ball special)
    {
        EngineHost.Reset();
        Hole hole = BuildHole(Tee, wind: wind, special: special);
        EngineHost.RunFrames(2);
        hole.Golf.StartShot(1f, 0f);
        RunUntilRunning(hole);
        return hole.Ball.transform.position.x;
    }
}
