using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A golf hole as the golf scene holds it, for the player already logged in: the game and sound
/// controllers, the camera, the running level, a fairway from z -100 to 600 and the green beyond
/// it with the hole at Cup, and the player with its ball and golf side. The golf side starts at
/// the next frame, so a test may still set its fields.
/// </summary>
public class GolfHole
{
    public static readonly Vector3 Cup = new Vector3(0f, 0f, 650f);

    public GameController Game;
    public GamePlayer Player;
    public GolfController Golf;
    public BallBehaviour Ball;
    public GolfSoundController Sound;
    public RunningController Running;
    public GolfTerrain Fairway;

    /// <param name="player">A networked round's player, whose object came before the scene; otherwise the scene's own.</param>
    public GolfHole(Vector3 ballAt, GamePlayer player = null)
    {
        SceneBuilder.Create<GamePlayerManager>("GamePlayerManager");
        Game = SceneBuilder.Create<GameController>("GameController");
        foreach (string text in new[] { "playerNameText", "playerStrokesText", "playerDistanceToHole", "playerNinjasKilledText", "opNameText", "opStrokesText", "opNinjasKilledText", "currentPlayerNameDisplay" })
        {
            SceneBuilder.Get<GameObject>(Game, text).AddComponent<Text>();
        }
        Game.currentPlayerNameDisplay.AddComponent<Animator>();
        Sound = SceneBuilder.Create<GolfSoundController>("GolfSound");
        foreach (FieldInfo clips in typeof(GolfSoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
        {
            clips.SetValue(Sound, new AudioClip[0]);
        }
        SceneBuilder.Create<HoleSoundController>("HoleSound");
        new GameObject("Main Camera", typeof(Camera), typeof(GolfCameraBehaviour)).tag = "MainCamera";
        Running = SceneBuilder.Create<RunningController>("RunningController");
        Running.enemies = new List<EnemyNinjaBehavior>();

        Fairway = Ground("Fairway", GolfTerrain.TerrainType.FAIRWAY, new Vector3(0f, -0.5f, 250f), new Vector3(400f, 1f, 700f));
        Ground("Green", GolfTerrain.TerrainType.GREEN, new Vector3(0f, -0.5f, 650f), new Vector3(400f, 1f, 100f));
        var cup = new GameObject("Hole");
        cup.transform.position = Cup;

        Player = player ?? new GameObject("Player", typeof(GamePlayer), typeof(GameStatsController), typeof(GolfNinjaEffectController)).GetComponent<GamePlayer>();
        var ball = new GameObject("Ball");
        ball.SetActive(false);
        ball.transform.SetParent(Player.transform, false);
        ball.transform.position = ballAt;
        new GameObject("Ball_SmallDimples_Skelmesh").transform.SetParent(ball.transform, false);
        Ball = ball.AddComponent<BallBehaviour>();
        Ball.bounceDamp = 0.5f;
        Ball.stopThreshold = 2f;
        Ball.putStopThreshold = 1f;
        Ball.greenFriction = 10f;
        Ball.sliceWeight = 100f;
        Ball.golfParticleController = SceneBuilder.Create<GolfParticleController>("Particles");
        Ball.golfParticleController.transform.SetParent(ball.transform, false);
        var abilities = ball.AddComponent<BallAbilityController>();
        SceneBuilder.Wire(abilities);
        SceneBuilder.Set(abilities, "runningController", Running);
        SceneBuilder.Set(Ball, "_ballAbilityController", abilities);
        ball.SetActive(true);

        var golf = new GameObject("Golf");
        golf.SetActive(false);
        golf.transform.SetParent(Player.transform, false);
        Golf = golf.AddComponent<GolfController>();
        Golf.hole = cup.transform;
        Golf.shotResults = SceneBuilder.Create<ShotResultsController>("ShotResult");
        Golf.shotResults.gameObject.SetActive(false);
        SceneBuilder.Wire(Golf);
        Golf.golfHUD.AddComponent<Animator>();
        Golf.golfHUD.AddComponent<GolfHUD>();
        golf.SetActive(true);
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
}
