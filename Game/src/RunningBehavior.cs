using System.Collections.Generic;
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// The player's runner in running mode: it moves with the on-screen stick, jumps, attacks with the
/// current melee weapon, throws the current ranged weapon, takes damage and dies at no health, and
/// keeps the list of enemies that are after it. Running ends when it gets back to the ball. Another
/// player's runner in a match is driven by NetworkPlayer and TransformSync instead.
/// </summary>
public class RunningBehavior : MonoBehaviour
{
    /// <summary>
    /// Height of the runner's waist over its pivot, where projectiles aim.
    /// </summary>
    private const float WaistHeight = 5f;

    [Header("Health")]
    public int maxHealth = 3;
    [Tooltip("Seconds a dead runner lies before it gets up with full health")]
    public float reviveTime = 3f;
    [Tooltip("How far a hit pushes the runner away from what hit it")]
    public float hitKnockback = 3f;

    [Header("Movement")]
    public float runSpeed = 80f;
    public float jumpSpeed = 90f;
    public float gravity = -300f;
    [Tooltip("Distance to the ball at which running ends")]
    public float ballReachDistance = 10f;

    [Header("Attack")]
    [Tooltip("Seconds an attack can hit")]
    public float attackTime = 0.4f;

    [Header("Look")]
    [Tooltip("Degrees the view turns per pixel dragged on the right half of the screen")]
    public float lookSpeed = 0.3f;

    /// <summary>
    /// The player's golf side; the running HUD reads its tutorial state.
    /// </summary>
    public GolfController golfController;

    /// <summary>
    /// The runner's movement this frame; enemies it hits are knocked back along it.
    /// </summary>
    public Vector3 velocity;

    /// <summary>
    /// How many enemies are after the runner.
    /// </summary>
    public int aggroCount;

    /// <summary>
    /// Set once the current attack has dealt its damage; the next attack clears it.
    /// </summary>
    public bool HasKilled { get; private set; }

    private readonly List<GameObject> aggroEnemies = new List<GameObject>();
    private GamePlayer gamePlayer;
    private PowerupController powerups;
    private Animator animator;
    private NinjaSoundController soundController;
    private RunNinjaEffectController effects;
    private PointerController pointerController;
    private VStickController stick;
    private string currentAnim;

    private bool running;
    private int health;
    private bool isDead;
    private float reviveTimer;
    private bool isJumping;
    private float yVelocity;
    private float groundY;
    private float attackTimer;
    private float damage;
    private bool looking;
    private float lastLookX;

    void Awake()
    {
        gamePlayer = this.GetGamePlayer();
        if (!golfController && gamePlayer)
        {
            golfController = gamePlayer.GolfController;
        }
        health = maxHealth;
    }

    void OnEnable()
    {
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        soundController = GetComponentInChildren<NinjaSoundController>();
        effects = GetComponentInChildren<RunNinjaEffectController>();
    }

