using UnityEngine;

/// <summary>
/// A thrown bomb that flies forward, falls with gravity, bounces on terrain and explodes when the
/// fuse ends or the player gets close.
/// </summary>
public class GopherBombController : MonoBehaviour
{
	[Header("References")]
	[SerializeField]
	private GameObject explodeEffect;
	[SerializeField]
	private BombSoundController soundController;
	
	[Header("Properties")]
	[SerializeField] [Tooltip("X: forward speed, Y: Initial vertical speed")] private Vector2 velocity;
	[SerializeField] private float fuseTime;
	private float _fuse;
	[SerializeField] private int damage;
	[SerializeField] private float range;
	private const float Gravity = -300;

	private Transform _transform;
	private RunningBehavior _player;
	private float _velMod = 1f;

	void Start()
	{
		_transform = transform;
		_fuse = fuseTime;
		_player = GamePlayerManager.LocalPlayer.RunningBehavior;
	}

	void Update()
	{
		UpdatePosition();
		UpdateFuse();
		CheckDistance();
	}

	private void UpdatePosition()
	{
		// Update horizontal position.
		Vector3 pos = _transform.position;
		// Forward speed scales with _velMod, so nearer targets get shorter throws.
		pos += velocity.x * _velMod * _transform.forward * Time.deltaTime;
		pos.y += velocity.y * Time.deltaTime;
		_transform.position = pos;

		// Gravity
		velocity.y += Gravity * Time.deltaTime;

		// Detect if 'below' ground or not (or not quite past yet)
		var hit = new RaycastHit();
		// Bounces when terrain is under 2 units below while falling, or when no terrain is found
		// below at all.
		if (Physics.Raycast(_transform.position, Vector3.down, out hit, 1000, LayerMask.GetMask("Terrain")))
		{
			if ((hit.distance < 2.0f) && (velocity.y < 0))
			{
				Bounce();
			}
		}
		else if (velocity.y < 0)
			Bounce();
	}

	public void SetVelocityMod(float mod)
	{
		_velMod = mod;
	}

	private void UpdateFuse()
	{
		_fuse -= Time.deltaTime;

		if (_fuse <= 0)
		{
			Explode();
		}
	}

	private void Explode()
	{
		var pos = _transform.position;
		float dist = Vector3.Distance(pos, _player.transform.position);

		// Generate explosion harmful fx
		var fx = Instantiate(explodeEffect);
		fx.transform.position = pos;

		// Damage if within range.
		if (dist <= range)
		{
			// Damage only reaches the local player; dist is taken from the bomb's position at the
			// moment it explodes.
			_player.TakeDamage(damage, _transform.position);
		}

		//if there is a sound controller, tell it to play the explode sfx
		if (soundController)
		{
			soundController.PlayExplode();
		}
		
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Keeps 30 percent of speed and always sends it upward; e.g. (10, -20) becomes about (3, 6).
	/// </summary>
	private void Bounce()
	{
		float factor = 0.3f;
		velocity = velocity.magnitude * factor * velocity.normalized;
		velocity.y = Mathf.Abs(velocity.y);
	}

	private void CheckDistance()
	{
		var pTransform = _player.transform;
		// Explodes early within half the blast range, so a close player is always inside the
		// damage radius; a bomb whose fuse ran out this frame has already exploded.
		if (_fuse > 0 && Vector3.Distance(pTransform.position, _transform.position) < range / 2f)
		{
			Explode();
		}
	}
}
