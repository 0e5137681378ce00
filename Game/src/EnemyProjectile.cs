/*
 * Moves an enemy projectile each frame and damages the local player's runner when it comes close.
 * OnEnterGameMode caches the local player and its main runner. LaunchProjectile arms the
 * projectile, and Update then moves it: rocks fly straight, while bombs follow a gravity arc that
 * bounces off the ground. ExplodeBomb applies distance-based damage, spawns an effect and
 * deactivates the object. Update dereferences the cached runner, so the game-mode event must reach
 * the local player before any projectile is launched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EnemyProjectile damages the player when it gets close to them.
/// 
/// </summary>
public partial class EnemyProjectile : MonoBehaviour
{	
	/// <summary>
	/// Chooses the motion model in Update and LaunchProjectile: ROCK flies straight, BOMB follows a
	/// gravity arc and bounces.
	/// </summary>
	public ProjectileType type;
	/// <summary>
	/// Rock launch speed, multiplied by the raw dir, so a non-unit dir also changes the rock's
	/// speed.
	/// </summary>
	private float speed = 100f;
	/// <summary>
	/// Set by LaunchProjectile and cleared by ExplodeBomb; Update does nothing while it is false.
	/// </summary>
	private bool active = false;
	private RunningBehavior runNinja;
	private RunningController runningController;
	private GamePlayer gamePlayer;
	private bool projectorAdded = false;

	// Bomb
	private float bombTimer = 2f;
	private bool bombFuse = false;
	/// <summary>
	/// Makes ExplodeBomb run once per launch; LaunchProjectile resets it only for bombs.
	/// </summary>
	private bool bombExploded = false;
	
	/// <summary>
	/// Ground bounces since launch; Update explodes a bomb on the fifth one.
	/// </summary>
	private int bounces = 0;

	public enum ProjectileType {
        ROCK,
        BOMB
    }

	private SoundController soundController;

	public EnemyProjectile()
	{
		// Only the bomb branch of Update applies this gravity.
		gravity = new Vector3(0f, -100f, 0f);
	}
	
	private void OnEnable()
	{
		EventManager.OnEnterGameMode += OnEnterGameMode;
	}

	private void OnDisable()
	{
		EventManager.OnEnterGameMode -= OnEnterGameMode;
	}

	private void OnEnterGameMode(GamePlayer player)
	{
		if (player.IsLocalPlayer())
		{
			gamePlayer = player;
			runningController = player.RunningController;
			runNinja = runningController.GetMainNinja().GetComponent<RunningBehavior>();
		}
	}
	
    // Start is called before the first frame update
    void Start()
    {		
	    soundController = GetComponent<SoundController>();
    }

    // Update is called once per frame
    void Update()
    {
		if (!active || gamePlayer.IsGameOver)
			return;
		
		if (type == ProjectileType.ROCK)
		{
			projPos += velocity * Time.deltaTime;
			transform.position = projPos;
		}
		else if (type == ProjectileType.BOMB)
		{
			float timestep;
			// Bomb physics runs at three times real time, while bombTimer below still counts real
			// seconds.
			timestep = Time.deltaTime * 3.0f;
			projPos += velocity * timestep;

			velocity += gravity * timestep;

			if (velocity.y < 0f)
			{
				RaycastHit groundHit;
				int groundLayerMask = 1 << 8; // ground layer
				// Only while falling: casts down against layer 8 and bounces when the ground is
				// nearer than 6 units.
				if (Physics.Raycast(projPos, Vector3.down, out groundHit, Mathf.Infinity, groundLayerMask) && groundHit.distance < 6f)
				{
					bounces++;
					// Mirrors velocity about the ground normal and keeps 70% of it, then lifts the
					// bomb clear; for example, ground 4 units below gives a lift of 2.5, leaving
					// the bomb 6.5 above it.
					velocity = Vector3.Reflect(velocity, groundHit.normal);
					velocity *= 0.7f;
					projPos.y += 6f - groundHit.distance + 0.5f;
				}
			}				
			transform.position = projPos;
			
			// Five bounces (more than 4) end the flight before the fuse runs out.
			if (bounces > 4)
			{
				ExplodeBomb();
			}

			// Real-time fuse, set to 5 seconds by LaunchProjectile.
			bombTimer -= Time.deltaTime;
			if (bombTimer < 0f)
			{
				if (bombExploded == false)
				{
					ExplodeBomb();
				}
			}
				
		}
		

		// Applies to both types: within 20 units of the runner's waist, the projectile explodes
		// and deals 1 more damage on top of whatever ExplodeBomb dealt. For example, a bomb 15
		// units away deals 1 there plus 1 here.
		Vector3 distToEnemy = runNinja.GetWaistPosition() - transform.position;

		if (distToEnemy.magnitude < 20f)
		{
			ExplodeBomb();
			runNinja.TakeDamage(1, transform.position);
			transform.gameObject.SetActive(false);
		}
		 
    }

    public void OnParentDeath()
    {
	    // Detonates a bomb whose fuse has not run out when its owner dies; rocks are left alone.
	    if (type == ProjectileType.BOMB && bombTimer > 0f)
	    {
		    ExplodeBomb();
	    }
    }

    public void LaunchProjectile(Vector3 dir)
    {

	    if (type == ProjectileType.ROCK)
	    {
		    active = true;
		    projPos = transform.position;
		    velocity = dir * speed;
		    bounces = 0;
	    }
	    else if (type == ProjectileType.BOMB)
	    {
		    active = true;
		    bounces = 0;
		    projPos = transform.position;
		    // The heading is normalized to 80 units, then the vertical component is overwritten
		    // with 110 for a fixed upward lob.
		    velocity = (dir.normalized) * 80f;
		    velocity.y = 110f;
		    bombExploded = false;
		    gameObject.SetActive(true);
		    bombTimer = 5f;
		    
	    }

	    // A bomb's SoundController must be a BombSoundController, otherwise the cast throws.
	    if (soundController && type == ProjectileType.BOMB)
	    {
		    ((BombSoundController) soundController).PlayFuse();
	    }
    }

    private void ExplodeBomb()
    {
	    // Guard so damage, effect and sounds happen once until the next bomb launch.
	    if (bombExploded == false)
	    {
		    // hit
			Vector3 distToEnemy = runNinja.GetWaistPosition() - transform.position;
			// Bomb-only falloff: under 10 units deals 2, under 50 deals 1, and farther deals none;
			// rocks skip this and only get the effect.
			if (distToEnemy.magnitude < 10f && type == ProjectileType.BOMB)
			{
				runNinja.TakeDamage(2, transform.position);
			}
			else if (distToEnemy.magnitude < 50f && type == ProjectileType.BOMB)
			{
				runNinja.TakeDamage(1, transform.position);
			}

			// The effect is parented to this object's parent, so the projectile needs one, and the
			// effect stays after the projectile is deactivated.
			GameObject boom = Instantiate(Resources.Load<GameObject>("Effects/Enemies/PRT_Gopher_Bomb_Explosion"), transform.parent.transform);
			boom.transform.position = transform.position;
			boom.GetComponent<ParticleSystem>().Play();

			bombExploded = true;
			gameObject.SetActive(false);
			active = false;

			if (soundController && type == ProjectileType.BOMB)
			{
				((BombSoundController) soundController).PlayExplode();
				((BombSoundController) soundController).StopFuse();
			}
	    }
    }

    /// <summary>
    /// Waits the given seconds, then destroys the whole GameObject, not just this component.
    /// </summary>
    private IEnumerator DelayedDelete(float time)
    {
	    yield return new WaitForSeconds(time);
	    
	    Destroy(this.gameObject);
    }

}
