/*
 * Drives one hole built by GolfHole. Each test logs in, sets the course's par and wind and an
 * optional special ball on MainController, and builds the hole with the ball at a chosen spot.
 * Unless the player's own clubs are asked for, it swaps in fixed debug clubs. Shots go in either
 * as simulated pointer drags (Pull, Drag) or straight through StartShot. EngineHost then steps
 * frames until the game mode changes, the ball stops or the hole ends. Helpers that compare two
 * shots call EngineHost.Reset before each hole, so every shot starts in a fresh scene.
 */
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>
    /// Passed to SetCourseInfo. With strokes preset to 2, the putt test's third stroke is one under
    /// this par, and that test expects "Birdie".
    /// </summary>
    private const int Par = 4;
    /// <summary>
    /// The fairway's top face is at y 0 (centre -0.5, height 1), and the drive test expects the
    /// ball to come to rest at this same height of 0.5.
    /// </summary>
    private static readonly Vector3 Tee = new Vector3(0f, 0.5f, 0f);
    private static readonly Vector3 Cup = GolfHole.Cup;

    /// <summary>
    /// A logged-in player's hole (GolfHole) with the ball at ballAt, the wind and the special ball
    /// given; the debug clubs are used unless the player's own are asked for.
    /// </summary>
    private static GolfHole BuildHole(Vector3 ballAt, bool ownClubs = false, float wind = 0f, Ball special = null)
    {
        MainController main = LogIn().MainController;
        // The wind is cast to int, so a fractional wind would be truncated; for example, 10f
        // becomes 10.
        main.SetCourseInfo(1, 1, "Test Hole", Par, (int)wind, 90);
        if (special != null)
        {
            // The special ball is wrapped with an empty ItemInstance, since only its ability data
            // is needed here.
            main.SetBall(new InventoryItem<Ball>(special, new ItemInstance()));
        }
        var hole = new GolfHole(ballAt);
        if (!ownClubs)
        {
            // Power falls from 0.6 on the driver to 0.2 on the putter while accuracy rises from
            // 0.5 to 0.7, so shots don't depend on the logged-in player's inventory.
            hole.Golf.SetDebugGolfClubs(Club(ClubType.Driver, 0.6f, 0.5f), Club(ClubType.Wood, 0.5f, 0.55f), Club(ClubType.Iron, 0.4f, 0.6f),
                Club(ClubType.NinjaIron, 0.45f, 0.55f), Club(ClubType.Wedge, 0.3f, 0.65f), Club(ClubType.Putter, 0.2f, 0.7f));
        }
        return hole;
    }

    /// <summary>The text of the last shot or hole result shown.</summary>
    private static string LastResult()
    {
        // Takes the last controller found; Linq's Last throws if there is none, so this is only
        // called after a result has been shown.
        return Object.FindObjectsOfType<ShotResultsController>().Last().textMesh.text;
    }

    private static GolfClub Club(ClubType type, float power, float accuracy)
    {
        // The name is built from the type, for example "Driver Test"; the remaining arguments are
        // the same for every club.
        return new GolfClub(type + " Test", type, power, accuracy, 0.3f, 0.2f, 0.5f, 0, 0f);
    }

    /// <summary>Pulls the pointer down by pull pixels, letting go sideways pixels to the right.</summary>
    private static void Pull(float pull, float sideways = 0f)
    {
        // The end point's y is 800 minus pull, below the start in Unity's upward screen y. For
        // example, Pull(100, 10) drags from (960, 800) to (970, 700).
        Drag(new Vector3(960f, 800f, 0f), new Vector3(960f + sideways, 800f - pull, 0f));
    }

    private static void RunUntilRunning(GolfHole hole)
    {
        // Asserting RunUntil's result makes a shot that never hands over to running fail the test.
        Assert.True(EngineHost.RunUntil(() => hole.Player.GameMode == NinjaGameMode.Running, 60 * 60));
    }

    [Fact]
    public void DriveFliesLandsRollsStopsCountsAStrokeAndHandsOverToRunning()
    {
        GolfHole hole = BuildHole(Tee, ownClubs: true);
        EngineHost.RunFrames(2);
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);

        // A pull past full power, let go a tenth of it to the side.
        Pull(hole.Golf.fullPull * 1.5f, hole.Golf.fullPull * 0.1f);
        // The predicate runs on every step, so it also records the ball's peak height along the
        // way.
        float highest = 0f;
        Assert.True(EngineHost.RunUntil(() =>
        {
            highest = Mathf.Max(highest, hole.Ball.transform.position.y);
            return hole.Player.GameMode == NinjaGameMode.Running;
        }, 60 * 60));

        Vector3 rest = hole.Ball.transform.position;
        // A peak above 30 shows the ball flew rather than rolled.
        Assert.True(highest > 30f);
        // Between 300 and 600 the ball rests on the fairway, which ends at z 600, short of the
        // green.
        Assert.InRange(rest.z, 300f, 600f);
        Assert.Equal(0.5f, rest.y, 2);
        // The tenth-of-a-pull release to the side must leave the ball off the centre line.
        Assert.True(Mathf.Abs(rest.x) > 1f);
        Assert.False(hole.Ball.InFlight());
        Assert.Same(hole.Fairway, hole.Ball.currentTerrain);
        Assert.Equal(1, hole.Player.GameStats.Strokes);
        Assert.Equal("Strokes: 1", hole.Game.playerStrokesText.GetComponent<Text>().text);
        Assert.Equal("Good", LastResult());
        Assert.False(hole.Golf.golfHUD.activeSelf);

        // The assertions follow without running frames, so the switch back to golf takes effect
        // within this call.
        EventManager.SendSwitchToGolf();
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);
        Assert.True(hole.Golf.golfHUD.activeSelf);
    }

    [Fact]
    public void SwipeTurnsTheAimAndTheShotFliesAlongIt()
    {
        GolfHole hole = BuildHole(Tee);
        EngineHost.RunFrames(2);

        Drag(new Vector3(800f, 500f, 0f), new Vector3(900f, 500f, 0f));
        Pull(hole.Golf.fullPull);
        RunUntilRunning(hole);

        Vector3 rest = hole.Ball.transform.position;
        Assert.Equal(hole.Golf.aimSpeed * 100f, Mathf.Atan2(rest.x, rest.z) * Mathf.Rad2Deg, 1);
        Assert.Equal(1, hole.Player.GameStats.Strokes);
    }

    [Fact]
    public void LongerPullCarriesFartherAndATooShortPullTakesNoStroke()
    {
        float half = DriveByPull(0.5f);
        float full = DriveByPull(1f);
        // A full pull must rest at least 20 units farther than a half pull.
        Assert.True(full > half + 20f);

        // DriveByPull leaves its hole in the scene, so the engine is reset before the third hole
        // is built.
        EngineHost.Reset();
        GolfHole hole = BuildHole(Tee);
        EngineHost.RunFrames(2);
        // One pixel under the minimum must be ignored: after 10 frames there is still no stroke
        // and the ball hasn't moved.
        Pull(hole.Golf.minPull - 1f);
        EngineHost.RunFrames(10);
        Assert.Equal(0, hole.Player.GameStats.Strokes);
        Assert.Equal(Tee, hole.Ball.transform.position);
    }

    /// <summary>Pulls this share of a full pull on a new hole's tee; gives how far the ball rests.</summary>
    private float DriveByPull(float share)
    {
        // Resetting here keeps two holes from coexisting when this helper is called twice.
        EngineHost.Reset();
        GolfHole hole = BuildHole(Tee);
        EngineHost.RunFrames(2);
        Pull(hole.Golf.fullPull * share);
        RunUntilRunning(hole);
        return hole.Ball.transform.position.z;
    }

    [Fact]
    public void PuttThatDropsEndsTheHoleWithTheResultOfItsStrokesAgainstPar()
    {
        // The ball sits 12 units short of the cup, at the same 0.5 height as on the tee.
        GolfHole hole = BuildHole(Cup + new Vector3(0f, 0.5f, -12f));
        var birdie = new AudioClip { length = 1f };
        var inHole = new AudioClip { length = 1f };
        SceneBuilder.Set(hole.Sound, "birdieSound", birdie);
        SceneBuilder.Set(hole.Sound, "ballInHoleSound", inHole);
        EngineHost.RunFrames(2);
        hole.Player.GameStats.Strokes = 2;

        hole.Golf.SelectClub(ClubType.Putter);
        // StartShot bypasses the pointer: full power and no sideways aim, straight at the cup.
        hole.Golf.StartShot(1f, 0f);
        Assert.True(EngineHost.RunUntil(() => hole.Player.IsGameOver, 60 * 10));
        // One more second runs after game over before the test checks which of the one-second
        // clips were played.
        EngineHost.RunSeconds(1f);

        Assert.Equal("Birdie", LastResult());
        Assert.Equal(3, MainController.RewardInfo.strokes);
        // Ending below the cup's height shows the ball dropped in.
        Assert.True(hole.Ball.transform.position.y < Cup.y);
        // All AudioSources on the sound object are gathered, since the clips may play on different
        // sources.
        List<AudioClip> played = hole.Sound.GetComponents<AudioSource>().SelectMany(source => source.Played).ToList();
        Assert.Contains(inHole, played);
        Assert.Contains(birdie, played);
        // A putt that ends the hole stays in golf, unlike a drive that hands over to running.
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);
    }

    [Fact]
    public void PuttThatStopsShortStaysInGolfForTheNextShot()
    {
        GolfHole hole = BuildHole(Cup + new Vector3(0f, 0.5f, -12f));
        EngineHost.RunFrames(2);

        hole.Golf.SelectClub(ClubType.Putter);
        hole.Golf.StartShot(0.5f, 0f);
        Assert.True(EngineHost.RunUntil(() => !hole.Ball.InPut(), 60 * 10));
        EngineHost.RunFrames(2);

        Assert.False(hole.Player.IsGameOver);
        Assert.Equal(NinjaGameMode.Golf, hole.Player.GameMode);
        // The half-power putt must move the ball at least 1 unit and stop it at least 2 units
        // short of the cup.
        Assert.InRange(hole.Ball.transform.position.z, Cup.z - 11f, Cup.z - 2f);
        hole.Golf.StartShot(1f, 0f);
        // The second stroke counts as soon as StartShot is called, without running frames.
        Assert.Equal(2, hole.Player.GameStats.Strokes);
    }

    [Fact]
    public void ExplodingBallHurtsEnemiesInItsRangeOnItsFirstBounce()
    {
        GolfHole hole = BuildHole(Tee, special: new Ball(BallAbilities.Explode, 100f, 30f));
        hole.Running.ninjaRef.AddComponent<RunningBehavior>();
        SceneBuilder.Create<FloatingTextController>("FloatingText");
        // Two enemies are placed at 20 and 40 units to the side of the predicted first bounce;
        // only the nearer one may die.
        EnemyNinjaBehavior near = SceneBuilder.Create<EnemyNinjaBehavior>("Near", typeof(Animator));
        EnemyNinjaBehavior far = SceneBuilder.Create<EnemyNinjaBehavior>("Far", typeof(Animator));
        EngineHost.RunFrames(2);
        Vector3 landing = hole.Ball.PredictFirstBounce(0.6f, Vector3.forward);
        // Both enemies stand half a unit below the landing point.
        near.transform.position = landing + new Vector3(20f, -0.5f, 0f);
        far.transform.position = landing + new Vector3(40f, -0.5f, 0f);

        hole.Golf.StartShot(1f, 0f);
        RunUntilRunning(hole);

        Assert.True(near.IsDead());
        Assert.False(far.IsDead());
        // The far enemy keeps a health of exactly 1, so the blast did no damage at all outside the
        // range.
        Assert.Equal(1f, far.currentHealth);
    }

    [Fact]
    public void AerialViewResetsToATargetAboveItWhileTheCameraLooksLevel()
    {
        GolfHole hole = BuildHole(Tee);
        AerialCameraPositionController aerial = SceneBuilder.Create<AerialCameraPositionController>("AerialCamera");
        aerial.target = new GameObject("Target");
        aerial.target.transform.position = new Vector3(0f, 20f, 100f);
        hole.Golf.aerialCamera = aerial;
        EngineHost.RunFrames(2);
        hole.Golf.SetAerialView(true);

        // The reset runs on a thread of its own, so a reset that never returns fails the test.
        var reset = new System.Threading.Thread(aerial.ResetToTarget) { IsBackground = true };
        // As a background thread, a reset that hangs won't keep the test process alive.
        reset.Start();
        // Join waits at most 2000 ms and returns false on timeout.
        Assert.True(reset.Join(2000));
        // Once the reset returns, frames run until the camera is within 5 units of the target at
        // (0, 20, 100).
        Assert.True(EngineHost.RunUntil(() => Vector3.Distance(aerial.transform.position, aerial.target.transform.position) < 5f, 60 * 5));
    }

    [Fact]
    public void ShotLandsOnTheGroundUnderALayer9BoardAndAimingLeavesTheBallBouncyUntilItRolls()
    {
        GolfHole hole = BuildHole(Tee);
        EngineHost.RunFrames(2);
        hole.Ball.ActivateBouncyBall();
        // A short aim's predicted landing is soft.
        hole.Ball.PredictFirstBounce(0.1f, Vector3.forward);
        // Making a prediction must not clear the bouncy state set just before it.
        Assert.True(hole.Ball.BouncyBall);
        Vector3 landing = hole.Ball.PredictFirstBounce(0.6f, Vector3.forward);
        // A thin layer-9 board lies over the landing spot.
        var board = new GameObject("Board", typeof(BoxCollider)) { layer = 9 };
        // The board is 0.01 thick and centred at 0.005, so it spans y 0 to 0.01 over a 40 × 40
        // square around the landing spot.
        board.transform.position = new Vector3(landing.x, 0.005f, landing.z);
        board.GetComponent<BoxCollider>().size = new Vector3(40f, 0.01f, 40f);

        hole.Golf.StartShot(1f, 0f);
        Assert.True(EngineHost.RunUntil(() => !hole.Ball.InFlight(), 60 * 60));

        // The expected rest height is the fairway's 0.5, checked to one decimal place.
        Assert.Equal(0.5f, hole.Ball.transform.position.y, 1);
        // Bouncy is cleared by the time the flight is over.
        Assert.False(hole.Ball.BouncyBall);
    }

    [Fact]
    public void PuttsOnAMovingPlatformRollWithIt()
    {
        // A platform sliding sideways under the tee; the second putt starts from a ball riding it.
        GolfHole hole = BuildHole(Tee + Vector3.up);
        var platform = new GameObject("Platform", typeof(BoxCollider));
        platform.transform.position = new Vector3(0f, 0.5f, 40f);
        platform.GetComponent<BoxCollider>().size = new Vector3(60f, 1f, 100f);
        MovingTerrainController moving = platform.AddComponent<MovingTerrainController>();
        moving.direction = Vector3.right;
        moving.speed = 5f;
        moving.travelTime = 100f;
        EngineHost.RunFrames(2);
        hole.Golf.SelectClub(ClubType.Putter);

        for (int putt = 0; putt < 2; putt++)
        {
            // The offset is measured again before each putt, so the second putt is checked from
            // wherever the first left the ball on the platform.
            float offset = hole.Ball.transform.position.x - platform.transform.position.x;
            hole.Golf.StartShot(1f, 0f);
            Assert.True(EngineHost.RunUntil(() => !hole.Ball.InPut(), 60 * 10));
            EngineHost.RunFrames(10);
            // After the putt and 10 more frames, the sideways offset must be within 0.3 of its
            // start, meaning the ball has moved with the platform.
            Assert.InRange(hole.Ball.transform.position.x - platform.transform.position.x, offset - 0.3f, offset + 0.3f);
        }
    }

    [Fact]
    public void WindCarriesTheFlightSidewaysAndAWindResistBallLess()
    {
        float still = DriveAcross(0f, null);
        float windy = DriveAcross(10f, null);
        float resisted = DriveAcross(10f, new Ball(BallAbilities.WindResist, 0.5f, 0f));

        // With no wind, the drive must rest on the centre line, checked to three decimal places.
        Assert.Equal(0f, still, 3);
        Assert.True(windy > 20f);
        // The wind-resist ball must drift between 30% and 70% as far sideways as an ordinary ball
        // in the same wind.
        Assert.InRange(resisted, windy * 0.3f, windy * 0.7f);
    }

    /// <summary>Drives from the tee with the wind blowing across; gives how far sideways the ball rests.</summary>
    private float DriveAcross(float wind, Ball special)
    {
        EngineHost.Reset();
        GolfHole hole = BuildHole(Tee, wind: wind, special: special);
        EngineHost.RunFrames(2);
        hole.Golf.StartShot(1f, 0f);
        RunUntilRunning(hole);
        // The ball's x at rest is its sideways drift, since the shot aims along +z.
        return hole.Ball.transform.position.x;
    }
}
