/*
 * Runs a collectible that spins and bobs in place and, when Pickup is called, awards a coin or a
 * power-up before removing itself. OnEnterGameMode registers the pickup with the local player's
 * RunningController and caches that player's stats and power-up controllers. Start optionally
 * snaps the pickup above the ground and records the resting position that the bobbing in Update
 * oscillates around. Pickup plays the sound, hides the mesh, resolves RANDOM into a concrete type,
 * grants the reward, and destroys the object once the longest of the sound and the particle effect
 * has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// When the ninja collides with a pickup object this component will get accessed.
/// This class will determine how to dispose of the object.
/// </summary>
public partial class PickupController : MonoBehaviour
{
    /// <summary>
    /// Set by Pickup at the same moment the mesh is hidden; the object itself lives on until
    /// DestroyPickup fires.
    /// </summary>
    public bool pickedUp { get; set; }
    
	[Header("Pickup Type")]
    public PickupType type;
    
    private PickupSoundController soundController;
    private RunningController runningController;
    private GameStatsController gameStatsController;
    private PowerupController powerupController;
    
    [Header("Effects")]
    public GameObject powerUpTextPrefab;
    public GameObject uiCoinPrefab;

    private GameObject pickupEffect, coinEffect;

    /// <summary>
    /// Bobbing amplitude: Update sets y to startPos.y + sin((Time.time + bobbingSeed) * 2) *
    /// bobbing, a cycle of about 3.14 seconds. For example, 0.5 moves the pickup from 0.5 below to
    /// 0.5 above its start height.
    /// </summary>
    public float bobbing;
    private float bobbingSeed;

    /// <summary>
    /// When true, Start drops the pickup onto the first collider below it and raises it by height.
    /// </summary>
    [Header("Height Over Ground")] public bool autoSetHeight = true;
    public float height = 5;

    public enum PickupType
    {
        RANDOM,
        COIN,
        INVULNERABLE,
        DOUBLECOINS,
        HEAL,
        SPEEDBOOST,
        LUNARLEAPS,
    }

    /// <summary>
    /// Excluded from the random draw, leaving only the five power-up types.
    /// </summary>
    private readonly HashSet<PickupType> nonRandomPickups = new HashSet<PickupType>
    {
        PickupType.RANDOM,
        PickupType.COIN
    };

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
		    runningController = player.RunningController;
		    // Only the local player's controllers are stored; while they are unset, PickupCoin
		    // skips the stat and Pickup grants no power-up.
		    runningController.RegisterPickup(this);
		    gameStatsController = player.GameStats;
		    powerupController = player.PowerupController;
	    }
    }

    // Use this for initialization
    void Start () 
    {
	    
	    if (gameObject.GetComponent<PickupSoundController>())
	    {
		    soundController = gameObject.GetComponent<PickupSoundController> ();
	    }
	    	    
	    coinEffect = Resources.Load<GameObject>("Effects/Pickups/PRT_Coin_Pickup");
	    pickupEffect = Resources.Load<GameObject>("Effects/Pickups/PRT_Powerup_Pickup");

	    if(autoSetHeight){
		    RaycastHit groundHit;
		    // Raycast on all layers; with no hit, the position is left unchanged.
		    if(Physics.Raycast(transform.position, Vector3.down, out groundHit, Mathf.Infinity))
		    {
			    Vector3 newpos = groundHit.point;
			    newpos.y += height;
			    transform.position = newpos;
		    }
	    }
	    
	    // Captured after the ground snap so bobbing centres on the adjusted height rather than the
	    // placed one.
	    startPos = transform.position;
    }
	
    // Update is called once per frame
    public void Update () 
    {
	    
	    // spin at constant rate
		transform.Rotate (-rotationSpeed * Time.deltaTime);

        //this will make pickups bob up and down
        transform.position = new Vector3(transform.position.x, startPos.y + ((Mathf.Sin((Time.time + bobbingSeed) * 2)) * bobbing), transform.position.z);
    }

    // For procedurally generated pickups
    public void SeedRotation(float x)
    {
    }

    public void SeedBobbing(float x)
    {
	    // Phase offset in seconds for the bob, so pickups with different seeds rise and fall at
	    // different times.
	    bobbingSeed = x;
    }
    
    public void Pickup () {
	    
		// Requires a PickupSoundController on this object, because soundController is only
		// assigned when one exists.
		float pickupLength = soundController.PickupSoundLength ();
		
	    soundController.PlayPickup ();
	    
	    gameObject.GetComponent<MeshRenderer>().enabled = false;

	    pickedUp = true;
	    
		// The destroy delay is the longest of the sound and the chosen particle effect; for
		// example, a 0.4 s sound with a 1.0 s coin effect keeps the object for 1.0 s.
		float timer = pickupLength;
		
	    if (type == PickupType.RANDOM)
	    {
		    // RANDOM is replaced in the field itself, so the outcome is fixed from here on.
		    type = RandomizePickup();
	    }

	    if (type == PickupType.COIN)
	    {
		    PickupCoin();
		    
		    if (timer < coinEffect.GetComponent<ParticleSystem>().main.duration)
		    {
			    timer = coinEffect.GetComponent<ParticleSystem>().main.duration;
		    }
		    
		    Instantiate(coinEffect, transform);
	    }
	    else
	    {
		    // Without a PowerupController, no power-up is granted and no effect spawns, so the
		    // delay stays at the sound length.
		    if(powerupController != null)
		    {
			    powerupController.SetPower(type);
		    
			    if (timer < pickupEffect.GetComponent<ParticleSystem>().main.duration)
			    {
				    timer = pickupEffect.GetComponent<ParticleSystem>().main.duration;
			    }
			    Instantiate(pickupEffect, transform);		    
		    }
	    }
	    
	    StartCoroutine(DestroyPickup(timer));
    }

    private PickupType RandomizePickup()
    {
	    Array values = Enum.GetValues(typeof(PickupType));
	    List<PickupType> possiblePickups = new List<PickupType>();

	    foreach (var p in values)
	    {
		    if (!nonRandomPickups.Contains((PickupType) p))
		    {
			    possiblePickups.Add((PickupType) p);
		    }
	    }

	    System.Random random = new System.Random();
	    // Uniform over the remaining five types, one in five each.
	    return possiblePickups[random.Next(possiblePickups.Count)];
    }
    
    private IEnumerator DestroyPickup(float time)
    {
	    yield return new WaitForSeconds(time);
	    
	    Destroy(this.gameObject);
    }

	private void PickupCoin()
	{
		if (gameStatsController)
		{
			gameStatsController.IncCoinsCollected();
		}
		
		//Add a coin to the UI on top of the player
		GameObject popcorn = GameObject.Find("Popcorn");
		// Spawns the UI coin at half scale under the object named Popcorn, which must exist in the
		// scene.
		GameObject coin = Instantiate(uiCoinPrefab, popcorn.transform);
		coin.transform.localScale = new Vector3(.5f, .5f, .5f);
		
		if (coin.GetComponent<Animator>())
		{
			coin.GetComponent<Animator>().SetTrigger("PlayerPopcorn");
		}

		if (coin.GetComponent<UICoinController>())
		{
			coin.GetComponent<UICoinController>().Die(1);
		}

	}
}
