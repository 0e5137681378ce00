/*
 * Serves as the base for thrown weapons that home in on one enemy and damage it on contact. The
 * attacking side instantiates the weapon prefab and calls Setup with the inventory item and the
 * target. Each Update then steps the weapon toward a point 5 units above the target at the catalog
 * speed. Within DamageRange of that point, it damages whichever enemy component Setup found and
 * destroys itself.
 */
using TelreRex.Data;
using UnityEngine;

/// <summary>
/// Base class for go-kart ranged weapons. Handles logic for moving towards 
/// enemies and damaging them upon colliding.
/// </summary>
public abstract class RangedWeaponController : MonoBehaviour
{
	private InventoryItem<RangedWeapon> _weapon;
	private Transform _transform;
	private Transform _target;
	private RangedAttackController _rangedAttackController;
	/// <summary>
	/// Distance to the aim point below which the weapon hits; MoveTowards never overshoots, so a
	/// target that stops being outrun always ends up inside it.
	/// </summary>
	private const float DamageRange = 5f;
	private EnemyNinjaBehavior _enemyBehavior;
	private EnemyController _enemyController;
	public float WeaponRange
	{
		get { return _weapon.CatalogData.Range; }
	}
	public float WeaponCooldown
	{
		get { return _weapon.CatalogData.Cooldown; }
	}
	public int WeaponCharges
	{
		get { return _weapon.CatalogData.Charges; }
	}
	// Start is called before the first frame update
    void Start()
    {
	    _transform = transform;
    }

    // Update is called once per frame
    void Update()
    {
	    // Null until Setup, and also once the target object is destroyed; in both cases the weapon
	    // stays where it is.
	    if (!_target)
	    {
		    return;
	    }
	    MoveWeapon();
	    CheckTarget();
    }

    public void Setup(InventoryItem<RangedWeapon> weapon, GameObject target)
    {
	    SetWeapon(weapon);
	    SetTarget(target.transform);
	    // Looked up once here; CheckTarget damages the EnemyNinjaBehavior if both components
	    // exist.
	    _enemyBehavior = target.GetComponent<EnemyNinjaBehavior>();
	    _enemyController = target.GetComponent<EnemyController>();
    }
    
    private void SetWeapon(InventoryItem<RangedWeapon> weapon)
    {
	    _weapon = weapon;
    }
    
    private void SetTarget(Transform target)
    {
	    _target = target;
    }

    private void MoveWeapon()
    {
	    Vector3 targetLocation = _target.transform.position;
	    // Aims 5 units above the target's pivot, the same point CheckTarget measures from.
	    targetLocation.y += 5f;
	    // Steps at most catalog Speed times the frame time; for example, Speed 120 at 60 fps moves
	    // 2 units a frame.
	    Vector3 endPoint = Vector3.MoveTowards(_transform.position, targetLocation, _weapon.CatalogData.Speed * Time.deltaTime);
	    _transform.position = endPoint;
    }

    private void CheckTarget()
    {
	    Vector3 targetLocation = _target.transform.position;
	    targetLocation.y += 5f;
	    if (Vector3.Distance(_transform.position, targetLocation) < DamageRange)
	    {
		    if (_enemyBehavior != null)
		    {
			    _enemyBehavior.TakeDamage(_transform.position, _weapon.CatalogData.Damage, false);
		    }

		    else if (_enemyController != null)
		    {
			    _enemyController.TakeDamage(_transform.position, _weapon.CatalogData.Damage);
		    }
		    // Destroyed after reaching range even when the target has neither enemy component.
		    Destroy(gameObject);
	    }
    }
}