    private void OnEnterGameMode(GamePlayer player)
    {
        if (!gamePlayer)
        {
            gamePlayer = this.GetGamePlayer();
        }
        if (player != gamePlayer)
        {
            return;
        }
        running = player.GameMode == NinjaGameMode.Running;
        if (running)
        {
            BeginRun(player);
        }
        else
        {
            velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Each run starts with full health and the current melee weapon's damage.
    /// </summary>
    private void BeginRun(GamePlayer player)
    {
        health = maxHealth;
        isDead = false;
        isJumping = false;
        attackTimer = 0f;
        HasKilled = false;
        velocity = Vector3.zero;
        // A network player's runner is made before the round's scene, so its stick and pointers
        // are looked up as each run begins.
        pointerController = FindObjectOfType<PointerController>();
        stick = FindObjectOfType<VStickController>();
        powerups = player.PowerupController;
        if (!golfController)
        {
            golfController = player.GolfController;
        }

        InventoryItem<Weapon> weapon = DataStore.LocalPlayerData.Inventory.CurrentWeapon;
        damage = weapon != null ? LevelInfo.GetWeaponLeveledStats(weapon, true).damage : 0f;

        RunningController runningController = player.RunningController;
        if (runningController)
        {
            runningController.SetRunNinja(this);
        }
    }

    void Update()
    {
        // Another player's runner is moved by TransformSync.
        if (!running || !gamePlayer.IsLocalPlayer() || gamePlayer.IsGameOver)
        {
            return;
        }

        Look();
        if (isDead)
        {
            reviveTimer -= Time.deltaTime;
            if (reviveTimer <= 0f)
            {
                Revive();
            }
            return;
        }

        Move();
        if (isJumping)
        {
            UpdateJump();
        }
        else
        {
            SnapToGround();
        }
        if (IsAttacking())
        {
            UpdateAttacking();
        }
        if (!isJumping && !IsAttacking())
        {
            PlayAnim(velocity.sqrMagnitude > 0.01f ? "Run" : "Idle");
        }

        CheckBallReached();
    }

    private void Move()
    {
        float speed = runSpeed;
        if (powerups && powerups.IsActive(PickupController.PickupType.SPEEDBOOST))
        {
            speed *= powerups.speedBoostMultiplier;
        }
        velocity = StickDirection() * speed;
        transform.position += velocity * Time.deltaTime;
        if (velocity.sqrMagnitude > 0.01f && !IsAttacking())
        {
            transform.forward = velocity.normalized;
        }
        // The tutorial's run step is done once the runner moves.
        if (velocity.sqrMagnitude > 0.01f && golfController.isTutorial)
        {
            golfController.tutorialController.Running();
        }
    }

    /// <summary>
    /// A drag begun on the right half of the screen turns the view, and with it the stick's
    /// directions, about the vertical; the left half is the stick's.
    /// </summary>
    private void Look()
    {
        Vector3 pointer = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            looking = pointer.x >= Screen.width / 2f;
        }
        else if (looking && Input.GetMouseButton(0) && pointer.x != lastLookX)
        {
            Transform view = Camera.main.transform;
            view.rotation = Quaternion.Euler(0f, (pointer.x - lastLookX) * lookSpeed, 0f) * view.rotation;
            // The tutorial's look step is done once the view turns.
            if (golfController.isTutorial)
            {
                golfController.tutorialController.RotatingRunning();
            }
        }
        lastLookX = pointer.x;
    }

    /// <summary>
    /// The stick's push, up to 1, turned into a flat direction as seen from the camera.
    /// </summary>
    private Vector3 StickDirection()
    {
        if (!stick || !stick.wholeStick || !stick.wholeStick.activeSelf)
        {
            return Vector3.zero;
        }
        float radius = stick.wholeStick.GetComponent<RectTransform>().rect.width / 2f;
        if (radius <= 0f)
        {
            return Vector3.zero;
        }
        Vector3 push = Vector3.ClampMagnitude((stick.touchpoint.transform.position - stick.wholeStick.transform.position) / radius, 1f);

        Camera view = Camera.main;
        Vector3 forward = view ? view.transform.forward : Vector3.forward;
        forward.y = 0f;
        forward.Normalize();
        Vector3 right = new Vector3(forward.z, 0f, -forward.x);
        return right * push.x + forward * push.y;
    }

    /// <summary>
    /// Stands the runner on the ground under it; with no ground found it keeps its height.
    /// </summary>
    private void SnapToGround()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * 12f, Vector3.down, out hit))
        {
            Vector3 pos = transform.position;
            pos.y = hit.point.y;
            transform.position = pos;
        }
    }

    private void CheckBallReached()
    {
        BallBehaviour ball = gamePlayer.Ball;
        if (!ball)
        {
            return;
        }
        Vector3 toBall = ball.transform.position - transform.position;
        toBall.y = 0f;
        if (toBall.magnitude < ballReachDistance)
        {
            EventManager.SendSwitchToGolf();
        }
    }

    public bool IsDead()
    {
        return isDead;
    }

    public bool IsJumping()
    {
        return isJumping;
    }

    public bool IsAttacking()
    {
        return attackTimer > 0f;
    }

    public float GetYVelocity()
    {
        return yVelocity;
    }

    public Vector3 GetWaistPosition()
    {
        return transform.position + Vector3.up * WaistHeight;
    }

    /// <summary>
    /// The damage of the runner's weapon. Asked for by an enemy that the attack hits, which marks
    /// the attack as having landed.
    /// </summary>
    public float DealDamage()
    {
        if (IsAttacking())
        {
            HasKilled = true;
        }
        return damage;
    }

    /// <summary>
    /// The attack button: the runner swings its weapon for attackTime seconds.
    /// </summary>
    public void PlayAttack()
    {
        if (!running || isDead || IsAttacking())
        {
            return;
        }
        StartAttack(transform.forward);
        if (soundController)
        {
            soundController.PlayAttack();
        }
        if (CommandLineArgs.IsMultiplayer)
        {
            NetworkPlayer.LocalNetworkPlayer.CmdAttack(transform.forward);
        }
    }

    /// <summary>
    /// Another player's runner attacks facing the heading it was sent with.
    /// </summary>
    public void RemotePlayerAttack(Vector3 heading)
    {
        StartAttack(heading);
    }

    private void StartAttack(Vector3 heading)
    {
        heading.y = 0f;
        if (heading.sqrMagnitude > 0f)
        {
            transform.forward = heading.normalized;
        }
        attackTimer = attackTime;
        HasKilled = false;
        PlayAnim("Attack");
        if (effects)
        {
            effects.PlayNinjaSwordEffect();
        }
    }

    /// <summary>
    /// Runs the attack's time down.
    /// </summary>
    public void UpdateAttacking()
    {
        attackTimer -= Time.deltaTime;
    }

    /// <summary>
    /// The jump button, or another player's jump: one jump at a time, from where the runner stands.
    /// </summary>
    public void Jump()
    {
        if (isDead || isJumping)
        {
            return;
        }
        isJumping = true;
        yVelocity = jumpSpeed;
        groundY = transform.position.y;
        PlayAnim("Jump");
        if (soundController)
        {
            soundController.PlayJump();
        }
        if (effects)
        {
            effects.PlayNinjaJumpEffect();
        }
        if (CommandLineArgs.IsMultiplayer && gamePlayer.IsLocalPlayer())
        {
            NetworkPlayer.LocalNetworkPlayer.CmdJump();
        }
    }

    /// <summary>
    /// Moves the jump on by a frame under gravity and lands it back at the height it left from.
    /// </summary>
    public void UpdateJump()
    {
        float fall = gravity;
        if (powerups && powerups.IsActive(PickupController.PickupType.LUNARLEAPS))
        {
            fall *= powerups.lunarGravityScale;
        }
        yVelocity += fall * Time.deltaTime;

        Vector3 pos = transform.position;
        pos.y += yVelocity * Time.deltaTime;
        if (yVelocity < 0f && pos.y <= groundY)
        {
            pos.y = groundY;
            isJumping = false;
            yVelocity = 0f;
            if (effects)
            {
                effects.PlayNinjaLandEffect();
            }
        }
        transform.position = pos;
    }

    /// <summary>
    /// The ranged attack button: throws the current ranged weapon at the targeted enemy.
    /// </summary>
    public void Throw()
    {
        if (!running || isDead)
        {
            return;
        }
        GetComponent<RangedAttackController>().Attack();
    }

    /// <summary>
    /// Loses the damage and is pushed away from its source; at no health the runner dies. Nothing
    /// hurts a dead or invulnerable runner.
    /// </summary>
    public void TakeDamage(int damage, Vector3 sourcePosition)
    {
        if (isDead || (powerups && powerups.IsActive(PickupController.PickupType.INVULNERABLE)))
        {
            return;
        }
        health -= damage;
        if (health <= 0)
        {
            Die();
            return;
        }

        Vector3 away = transform.position - sourcePosition;
        away.y = 0f;
        transform.position += away.normalized * hitKnockback;
        if (soundController)
        {
            soundController.PlayGetHit();
        }
    }

    /// <summary>
    /// The runner stops where it is and lies for reviveTime seconds.
    /// </summary>
    public void Die()
    {
        if (isDead)
        {
            return;
        }
        isDead = true;
        health = 0;
        velocity = Vector3.zero;
        attackTimer = 0f;
        reviveTimer = reviveTime;
        PlayAnim("Death");
        if (soundController)
        {
            soundController.PlayDie();
        }
    }

    private void Revive()
    {
        isDead = false;
        health = maxHealth;
        PlayAnim("Idle");
    }

    /// <summary>
    /// Gives a living runner its full health back.
    /// </summary>
    public void Heal()
    {
        if (!isDead)
        {
            health = maxHealth;
        }
    }

    public void AddAggroEnemy(GameObject enemy, PointerController.EnemyType type)
    {
        if (aggroEnemies.Contains(enemy))
        {
            return;
        }
        aggroEnemies.Add(enemy);
        aggroCount = aggroEnemies.Count;
        if (pointerController)
        {
            pointerController.AddPointer(enemy, type);
        }
    }

    public void RemoveAggroEnemy(GameObject enemy)
    {
        if (!aggroEnemies.Remove(enemy))
        {
            return;
        }
        aggroCount = aggroEnemies.Count;
        if (pointerController)
        {
            pointerController.RemovePointer(enemy);
        }
    }

    /// <summary>
    /// Animation event of a step.
    /// </summary>
    public void Footstep()
    {
        if (soundController)
        {
            soundController.PlayFootstep();
        }
    }

    /// <summary>
    /// Runs or stands another player's runner, unless it is busy jumping, attacking or dead.
    /// </summary>
    public void UpdateRemotePlayerAnims(bool isMoving)
    {
        if (!isDead && !isJumping && !IsAttacking())
        {
            PlayAnim(isMoving ? "Run" : "Idle");
        }
    }

    private void PlayAnim(string state)
    {
        if (animator && currentAnim != state)
        {
            currentAnim = state;
            animator.CrossFade(state, 0.05f);
        }
    }
}
