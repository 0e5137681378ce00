using System.Collections.Generic;
using System.Linq;
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// Attached to the player object. Controls the logic for targeting and
/// instantiating ranged weapons.
/// </summary>
public class RangedAttackController : MonoBehaviour
{
    [Header("References")]
	[SerializeField]
	[Tooltip("Reference to the ranged attack container")]
	private Transform rangedAttackContainer;
	[SerializeField]
	private RunningController runningController;
	private InventoryItem<RangedWeapon> _weapon;
	private Transform _transform;
	/// <summary>
	/// Capacity read once at Start, so a weapon change later is not picked up.
	/// </summary>
	private int _maxCharges;
	private List<EnemyNinjaBehavior> _enemies;
	private List<EnemyController> _enemyControllers;
	private GameObject _currentTarget;
	private GameObject _currentWeaponPrefab;
	public bool HasTarget { get; private set; }

	public float TotalCooldown
	{
		get { return _weapon.CatalogData.Cooldown; }
	}
    public float CooldownTimer { get; private set; }
	public int Charges { get; private set; }
	public bool OnCooldown
	{
		// True whenever any charge is spent, not only while recharging.
		get { return Charges < _maxCharges; }
	}

	public Vector3 TargetLocation
	{
		// Valid only while HasTarget; _currentTarget is otherwise stale or null.
		get { return _currentTarget.transform.position; }
	}
    
    void Start()
    {
	    _weapon = DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon;
	    _maxCharges = _weapon.CatalogData.Charges;
	    _transform = transform;
	    _enemies = runningController.enemies;
	    
	    Charges = _maxCharges;
	    CooldownTimer = _weapon.CatalogData.Cooldown;
	    _currentWeaponPrefab = Resources.Load<GameObject>("WeaponModels/" + _weapon.CatalogData.ItemId);

	    // Snapshot at Start; EnemyController instances spawned later are never scanned.
	    _enemyControllers = FindObjectsOfType<EnemyController>().ToList();
    }

    void Update()
    {
	    // Check if the current target is still within range, update the target
	    // otherwise.
	    CheckTarget();
	    // The check runs first so a stale target is dropped before the scan picks a new one.
	    ScanEnemies();

	    // Handle the logic for cooling down the weapon after all charges are
	    // consumed.
	    if (Charges <= 0)
	    {
		    CooldownWeapon();
	    }
    }

    /// <summary>
    /// Called by player input. It does not make sense to have it in Update
    /// since we want taps to only register an attack. If an update FIELD/PROPERTY
    /// is utilized then a player HOLDING could spam attacks.
    /// </summary>
    public void Attack()
    {
	    // Range is checked again because the target may have moved since this frame's scan.
	    if (!HasTarget || Vector3.Distance(_currentTarget.transform.position, _transform.position) > _weapon.CatalogData.Range)
	    {
		    Debug.Log("No target in range.");
		    return;
	    }

	    if (Charges <= 0)
	    {
		    Debug.Log("Weapon is on cooldown.");
		    return;
	    }

	    GameObject projectile = Instantiate(_currentWeaponPrefab, rangedAttackContainer);
	    RangedWeaponController controller = projectile.GetComponent<RangedWeaponController>();
	    controller.Setup(_weapon, _currentTarget);
	    projectile.transform.position = _transform.position;

	    Charges--;
    }

    /// <summary>
    /// Check if the target is within range, or if the enemies have despawned.
    /// </summary>
    private void CheckTarget()
    {
	    if (!HasTarget)
	    {
		    return;
	    }
	    
	    EnemyNinjaBehavior enemyBehavior = _currentTarget.GetComponent<EnemyNinjaBehavior>();
	    EnemyController enemyController = _currentTarget.GetComponent<EnemyController>();
	    if (enemyBehavior != null)
	    {
		    // With no charges left the target is dropped, and the scan stops retargeting until
		    // recharge.
		    if (Vector3.Distance(_currentTarget.transform.position, _transform.position) > _weapon.CatalogData.Range ||
		        enemyBehavior.IsDead() || Charges <= 0)
		    {
			    Debug.Log("No longer targeting: " + _currentTarget.name);
			    HasTarget = false;
		    }
	    }
	    else if (enemyController != null)
	    {
		    if (Vector3.Distance(_currentTarget.transform.position, _transform.position) > _weapon.CatalogData.Range ||
		        enemyController.IsDead || !enemyController.Active || Charges <= 0)
		    {
			    Debug.Log("No longer targeting: " + _currentTarget.name);
			    HasTarget = false;
		    }
	    }
    }

    /// <summary>
    /// Loop through every enemy in the stage and check if it is the closest
    /// and within range.
    /// </summary>
    private void ScanEnemies()
    {
	    if (Charges <= 0)
	    {
		    return;
	    }

	    // The first enemy in range that beats the current target wins, and break ends the loop, so
	    // this is not a full nearest search.
	    foreach (var enemy in _enemies)
	    {
		    float dist = Vector3.Distance(_transform.position, enemy.transform.position);
		    if (enemy.IsDead())
		    {
			    continue;
		    }
		    
		    if (dist > _weapon.CatalogData.Range)
		    {
			    continue;
		    }

		    if (!HasTarget ||
		        dist < Vector3.Distance(_transform.position, _currentTarget.transform.position))
		    {
			    _currentTarget = enemy.gameObject;
			    HasTarget = true;
			    Debug.Log("Targeting enemy: " + enemy.name);
			    break;
		    }
	    }
	    
	    
	    // The second list can still replace a target picked from the first list if it is closer.
	    foreach (var enemy in _enemyControllers)
	    {
		    float dist = Vector3.Distance(_transform.position, enemy.transform.position);
		    if (enemy.IsDead)
		    {
			    continue;
		    }
		    
		    if (dist > _weapon.CatalogData.Range)
		    {
			    continue;
		    }
		    
		    if (!enemy.Active)
		    {
			    continue;
		    }

		    if (!HasTarget ||
		        dist < Vector3.Distance(_transform.position, _currentTarget.transform.position))
		    {
			    _currentTarget = enemy.gameObject;
			    HasTarget = true;
			    Debug.Log("Targeting enemy: " + enemy.name);
			    break;
		    }
	    }
    }

    private void CooldownWeapon()
    {
	    CooldownTimer -= Time.deltaTime;
	    // Charges refill all at once after the full cooldown; there is no refill per charge.
	    if (CooldownTimer < 0f)
	    {
		    Charges = _maxCharges;
		    CooldownTimer = _weapon.CatalogData.Cooldown;
	    }
    }
}
