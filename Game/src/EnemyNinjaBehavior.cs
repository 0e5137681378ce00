/*
 * Drives one enemy on the running course, from binding to the local runner through attacks,
 * knockback and death. OnEnterGameMode caches the runner and sets currentGameMode; Update returns
 * at its first guard until that mode is Running. Once PoofSpawn has been called, Update sends each
 * frame to one attack routine chosen by type. Each routine compares the runner's position with the
 * enemy's, then either hurts the runner or calls TakeDamage. TakeDamage sets hitTimer for a
 * knockback that Update plays out, or sets isDead so Update only slides the body until Poof and
 * DeactivateNinja hide it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using UnityEngine.UI;

public partial class EnemyNinjaBehavior : MonoBehaviour
{
    /// <summary>
    /// CrossFadeToNewAnim maps each of these to an Animator state name; SetAnimState keeps the
    /// current one so repeated requests do nothing.
    /// </summary>
    private enum AnimState
    {
        IDLE,
        ATTACK,
        DEATH,
        WARN,
        HIT,
        JUMP,
        RUN,
        READYATTACK,
        LUNGE
    }

    /// <summary>
    /// UpdateLocomotion moves through RUN, PREP and LUNGE and back to RUN; ShieldAttackUpdate
    /// switches between RUN and BLOCK.
    /// </summary>
    private enum AttackState
    {
        RUN,
        PREP,
        ADJUST,
        LUNGE,
        ATTACK,
        BLOCK
    }

    /// <summary>
    /// Chooses the routine Update runs each frame. Default, DefaultBig and DefaultDark all take the
    /// final branch, UpdateLocomotion plus DefaultAttackUpdate.
    /// </summary>
    public enum EnemyType
    {
        Default,
        Spear,
        Gopher,
        BombGopher,
        DefaultBig,
        Snake,
        Shark,
        DefaultDark,
        Shield,
        BigBoss,
    }

    public EnemyType type;
    /// <summary>
    /// For Spear, how far behind the enemy on z the runner starts an attack. For BigBoss, the
    /// farthest distance at which a wave is fired and aggro is kept.
    /// </summary>
    public float attackRange = 10f;
    /// <summary>
    /// Zero means aggro at any distance, and the aggro is then never dropped.
    /// </summary>
    public float aggroDistance;
    public float deathRange = 5f;
    /// <summary>
    /// Subtracted from deathVelocity.z each second while the body slides.
    /// </summary>
    public float deathDecel = 20f;
    public float poofTime = 2f;
    public GameObject projectileObject;
    /// <summary>
    /// Lowered by each TakeDamage amount; at or below zero the enemy dies.
    /// </summary>
    public float currentHealth = 1f;
    /// <summary>
    /// Subtracted from hitVelocity.y each second of knockback, giving the push an arc.
    /// </summary>
    public float hitDecel = 20f;

    private Animator animController;
    private AnimState animState;
    private RunningBehavior runNinja;
    private bool isDead = false;
    private GameController gameController;
    private RunningController runningController;
    private GameStatsController gameStats;
    private EnemyProjectile projectile;
    private NinjaGameMode currentGameMode;
    private GamePlayer gamePlayer;
    /// <summary>
    /// Gopher melee latch: one hit on the runner until BackToIdle clears it.
    /// </summary>
    private bool bAttacked = false;
    /// <summary>
    /// Lets a contact hurt the runner only once until ResetEnemy or ResetEnemySkipState clears it.
    /// </summary>
    private bool hasKilled = false;
    private EnemyNinjaEffectController fx;
    /// <summary>
    /// True during knockback, so DefaultAttackUpdate and ShieldAttackUpdate do not call TakeDamage
    /// again.
    /// </summary>
    private bool isHit = false;
    /// <summary>
    /// True while registered with the runner through AddAggroEnemy; each place that clears it while
    /// registered also calls RemoveAggroEnemy.
    /// </summary>
    private bool aggroed = false;
    private bool prepareAttack = false;
    private readonly float prepareAttackTime = 1f;
    /// <summary>
    /// Counts down while in PREP and is reset to prepareAttackTime by Attack, by the lunge start
    /// and by every RUN frame.
    /// </summary>
    private float prepareAttackTimer = 1f;
    private readonly float lungeTime = 0.5f;
    private float lungeTimer = 0.5f;
    /// <summary>
    /// Above zero means the enemy is in knockback, and Update skips all attack logic.
    /// </summary>
    private float hitTimer = 0f;
    private SoundController soundController;

    [Header("Aggro")]
    public GameObject exclamationPoint;
    public Transform aggroSocket;

    private AttackState attackState;
    /// <summary>
    /// Set only by PoofSpawn. Until then Update stops before any attack routine, though knockback
    /// and death still play.
    /// </summary>
    private bool spawned;
    /// <summary>
    /// Passed to Vector3.RotateTowards as its maxRadiansDelta, so this is radians per second.
    /// </summary>
    public float shieldRotationSpeed;
    public GameObject enemyWaveAttack;
    /// <summary>
    /// Seconds between BigBoss waves, loaded into attackTimer on each wave.
    /// </summary>
    public float bigBossResetTime;
    private float attackTimer = 0;

    /// <summary>
    /// Shows the aggro radius in the editor when the enemy is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.8f, 1f, 0f, 0.3f);
        Gizmos.DrawSphere(transform.position, aggroDistance);
    }

    /// <summary>
    /// Paired with OnDisable, so only enabled enemies hear the game-mode event.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    private void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    public void PlaceBelowMap()
    {
    }

    /// <summary>
    /// Lets Update reach the attack routines. A BombGopher also shows dirt as it surfaces.
    /// </summary>
    public void PoofSpawn()
    {
        spawned = true;
        if (type == EnemyType.BombGopher && fx)
        {
            fx.PlayDirtEffect();
        }
    }

    public bool IsSpawned()
    {
        return spawned;
    }

    /// <summary>
    /// Only the local player is bound. The runner is taken from the running controller's main
    /// ninja, and every attack routine reads it.
    /// </summary>
    private void OnEnterGameMode(GamePlayer player)
    {
        if (player.IsLocalPlayer())
        {
            gamePlayer = player;
            currentGameMode = player.GameMode;
            runningController = player.RunningController;
            runningController.RegisterEnemy(this);
            gameStats = player.GameStats;
            runNinja = runningController.GetMainNinja().GetComponent<RunningBehavior>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        startingPos = transform.position;
        // An Animator assigned before Start is kept; otherwise the one on this object is used.
        if (!animController)
        {
            animController = GetComponent<Animator>();
        }
        // Scene-wide search; TakeDamage checks the result for null before counting a kill.
        gameController = FindObjectOfType<GameController>();

        if (projectileObject)
        {
            projectile = projectileObject.GetComponent<EnemyProjectile>();
        }
        fx = GetComponent<EnemyNinjaEffectController>();
        soundController = GetComponent<SoundController>();
    }

    public bool IsDead()
    {
        return isDead;
    }

    /// <summary>
    /// The throw comes 0.1 seconds after the attack animation starts.
    /// </summary>
    private void ProjectileAttack()
    { 
        Attack();
        SafeInvoke.Invoke(this, LaunchProjectile, 0.1f);
    }

    /// <summary>
    /// Reuses the single projectile object: it is turned on, placed 6 units above the enemy and
    /// sent along the flat direction to the runner. If the runner is inactive, nothing is thrown
    /// and no return to idle is scheduled.
    /// </summary>
    private void LaunchProjectile()
    {
        if (!runNinja.isActiveAndEnabled)
        {
            return;
        }
        projectile.gameObject.SetActive(true);
        projectile.transform.position = transform.position + (Vector3.up * 6f);
        Vector3 dif = runNinja.transform.position - transform.position;
        dif.y = 0;
        projectile.LaunchProjectile(dif.normalized);
        SafeInvoke.Invoke(this, BackToIdle, 0.5f);

        // The cast expects a BombGopher's SoundController to be a GopherSoundController.
        if (soundController && type == EnemyType.BombGopher)
        {
            ((GopherSoundController)soundController).PlayThrow();
        }
    }

    /// <summary>
    /// Also clears bAttacked, so a Gopher can hit the runner in melee again.
    /// </summary>
    private void BackToIdle()
    {
        SetAnimState(AnimState.IDLE);
        bAttacked = false;
    }

    /// <summary>
    /// The blend only matters for IDLE, DEATH and WARN; the other states use fixed fade times.
    /// </summary>
    private void SetAnimState(AnimState s, float blend = 0.02f)
    {
        if (animState != s)
        {
            animState = s;
            CrossFadeToNewAnim(s, blend);
        }
    }

    private void CrossFadeToNewAnim(AnimState s, float blend)
    {
        switch (s)
        {
            case AnimState.IDLE:
                animController.CrossFade("Idle", blend);
                break;
            case AnimState.ATTACK:
                animController.SetFloat("RunSpeed", 1f);
                animController.CrossFade("Attack", 0f);
                break;
            case AnimState.LUNGE:
                animController.SetFloat("RunSpeed", 1f);
                animController.CrossFade("AttackLunge", 0f);
                break;
            case AnimState.DEATH:
                animController.CrossFade("Death", blend);
                break;
            case AnimState.WARN:
                animController.CrossFade("Warn", blend);
                break;
            case AnimState.HIT:
                animController.CrossFade("Hit", 0.05f);
                break;
            case AnimState.JUMP:
                animController.CrossFade("Jump", 0.05f);
                break;
            case AnimState.RUN:
                animController.CrossFade("Run", 0.02f);
                break;
            case AnimState.READYATTACK:
                animController.CrossFade("PrepAttack", 0f);
                break;
        }
    }

    /// <summary>
    /// Turns to face the runner on the flat plane before the death check, so the enemy keeps facing
    /// a dead runner.
    /// </summary>
    private void DefaultAttackUpdate()
    {
        Vector3 dif = runNinja.transform.position - transform.position;
        float h = dif.y;
        dif.y = 0;
        transform.forward = dif.normalized;

        if (runNinja.IsDead())
        {
            return;
        }

        // Any horizontal distance under 10 starts a swing, unless one is under way, and schedules
        // ResetEnemy in 0.5 seconds, which ends it with a half-second pause.
        if (dif.magnitude < 10f)
        {
            if (animState != AnimState.ATTACK)
            {
                Attack();
                SafeInvoke.Invoke(this, ResetEnemy, 0.5f);
            }

            // The vertical gap of under 4 stops a runner jumping overhead from making contact.
            if (dif.magnitude < 12f && Mathf.Abs(h) < 4f)
            {
                // An attacking runner hurts the enemy unless it is already in knockback. Otherwise
                // the runner takes 1 damage once per swing, until ResetEnemy clears hasKilled.
                if (runNinja.IsAttacking())
                {
                    if (!isHit)
                    { 
                        TakeDamage(-runNinja.velocity.normalized, runNinja.DealDamage());
                    }
                } else
                {
                    if (!hasKilled)
                    {
                        runNinja.TakeDamage(1, transform.position);
                        hasKilled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Goes back to idle and adds a half-second pause only when no knockback is running; either way
    /// the runner can be hurt again.
    /// </summary>
    private void ResetEnemy()
    {
        hasKilled = false;
        if (hitTimer <= 0f)
        {
            SetAnimState(AnimState.IDLE);
            pauseForTimer = 0.5f;
        }
        
    }

    /// <summary>
    /// Clears only the contact latch and leaves the animation alone.
    /// </summary>
    private void ResetSnake()
    {
        hasKilled = false;
    }

    /// <summary>
    /// Shark and BigBoss schedule this 0.3 seconds after hitting the runner, reopening the latch
    /// without a pause or idle animation.
    /// </summary>
    private void ResetEnemySkipState()
    {
        hasKilled = false;
    }

    /// <summary>
    /// The Spear never moves or hurts the runner here; it only swings and can be killed. With z at
    /// 100, attackRange 10 and deathRange 5, it swings while the runner's z is between 90 and 100.
    /// It can be hit while the runner's z is between 95 and 100 and x is within 1 unit.
    /// </summary>
    private void SpearAttackUpdate()
    {
        if (runNinja.transform.position.z > transform.position.z - attackRange && runNinja.transform.position.z < transform.position.z)
        {
            Attack();
            Vector3 dif = runNinja.transform.position - transform.position;
            dif.y = 0;
            transform.forward = dif.normalized;
            if (runNinja.transform.position.x > transform.position.x - 1 && runNinja.transform.position.x < transform.position.x + 1)
            {
                if (runNinja.transform.position.z > transform.position.z - deathRange)
                {
                    
                    if (runNinja.IsAttacking() && !runNinja.HasKilled)
                    {
                        TakeDamage(dif, runNinja.DealDamage());
                    }
                }
            }
        }
        
    }

    private void GopherAttackUpdate()
    {
        Vector3 dif = runNinja.transform.position - transform.position;

        if (!runNinja.isActiveAndEnabled)
        {
            return;
        }

        dif.y = 0;
        transform.forward = dif.normalized;

        // The cooldown runs every frame, in range or not. projectileTimer starts at zero, so the
        // first frame in range can throw at once.
        projectileTimer -= Time.deltaTime;

        // A Gopher acts within 270 units and a BombGopher within 500. Both throw only beyond 100
        // units, on cooldowns of 2 and 6 seconds.
        if (dif.magnitude < 270 || (dif.magnitude < 500f && type == EnemyType.BombGopher))
        {
            if (dif.magnitude > 100f && projectileTimer <= 0f)
            {
                ProjectileAttack();

                if (type == EnemyType.BombGopher)
                {
                    projectileTimer = 6f;
                } else { 
                    projectileTimer = 2f;
                }
            }
            // Melee contact under 16 units. When the runner is not attacking, the Gopher hits once
            // and plays its swing, and bAttacked holds until BackToIdle 0.4 seconds later.
            if (dif.magnitude < 16f)
            {
                if (runNinja.IsAttacking() && !runNinja.HasKilled )
                {
                    TakeDamage(dif, runNinja.DealDamage());
                } else
                {
                    if (!bAttacked)
                    {
                        runNinja.TakeDamage(1, transform.position);

                        SetAnimState(AnimState.ATTACK);
                        SafeInvoke.Invoke(this, BackToIdle, 0.4f);
                        bAttacked = true;
                    }
                } 
            }
        }
    }

    private float projectileTimer;
    /// <summary>
    /// The colour FlashHit2 swaps in for its 0.1-second red frame.
    /// </summary>
    public Material redMat;

    /// <summary>
    /// Swings within 30 units and makes contact within 12. The contact hurts the runner once, until
    /// hasKilled is cleared.
    /// </summary>
    private void SnakeAttackUpdate()
    {
        Vector3 dif = runNinja.transform.position - transform.position;
        dif.y = 0;
        transform.forward = dif.normalized;

            if (dif.magnitude < 30f)
            {
                Attack();

                if (dif.magnitude < 12f)
                {
                    if (runNinja.IsAttacking() && !runNinja.HasKilled )
                    {
                        TakeDamage(dif, runNinja.DealDamage());
                    }
                    else
                    {
                        if (!hasKilled && !runNinja.IsDead())
                        {
                            runNinja.TakeDamage(1, transform.position);
                            hasKilled = true;
                        }
                    }
                }
            }
    }

    /// <summary>
    /// Each child is tested as its own contact point against the runner. A hit on the runner from
    /// any child sets hasKilled, so one frame hurts the runner once. TakeDamage, though, runs once
    /// for each child in range while the runner attacks.
    /// </summary>
    private void SharkAttackUpdate()
    {
        List<Vector3> vectors = new List<Vector3>();
        foreach (Transform child in transform)
        {
            Vector3 dif = runNinja.transform.position - child.position;
            vectors.Add(dif);
        }

        foreach (Vector3 v in vectors)
        {
            if (v.magnitude < 12f)
            {
                if (runNinja.IsAttacking() && !runNinja.HasKilled)
                {
                    TakeDamage(v, runNinja.DealDamage());
                }
                else
                {
                    if (!hasKilled && !runNinja.IsDead())
                    {
                        runNinja.TakeDamage(1, transform.position);
                        hasKilled = true;
                        SafeInvoke.Invoke(this, ResetEnemySkipState, 0.3f);
                    }
                    
                }
            }
        }
    }

    void BigBossAttackUpdate()
    {
        // Zeroing pitch and roll after LookAt leaves only a turn about the vertical axis.
        transform.LookAt(runNinja.transform.position);
        var euler = transform.eulerAngles;
        euler.x = 0;
        euler.z = 0;
        transform.eulerAngles = euler;

        float dis = Vector3.Distance(transform.position, runNinja.transform.position);
        // With attackRange 600, a wave is fired while the runner is between 200 and 600 units
        // away, at most once per bigBossResetTime. Closer than 200 the boss walks and lunges
        // through UpdateLocomotion instead.
        if (dis < attackRange && attackTimer <= 0 && dis > 200)
        {
            Attack();
            SafeInvoke.Invoke(this, ResetEnemy, 0.5f);
            attackTimer = bigBossResetTime;

            GameObject attack = Instantiate(enemyWaveAttack);
            attack.transform.position = transform.position;
            attack.transform.LookAt(runNinja.transform);

            if (!aggroed)
            {
                aggroed = true;
                runNinja.AddAggroEnemy(gameObject, PointerController.EnemyType.SAMURAI);
                AggrosExclamation();
            }
        } 
        else if (dis < 200)
        {
            UpdateLocomotion();
        }
        // The countdown comes after the check, so a cooldown set this frame starts shrinking on
        // the same frame.
        if (attackTimer > 0)
        {
            attackTimer -= Time.deltaTime;
        }

        // Contact under 12 units works as for Shark, with the latch reopened 0.3 seconds later.
        if (Vector3.Distance(transform.position, runNinja.transform.position) < 12f)
        {
            if (runNinja.IsAttacking() && !runNinja.HasKilled)
            {
                TakeDamage(runNinja.transform.position - transform.position, runNinja.DealDamage());
            }
            else
            {
                if (!hasKilled && !runNinja.IsDead())
                {
                    runNinja.TakeDamage(1, transform.position);
                    hasKilled = true;
                    SafeInvoke.Invoke(this, ResetEnemySkipState, 0.3f);
                }
            }
        }

        // Only aggro taken by firing is dropped here, as soon as the runner is beyond attackRange.
        if (dis > attackRange && aggroed)
        {
            aggroed = false;
            runNinja.RemoveAggroEnemy(gameObject);
        }
    }

    /// <summary>
    /// Returns the nearest of up to 10 hits, searched in a loop because the hits come back
    /// unsorted. With no hits, a default RaycastHit is returned, with its point at the origin.
    /// </summary>
    RaycastHit GetClosestCollision(Ray r)
    {
        RaycastHit[] hits = new RaycastHit[10];

        int numHits = Physics.RaycastNonAlloc(r, hits);

        int hitIndex = 0;

        if (numHits > 0)
        {
            hitIndex = 0;
            float nearDist = hits[0].distance;
            for (int i = 1; i < numHits; ++i)
            {
                if (hits[i].distance < nearDist)
                {
                    hitIndex = i;
                    nearDist = hits[i].distance;
                }
            }
        }

        return hits[hitIndex];
    }

    /// <summary>
    /// Set by ResetEnemy. Only Update's last branch counts it down, so it only pauses the types
    /// that use that branch.
    /// </summary>
    private float pauseForTimer = 0f;

    // Update is called once per frame
    void Update()
    {
        if ((currentGameMode != NinjaGameMode.Running) || gamePlayer.IsGameOver )
        {
            return;
        }

        // While dead, the body slides along deathVelocity and its z part drops by deathDecel each
        // second. Nothing else runs.
        if (isDead)
        {
            transform.position += deathVelocity * Time.deltaTime;
            deathVelocity.z -= deathDecel * Time.deltaTime;
            return;
        }

        // A fall far below the map kills the enemy. Vector3.zero gives no push, so the body moves
        // only by the z deceleration.
        if (transform.position.y <-4000f)
        {
            TakeDamage(Vector3.zero, 1000f);
        }

        // Knockback runs even before spawning and blocks every attack routine. When the timer
        // crosses zero, the state goes to idle and isHit is cleared. A ray from 100 units above
        // lifts the enemy back onto the ground if the arc takes it below.
        if (hitTimer > 0f)
        {
            hitTimer -= Time.deltaTime;
            if (hitTimer <= 0)
            {
                SetAnimState(AnimState.IDLE);
                isHit = false;
            }
            transform.position += hitVelocity * Time.deltaTime;
            hitVelocity.y -= hitDecel * Time.deltaTime;

            Vector3 origin = transform.position + Vector3.up * 100f;
            Ray mapRay = new Ray(origin, -Vector3.up);
            RaycastHit hit = GetClosestCollision(mapRay);

            if (hit.point.y > transform.position.y)
            {
                transform.position = hit.point;
            }
            return;
        }

        if (!IsSpawned())
        {
            return;
        }

        // Shield skips UpdateLocomotion and runs only its own routine.
        if (type == EnemyType.Shield)
        {
            ShieldAttackUpdate();
        }
        else if (type == EnemyType.Spear)
        {
            SpearAttackUpdate();
            return;
        } else if (type == EnemyType.Gopher || type == EnemyType.BombGopher)
        {
            GopherAttackUpdate();
            return;
        } else if (type == EnemyType.Snake)
        {
            SnakeAttackUpdate();
            return;
        } else if (type == EnemyType.Shark)
        {
            SharkAttackUpdate();
            return;
        } else if (type == EnemyType.BigBoss)
        {
            BigBossAttackUpdate();
            return;
        } else if (pauseForTimer <= 0f && hitTimer <= 0f)
        {
            UpdateLocomotion();
            DefaultAttackUpdate();
        } else
        {
            pauseForTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// First takes or drops aggro, with a 100-unit margin against flicker. Then it runs the melee
    /// approach: under 50 units it enters PREP and stores the heading, and over 65 it goes back to
    /// RUN. Between 50 and 65 the state is kept. At distance 45 a Default prepares for up to 1
    /// second, then lunges at 150 for 0.5 seconds, about 75 units.
    /// </summary>
    void UpdateLocomotion()
    {
        Vector3 dif = runNinja.transform.position - transform.position;
        dif.y = 0;

        if (runNinja.IsDead())
        {
            aggroed = false;
            return;
        }

        if (!aggroed)
        {
            if (dif.magnitude < aggroDistance || aggroDistance == 0)
            {
                aggroed = true;

                // Each type registers under its own pointer type; only Default and Shield also
                // show the exclamation.
                if (type == EnemyType.Default || type == EnemyType.Shield)
                {
                    runNinja.AddAggroEnemy(gameObject, PointerController.EnemyType.SAMURAI);
                    AggrosExclamation();
                } else if (type == EnemyType.DefaultBig)
                {
                    runNinja.AddAggroEnemy(gameObject, PointerController.EnemyType.BIGSAMURAI);
                }
                else if (type == EnemyType.DefaultDark)
                {
                    runNinja.AddAggroEnemy(gameObject, PointerController.EnemyType.DARK);
                }
            }
        }

        // Aggro is dropped only at 100 units past aggroDistance, so an enemy near the edge does
        // not flicker between states; an aggroDistance of 0 never drops it.
        if (aggroed && aggroDistance != 0 && dif.magnitude > aggroDistance + 100f)
        {
            aggroed = false;
            runNinja.RemoveAggroEnemy(gameObject);    
            SetAnimState(AnimState.IDLE);
        }

        
        if (attackState == AttackState.RUN && dif.magnitude < 50f)
        {
            attackState = AttackState.PREP;
            prepAngle = transform.eulerAngles;
            SetAnimState(AnimState.READYATTACK);
        } else if (dif.magnitude > 65f)
        {
            attackState = AttackState.RUN;
        }

        if (attackState == AttackState.PREP)
        {
            prepareAttackTimer -= Time.deltaTime;
            // The lunge also starts early if the heading has turned more than 60 degrees since
            // PREP began; DefaultAttackUpdate keeps the enemy facing the runner.
            if (prepareAttackTimer < 0 || CheckPrepAngle())
            {
                prepareAttackTimer = prepareAttackTime;
                attackState = AttackState.LUNGE;
                SetAnimState(AnimState.LUNGE);
            }
        }

        if (attackState == AttackState.LUNGE)
        {
            ApproachTarget(dif, 150);
            lungeTimer -= Time.deltaTime;

            if (lungeTimer < 0)
            {
                lungeTimer = lungeTime;
                attackState = AttackState.RUN;
            }
        }
        

        // Every RUN frame resets both timers, so each PREP and LUNGE begins with its full
        // duration.
        if (aggroed && attackState == AttackState.RUN)
        {

            lungeTimer = lungeTime;
            prepareAttackTimer = prepareAttackTime;
            ApproachTarget(dif, 60);
            if (animState != AnimState.ATTACK)
            {
                SetAnimState(AnimState.RUN);
            }
        }
    }

    /// <summary>
    /// Stores velocity, moves along the flat direction, then sets y to the ground under a ray cast
    /// from 12 units above. With no ground hit, y becomes 0.
    /// </summary>
    void ApproachTarget(Vector3 dif, float speed)
    {
        velocity = dif.normalized * speed ;
        transform.position += velocity * Time.deltaTime;
        Vector3 pos = transform.position;
        Vector3 origin = transform.position + Vector3.up * 12f;

        Ray mapRay = new Ray(origin, -Vector3.up);

        RaycastHit hit = GetClosestCollision(mapRay);

        pos.y = hit.point.y;
        transform.position = pos;
    }

    /***********
    * METHODS *
    ***********/

    void Attack()
    {
        SetAnimState(AnimState.ATTACK);
        prepareAttackTimer = prepareAttackTime;

        if (soundController)
        {
            if (type == EnemyType.Default)
            {
                ((EnemySoundController)soundController).PlayAttack();
            } else if ( type == EnemyType.BigBoss)
            {
                ((EnemySoundController)soundController).PlayAttack();
            }
        }
    }

    /// <summary>
    /// Only Default and DefaultBig have an attack effect; for other types this does nothing.
    /// </summary>
    public void PlayAttackFX()
    {
        if (fx)
        {
            switch(type)
            {
                case (EnemyType.Default):
                    fx.PlayDefaultAttackEffect();
                    break;
                case (EnemyType.DefaultBig):
                    fx.PlayGiantAttackEffect();
                    break;
            }
        }
    }

    /// <summary>
    /// force kills whatever the amount. A survivor gets a 0.3-second knockback at 150 units per
    /// second opposite d, with the DEATH animation as its hit reaction. In DefaultAttackUpdate d is
    /// the runner's reversed velocity, so the enemy is pushed the way the runner moves; the other
    /// routines pass the offset to the runner, so the push is away from it. Health 1 and amount 1
    /// leave 0 and take the death branch. The camera shakes on every call.
    /// </summary>
    public void TakeDamage(Vector3 d, float amount, bool force=false)
    {
        Debug.Log("Take Damage: " + amount);

        // The floating number shows the player's DealDamage value, not amount; for falls and forced
        // kills the two differ.
        FindObjectOfType<FloatingTextController>().AddDamageNumbers(gameObject, (int)runNinja.DealDamage());
        currentHealth -= amount;

        if (force)
        {
            currentHealth = 0f;
        }

        if (!isDead && currentHealth > 0 )
        {
            if (fx)
            {
                fx.PlayHitEffect();
            }
            hitTimer = 0.3f;
            isHit = true;
            hitVelocity = d.normalized * -150f;
            SetAnimState(AnimState.DEATH);

            FlashHit();
        } else if (!isDead && currentHealth <= 0f)
        {
            if (fx)
            {
                fx.PlayHitEffect();
            }

            if (aggroed)
            {
                runNinja.RemoveAggroEnemy(this.gameObject);
            }

            if (projectile)
            {
                projectile.OnParentDeath();
            }
                // From here Update only slides the body, and no later call reaches either branch.
                isDead = true;
            SetAnimState(AnimState.DEATH);
            d.y = 0;
            deathVelocity = d.normalized * -250f;
            // Smoke appears 0.25 seconds after death; Poof then hides the enemy 0.5 seconds later,
            // 0.75 seconds in all.
            SafeInvoke.Invoke(this, Poof, 0.25f);
            FlashHit();
            if (GetComponent<EnemySoundController>())
            {
                GetComponent<EnemySoundController>().PlayDie();
            }
            if (gameStats)
            {
                gameStats.IncNinjasKilled();
            }
            if (gameController)
            {
                gameController.IncPlayerNinjasKilled();
            }
        }
        StartCoroutine(Camera.main.GetComponent<GolfCameraBehaviour>().Shake(0.15f, 2f, true));
    }

    void Poof()
    {
        SafeInvoke.Invoke(this, DeactivateNinja, 0.5f);
        StartSmokeEffect();
    }

    void DeactivateNinja()
    {
        transform.gameObject.SetActive(false);
    }

    public void StartSmokeEffect()
    {
        if (fx)
        {
            fx.PlayDieEffect();
        }
    }

    void FlashHit()
    {
    }

    /// <summary>
    /// The coroutines form a chain. This one restores originalMat after 0.1 seconds. FlashHit2 then
    /// shows redMat for the next 0.1 seconds, and FlashHitEnd2 puts back the material it saved.
    /// Each step reads the first Renderer under the object.
    /// </summary>
    IEnumerator FlashHitEnd(Material originalMat)
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Renderer>().material = originalMat;

        StartCoroutine(FlashHit2(originalMat));
    }

    IEnumerator FlashHit2(Material originalMat)
    {
        Renderer rend = GetComponentInChildren<Renderer>();
        Material normalMat = rend.material;
        yield return new WaitForSeconds(0.1f);
        rend.material = redMat;
        StartCoroutine(FlashHitEnd2(normalMat));
    }

    IEnumerator FlashHitEnd2(Material originalMat)
    {
        yield return new WaitForSeconds(0.1f);
        GetComponentInChildren<Renderer>().material = originalMat;
    }

    /// <summary>
    /// The marker is parented to aggroSocket so it follows the enemy, and AggroExclaim destroys it
    /// after a second. The aggro sound expects an EnemySoundController.
    /// </summary>
    void AggrosExclamation()
    {
        if (exclamationPoint)
        {
            GameObject exclamation = Instantiate(exclamationPoint, aggroSocket);
            StartCoroutine(AggroExclaim(exclamation));
            ((EnemySoundController)soundController).PlayAggro();
        }
    }

    IEnumerator AggroExclaim(GameObject exclam)
    {
        yield return new WaitForSeconds(1f);
        Destroy(exclam);
    }

    /// <summary>
    /// DeltaAngle handles the wrap at 360: a yaw of 350 against a stored 20 gives 30 degrees, under
    /// the 60-degree limit.
    /// </summary>
    private bool CheckPrepAngle()
    {
        return (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, prepAngle.y)) > 60f);
    }

    /// <summary>
    /// Takes aggro like UpdateLocomotion but drops it 75 units past aggroDistance, and shows no
    /// exclamation. Under 30 units it blocks and stops walking; beyond 75 it walks again. It turns
    /// toward the runner at a limited rate, so a runner circling quickly can get round the shield.
    /// </summary>
    void ShieldAttackUpdate()
    {
        Vector3 dif = runNinja.transform.position - transform.position;
        dif.y = 0;

        if (runNinja.IsDead())
        {
            aggroed = false;
            return;
        }

        if (!aggroed)
        {
            if (dif.magnitude < aggroDistance || aggroDistance == 0)
            {
                aggroed = true;

                if (type == EnemyType.Default || type == EnemyType.Shield)
                {
                    runNinja.AddAggroEnemy(gameObject, PointerController.EnemyType.SAMURAI);
                }
            }
        }

        if (aggroed && aggroDistance != 0 && dif.magnitude > aggroDistance + 75f)
        {
            aggroed = false;
            runNinja.RemoveAggroEnemy(gameObject);    
            SetAnimState(AnimState.IDLE);
        }

        if (attackState == AttackState.RUN && dif.magnitude < 30f)
        {
            attackState = AttackState.BLOCK;
        }
        else if (attackState == AttackState.BLOCK && dif.magnitude > 75f)
        {
            attackState = AttackState.RUN;
        }
       
        if (aggroed && attackState == AttackState.RUN)
        {

            lungeTimer = lungeTime;
            prepareAttackTimer = prepareAttackTime;
            ApproachTarget(dif, 60);
        }

        float step = shieldRotationSpeed * Time.deltaTime; // calculate distance to rotate
        Vector3 newDir = Vector3.RotateTowards(transform.forward, dif, step, 0);
        transform.rotation = Quaternion.LookRotation(newDir);

        if (dif.magnitude < 15f && Mathf.Abs(dif.y) < 4f)
        {
            if (runNinja.IsAttacking())
            {
                Debug.Log("Angle: " + Mathf.Abs(Vector3.Angle(transform.forward, dif)));
                // The facing decides the outcome. At 0 degrees the runner's attack hits the shield
                // and the runner takes 1 damage, on every frame the attack lasts, with no latch.
                // Past 30 degrees, as from behind at 180, the enemy takes the damage.
                if (Mathf.Abs(Vector3.Angle(transform.forward, dif)) > 30f)
                {
                    if (!isHit)
                    { 
                        TakeDamage(-runNinja.velocity.normalized, runNinja.DealDamage());
                    }
                } else
                {
                    runNinja.TakeDamage(1, transform.position);
                }
            }
        }
    }
}
