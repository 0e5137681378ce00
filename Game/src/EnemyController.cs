/*
 * Base behaviour for an enemy that wakes when the local player comes within attackRange, turns to
 * aim and attacks on a timer while active, can be sent away after a delay, and takes damage from
 * the player's attacks at close range. Update runs CheckDistance, CheckAim, CheckExit and
 * CheckAttack in that order, so the later checks see this frame's distance and active flag.
 * Subclasses supply the reactions through the abstract hooks. Once HP reaches zero these checks
 * stop, a one-second death timer runs, and then a poof effect spawns and Despawn is called.
 */
using UnityEngine;
using UnityEngine.Serialization;

public abstract class EnemyController : MonoBehaviour
{
	[SerializeField] [Header("Properties")]
	private float health;
	private float _currentHp;
	private float _deathTimer = 1f;

	[FormerlySerializedAs("appearRange")] [Tooltip("The distance the gopher will appear")] [SerializeField]
	private float attackRange;
	[Tooltip("The distance the gopher will leave (Optional)")] [SerializeField]
	private float disappearRange;
	[Tooltip("Amount of time before gopher will leave (Optional)")] [SerializeField]
	private float disappearDelay;
	[Tooltip("Time between attacks")] [SerializeField]
	private float attackRate;

	[SerializeField] [Header("Prefabs")]
	private GameObject poofFx;
	
	protected Transform _transform;
	private RunningBehavior _player;

	public float HP => _currentHp;
	public bool IsDead => (_currentHp <= 0);
	public float Range => attackRange;

	protected Transform PlayerTrans => _player.transform;
	protected RunningBehavior Player => _player;
	public bool Active => _active;
	protected float DistanceToPlayer => _dist;

	private float attackTimer;
	private float runTimer;
	private bool _active;
	private bool _shouldExit;
	private float _dist;
	protected abstract void InRange();
	protected abstract void OutRange();
	protected abstract void Aim();
	protected abstract void Exit();
	protected abstract void Die();
	protected abstract void Attack();
	protected abstract void Despawn();

	protected virtual void Start()
	{
		GamePlayer player = GamePlayerManager.LocalPlayer;
		_player = player.RunningBehavior;

		_transform = transform;
		// Both timers start full, so the first attack comes attackRate seconds after activation;
		// if health is zero the enemy starts out dead.
		attackTimer = attackRate;
		runTimer = disappearDelay;
		_currentHp = health;
	}

	protected virtual void Update()
	{
		// Once the death timer has run out Update does nothing more, so the poof and Despawn
		// happen only once.
		if (IsDead && _deathTimer <= 0f) return;

		if (IsDead)
		{
			CheckDeathTimer();
			return;
		}

		CheckDistance();
		CheckAim();
		CheckExit();
		CheckAttack();
	}

	private void CheckDistance()
	{
		_dist = Vector3.Distance(_transform.position, PlayerTrans.position);

		// Check distance. Should we run away or activate?
		if (_dist < attackRange && !_active)
		{
			InRange();
			_active = true;
		}
		else if (_dist < disappearRange && _active)
		{
			_shouldExit = true;
		}

		//check if player is hitting enemy
		if (_dist < 25f)
		{
			// This is checked on every frame while the player is within 25 units, so one attack
			// can deal damage on several frames.
			if (_player.IsAttacking() && !IsDead)
			{
				TakeDamage(_player.transform.position, _player.DealDamage());
			}
		}

		if (_dist > attackRange && _active)
		{
			OutRange();
			_active = false;
		}
	}

	private void CheckAim()
	{
		if (!_active) return;
		Aim();
	}

	private void CheckExit()
	{
		if (!_shouldExit) return;
		runTimer -= Time.deltaTime;
		if (runTimer <= 0)
		{
			Exit();
			_active = false;
			// The next exit request waits out disappearDelay again.
			_shouldExit = false;
			runTimer = disappearDelay;
		}
	}

	private void CheckAttack()
	{
		if (!_active) return;
		// The timer only counts while active and is not reset when the enemy goes inactive, so it
		// resumes from where it stopped.
		attackTimer -= Time.deltaTime;
		if (attackTimer <= 0f)
		{
			Attack();
			attackTimer = attackRate;
		}
	}

	public void TakeDamage(Vector3 pos, float damage)
	{
		bool wasAlive = !IsDead;
		_currentHp -= damage;

		// Die fires once, on the hit that takes HP to zero, whether or not the enemy is active.
		if (_currentHp <= 0 && wasAlive)
		{
			_active = false;
			Die();
		}
	}

	private void CheckDeathTimer()
	{
		_deathTimer -= Time.deltaTime;

		if (_deathTimer <= 0)
		{
			var poofGo = Instantiate(poofFx);
			poofGo.transform.position = _transform.position;
			Despawn();
		}
	}
}
