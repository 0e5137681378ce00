/*
 * Tests the running half of a round. BuildRound assembles the logged-in player with its golf side
 * inactive, a runner with a ranged weapon, the running level, camera, HUD and virtual stick. Each
 * test then adds enemies, pickups or a ball, switches to running through EventManager, and
 * advances EngineHost by frames or seconds. The runner's health is private, so RunnerHealth reads
 * it by reflection. AddEnemy, AddPickup, Child and Prefab build the extra objects, and Prefab
 * gives each caller a fresh object from an unused resource path.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs J8 and J9: running after the ball, fighting enemies, pickups, power-ups and the ranged
/// weapon, in a round built as its scene holds it.
/// </summary>
public class RunningTests : GameTest
{
    /// <summary>
    /// These fields are set by BuildRound; xUnit makes a new instance for each test, so they never
    /// carry over.
    /// </summary>
    private GamePlayer player;
    private RunningBehavior runner;
    private RunningController level;
    private RunningHUDController hud;

    private int RunnerHealth
    {
        // Health is a private field of RunningBehavior; if the field is renamed, GetField returns
        // null and this getter throws.
        get { return (int)typeof(RunningBehavior).GetField("health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(runner); }
    }

    /// <summary>
    /// The logged-in player's round: the player with its golf side put away while running, the
    /// runner with its ranged weapon, the running level, the camera and the HUD.
    /// </summary>
    private void BuildRound()
    {
        LogIn();
        EngineHost.Reset();
        // Three prefabs are registered under resource paths before the round starts, so loads of
        // those paths during running find them.
        Resources.Add("Effects/Pickups/PRT_Coin_Pickup", Prefab("CoinFx", typeof(ParticleSystem)));
        Resources.Add("Effects/Pickups/PRT_Powerup_Pickup", Prefab("PowerupFx", typeof(ParticleSystem)));
        Resources.Add("WeaponModels/RW-Shuriken", Prefab("Shuriken", typeof(ShurikenController)));

        new GameObject("GamePlayerManager", typeof(GamePlayerManager));
        player = new GameObject("Player", typeof(GamePlayer), typeof(GameStatsController), typeof(PowerupController)).GetComponent<GamePlayer>();
        GameObject golf = Child(player.gameObject, "Golf");
        // The golf side is inactive, as it is while running.
        golf.SetActive(false);
        golf.AddComponent<GolfController>();
        GameObject runnerObject = Child(player.gameObject, "Runner");
        runnerObject.AddComponent<Animator>();
        runner = runnerObject.AddComponent<RunningBehavior>();

        level = new GameObject("Level").AddComponent<RunningController>();
        level.ninjaRef = runnerObject;
        // The ranged weapon's private runningController field is pointed at this level.
        SceneBuilder.Set(runnerObject.AddComponent<RangedAttackController>(), "runningController", level);

        GameObject view = new GameObject("Camera", typeof(Camera), typeof(GolfCameraBehaviour));
        // The MainCamera tag is what Camera.main looks up.
        view.tag = "MainCamera";
        hud = SceneBuilder.Create<RunningHUDController>("RunningHUD");
        SceneBuilder.Create<FloatingTextController>("FloatingText");
        new GameObject("Popcorn");
        CreateStick();
    }

    [Fact]
    public void RunnerRunsWithTheStickCollectsACoinAndGolfResumesAtTheBall()
    {
        BuildRound();
        // Worked layout: the coin at z = 60 lies on the straight path to the ball at z = 150, and
        // the wall at x = 30 stands beside that path, so running forward picks up the coin and
        // stops near the ball.
        PickupController coin = AddPickup(PickupController.PickupType.COIN, new Vector3(0f, 0f, 60f));
        GameObject ball = Child(player.gameObject, "Ball");
        ball.SetActive(false);
        ball.AddComponent<BallBehaviour>();
        ball.transform.position = new Vector3(0f, 0f, 150f);
        new GameObject("Wall").AddComponent<Obstacle>().transform.position = new Vector3(30f, 0f, 60f);
        EngineHost.Frame();

        EventManager.SendSwitchToRunning();
        PushStickForward();

        Assert.True(EngineHost.RunUntil(() => coin.pickedUp, 300));
        Assert.Equal(1, player.GameStats.CoinsCollected);
        Assert.Equal(NinjaGameMode.Running, player.GameMode);
        // Golf resumes with the runner no more than 20 units short of the ball (z 130 to 150), and
        // the picked-up coin has been destroyed.
        Assert.True(EngineHost.RunUntil(() => player.GameMode == NinjaGameMode.Golf, 300));
        Assert.InRange(runner.transform.position.z, 130f, 150f);
        Assert.True(coin == null);

        // Ten more frames with the stick still held leave the runner where it stopped, so the
        // stick no longer moves it in golf.
        Vector3 stopped = runner.transform.position;
        EngineHost.RunFrames(10);
        Assert.Equal(stopped, runner.transform.position);
    }

    /// <summary>Presses the pointer at from, moves it to to, holds it there half a second and lets go.</summary>
    private static void Hold(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        EngineHost.Frame();
        Input.mousePosition = to;
        // Holding for half a second lets the drag act over several frames before release.
        EngineHost.RunSeconds(0.5f);
        Input.SetMouseButton(0, false);
        EngineHost.Frame();
    }

    [Fact]
    public void DragOnTheRightHalfTurnsTheViewAndTheStickRunsAlongIt()
    {
        BuildRound();
        EventManager.SendSwitchToRunning();
        // Worked value: the drag on the right half (x = 1400) is 90 / lookSpeed pixels, turning
        // the view 90 degrees while the runner stays at the origin. The drag up from (500, 500) on
        // the left half then runs along the turned view, so x grows past 5 and z stays near 0.
        Hold(new Vector3(1400f, 500f, 0f), new Vector3(1400f + 90f / runner.lookSpeed, 500f, 0f));
        Assert.Equal(Vector3.zero, runner.transform.position);

        Hold(new Vector3(500f, 500f, 0f), new Vector3(500f, 600f, 0f));
        Assert.True(runner.transform.position.x > 5f);
        Assert.Equal(0f, runner.transform.position.z, 1);
    }

    [Fact]
    public void RunnersAttackKillsAnEnemyInRangeAndTheKillCounts()
    {
        BuildRound();
        // The enemy at z = 9 is within the attack's reach. The kill counts once, and not again
        // when the body is put away a second later; the runner is unhurt and nothing stays
        // aggroed.
        EnemyNinjaBehavior enemy = AddEnemy(EnemyNinjaBehavior.EnemyType.Default, new Vector3(0f, 0f, 9f));
        EventManager.SendSwitchToRunning();

        hud.Attack();
        EngineHost.RunFrames(5);

        Assert.True(enemy.IsDead());
        Assert.Equal(1, player.GameStats.NinjasKilled);
        Assert.Equal(runner.maxHealth, RunnerHealth);
        Assert.Equal(0, runner.aggroCount);
        EngineHost.RunSeconds(1f);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(1, player.GameStats.NinjasKilled);
    }

    [Fact]
    public void RunnerReachesTheNextEnemyPastAFallenOne()
    {
        BuildRound();
        // Once the first enemy falls, the one at z = 150 is counted in aggroCount, and the stick
        // carries the runner within 10 units of it in at most 300 frames.
        EnemyNinjaBehavior fallen = AddEnemy(EnemyNinjaBehavior.EnemyType.Default, new Vector3(0f, 0f, 9f));
        EnemyNinjaBehavior next = AddEnemy(EnemyNinjaBehavior.EnemyType.Default, new Vector3(0f, 0f, 150f));
        EventManager.SendSwitchToRunning();
        hud.Attack();
        EngineHost.RunFrames(5);
        Assert.True(fallen.IsDead());
        Assert.Equal(1, runner.aggroCount);

        PushStickForward();

        Assert.True(EngineHost.RunUntil(() => Vector3.Distance(runner.transform.position, next.transform.position) < 10f, 300));
    }

    [Fact]
    public void EnemyAttacksHurtTheRunnerWhoDiesAtNoHealthAndGetsUpLater()
    {
        BuildRound();
        // The enemy at z = 9 hits within 60 frames and keeps hitting until the runner dies, within
        // 1800 frames. An attack from a dead runner does not start, and reviveTime plus 0.1 s
        // brings the runner back.
        EnemyNinjaBehavior enemy = AddEnemy(EnemyNinjaBehavior.EnemyType.Default, new Vector3(0f, 0f, 9f));
        EventManager.SendSwitchToRunning();

        Assert.True(EngineHost.RunUntil(() => RunnerHealth < runner.maxHealth, 60));
        Assert.False(runner.IsDead());
        Assert.Equal(1, runner.aggroCount);
        Assert.True(EngineHost.RunUntil(runner.IsDead, 60 * 30));
        Assert.Equal(0, RunnerHealth);
        Assert.False(enemy.IsDead());

        hud.Attack();
        Assert.False(runner.IsAttacking());
        EngineHost.RunSeconds(runner.reviveTime + 0.1f);
        Assert.False(runner.IsDead());
    }

    [Fact]
    public void PowerupPickupIsUsedFromTheButtonAndEndsAfterItsTime()
    {
        BuildRound();
        // The invulnerability pickup at z = 5 is picked up within two frames, leaving its 1 s
        // effect under it. A hit before using it costs 1 health, a hit while it is active costs
        // nothing, and after powerTime plus 0.1 s a hit costs 1 again, leaving maxHealth − 2.
        PickupController pickup = AddPickup(PickupController.PickupType.INVULNERABLE, new Vector3(0f, 0f, 5f));
        Resources.Load<GameObject>("Effects/Pickups/PRT_Powerup_Pickup").GetComponent<ParticleSystem>().main.duration = 1f;
        PowerupButtonController button = SceneBuilder.Create<PowerupButtonController>("PowerupButton");
        EventManager.SendSwitchToRunning();
        EngineHost.RunFrames(2);

        Assert.True(pickup.pickedUp);
        Assert.NotNull(pickup.transform.Find("PowerupFx(Clone)"));
        runner.TakeDamage(1, Vector3.zero);
        Assert.Equal(runner.maxHealth - 1, RunnerHealth);

        button.UsePowerup();
        runner.TakeDamage(1, Vector3.zero);
        Assert.Equal(runner.maxHealth - 1, RunnerHealth);

        EngineHost.RunSeconds(player.PowerupController.powerTime + 0.1f);
        runner.TakeDamage(1, Vector3.zero);
        Assert.Equal(runner.maxHealth - 2, RunnerHealth);
    }

    [Fact]
    public void PickupsSpinStaggeredAndDoubleCoinsCountsEachCoinTwice()
    {
        BuildRound();
        // With rotationInc at 30, the coin's y angle reads 30 after two frames.
        level.rotationInc = 30f;
        AddPickup(PickupController.PickupType.DOUBLECOINS, new Vector3(0f, 0f, 5f));
        PickupController coin = AddPickup(PickupController.PickupType.COIN, new Vector3(0f, 0f, 40f));
        EventManager.SendSwitchToRunning();
        EngineHost.RunFrames(2);
        Assert.Equal(30f, coin.transform.eulerAngles.y, 3);

        // The double-coins power-up is used, then the runner is placed at z = 35 next to the coin
        // at 40, so that coin is collected and counted as 2.
        SceneBuilder.Create<PowerupButtonController>("PowerupButton").UsePowerup();
        runner.transform.position = new Vector3(0f, 0f, 35f);
        EngineHost.RunFrames(2);

        Assert.True(coin.pickedUp);
        Assert.Equal(2, player.GameStats.CoinsCollected);
    }

    [Fact]
    public void EnemiesSpawnAsTheRunnerComesNear()
    {
        BuildRound();
        // Worked distances from the runner at the origin: the spear at 150 spawns and the one at
        // −400 does not, while the bomb gopher at 550 spawns anyway. Moving the runner to z = −250
        // puts the far spear 150 away, so it spawns too.
        EnemyNinjaBehavior near = AddEnemy(EnemyNinjaBehavior.EnemyType.Spear, new Vector3(0f, 0f, 150f));
        EnemyNinjaBehavior far = AddEnemy(EnemyNinjaBehavior.EnemyType.Spear, new Vector3(0f, 0f, -400f));
        EnemyNinjaBehavior bomber = AddEnemy(EnemyNinjaBehavior.EnemyType.BombGopher, new Vector3(0f, 0f, 550f));
        EventManager.SendSwitchToRunning();
        EngineHost.RunFrames(2);

        Assert.True(near.IsSpawned());
        Assert.False(far.IsSpawned());
        Assert.True(bomber.IsSpawned());

        runner.transform.position = new Vector3(0f, 0f, -250f);
        EngineHost.RunFrames(2);
        Assert.True(far.IsSpawned());
    }

    [Fact]
    public void GopherPopsOutNearTheRunnerAndGoesDownAfterItsDelay()
    {
        BuildRound();
        // The gopher at z = 20 is inside its attackRange of 60, so it enters and aggroes the
        // runner. Within 1.5 s it goes down after its 1 s disappearDelay and comes up again,
        // giving the sounds enter, exit, enter.
        GopherEnemyController gopher = SceneBuilder.Create<GopherEnemyController>("Gopher", typeof(GopherSoundController));
        gopher.transform.position = new Vector3(0f, 0f, 20f);
        GopherSoundController sound = gopher.GetComponent<GopherSoundController>();
        AudioClip enter = new AudioClip(), exit = new AudioClip();
        SceneBuilder.Set(sound, "enterSound", enter);
        SceneBuilder.Set(sound, "exitSound", exit);
        SceneBuilder.Set(gopher, "soundController", sound);
        SceneBuilder.Set(gopher, "health", 1f);
        SceneBuilder.Set(gopher, "attackRange", 60f);
        SceneBuilder.Set(gopher, "disappearRange", 30f);
        SceneBuilder.Set(gopher, "disappearDelay", 1f);
        SceneBuilder.Set(gopher, "attackRate", 100f);
        EventManager.SendSwitchToRunning();
        EngineHost.RunFrames(2);

        Assert.True(SceneBuilder.Get<Animator>(gopher, "gopherAnim").GetBool(Animator.StringToHash("Enter")));
        Assert.Equal(1, runner.aggroCount);
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(new[] { enter, exit, enter }, sound.audioSource.Played);
    }

    [Fact]
    public void GophersRockHitsTheRunner()
    {
        BuildRound();
        Resources.Add("Effects/Enemies/PRT_Gopher_Bomb_Explosion", Prefab("Boom", typeof(ParticleSystem)));
        // The gopher's rock hits once within 180 frames, costing 1 health, and is inactive
        // afterwards.
        EnemyNinjaBehavior gopher = AddEnemy(EnemyNinjaBehavior.EnemyType.Gopher, new Vector3(0f, 0f, 150f));
        gopher.projectileObject = Child(gopher.gameObject, "Rock");
        gopher.projectileObject.AddComponent<SoundController>();
        gopher.projectileObject.AddComponent<EnemyProjectile>().type = EnemyProjectile.ProjectileType.ROCK;
        EventManager.SendSwitchToRunning();

        Assert.True(EngineHost.RunUntil(() => RunnerHealth < runner.maxHealth, 180));
        Assert.Equal(runner.maxHealth - 1, RunnerHealth);
        Assert.False(gopher.projectileObject.activeSelf);
    }

    [Fact]
    public void BossWaveHitsTheRunnerOnce()
    {
        BuildRound();
        EnemyNinjaBehavior boss = AddEnemy(EnemyNinjaBehavior.EnemyType.BigBoss, new Vector3(0f, 0f, 150f));
        boss.attackRange = 400f;
        boss.bigBossResetTime = 100f;
        boss.enemyWaveAttack = Prefab("Wave", typeof(StandardWaveController));
        StandardWaveController wave = boss.enemyWaveAttack.GetComponent<StandardWaveController>();
        SceneBuilder.Set(wave, "travelSpeed", 200f);
        SceneBuilder.Set(wave, "lifeTime", 5f);
        SceneBuilder.Set(wave, "damageDistance", 10f);
        EventManager.SendSwitchToRunning();
        EngineHost.RunFrames(2);
        Assert.True(boss.IsSpawned());
        // The runner at z = −150 is 300 from the boss at 150, inside its attackRange of 400. The
        // wave travels at 200 per second, hits once for 1, and is gone two frames after the hit.
        runner.transform.position = new Vector3(0f, 0f, -150f);

        Assert.True(EngineHost.RunUntil(() => RunnerHealth < runner.maxHealth, 150));
        Assert.Equal(runner.maxHealth - 1, RunnerHealth);
        EngineHost.RunFrames(2);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<StandardWaveController>());
    }

    [Fact]
    public void ThrowsSpendChargesNoneLeftDoesNothingAndChargesReturnAfterCooldown()
    {
        BuildRound();
        // The spear enemy's 1000 health keeps it alive through the throws. Each throw spends one
        // of three charges and the fourth throw does nothing, so exactly three shurikens exist.
        // Charges stay at 0 until TotalCooldown and are all back within half a second after it.
        AddEnemy(EnemyNinjaBehavior.EnemyType.Spear, new Vector3(0f, 0f, 20f)).currentHealth = 1000f;
        RangedAttackController ranged = runner.GetComponent<RangedAttackController>();
        EventManager.SendSwitchToRunning();
        EngineHost.RunFrames(2);
        Assert.Equal(3, ranged.Charges);

        hud.Throw();
        Assert.Equal(2, ranged.Charges);
        hud.Throw();
        hud.Throw();
        hud.Throw();
        Assert.Equal(0, ranged.Charges);
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ShurikenController>().Length);

        EngineHost.RunSeconds(ranged.TotalCooldown - 0.5f);
        Assert.Equal(0, ranged.Charges);
        EngineHost.RunSeconds(1f);
        Assert.Equal(3, ranged.Charges);
    }

    private EnemyNinjaBehavior AddEnemy(EnemyNinjaBehavior.EnemyType type, Vector3 position)
    {
        // The Animator is created with the object, before EnemyNinjaBehavior is added, and the
        // type is set after AddComponent.
        GameObject enemy = new GameObject(type.ToString(), typeof(Animator));
        enemy.transform.position = position;
        EnemyNinjaBehavior behaviour = enemy.AddComponent<EnemyNinjaBehavior>();
        behaviour.type = type;
        return behaviour;
    }

    private PickupController AddPickup(PickupController.PickupType type, Vector3 position)
    {
        // The renderer, sound and behaviour components come with the object so they exist before
        // PickupController is added; each pickup gets its own UI coin prefab.
        GameObject pickup = new GameObject(type.ToString(), typeof(MeshRenderer), typeof(PickupSoundController), typeof(PickupBehaviour));
        pickup.transform.position = position;
        PickupController controller = pickup.AddComponent<PickupController>();
        controller.type = type;
        controller.uiCoinPrefab = Prefab("UICoin", typeof(Animator), typeof(UICoinController));
        return controller;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// A prefab outside the scene (an unused asset path gives a fresh one), with the components.
    /// </summary>
    private static GameObject Prefab(string name, params Type[] components)
    {
        // Each call loads a new unique path, so every prefab is a separate object the caller may
        // change freely.
        GameObject prefab = Resources.Load<GameObject>("Tests/" + Guid.NewGuid());
        prefab.name = name;
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }
}
