using UnityEngine;

/// <summary>
/// The pickup script runs on every random item, containing properties for
/// what to do with it once it is collided with.
/// </summary>
public partial class PickupBehaviour : MonoBehaviour
{
	/// <summary>
	/// Filled at runtime from the local player, so it is kept out of the Inspector.
	/// </summary>
	[HideInInspector]
	public RunningController runningController;

    public PickupController pickupController { get; private set; }
    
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
	    }
    }
    
    // Use this for initialization
    void Start()
    {
	    if (GetComponent<PickupController>())
	    {
		    pickupController = GetComponent<PickupController>();
	    }
    }

    // Update is called once per frame
    void Update()
    {
	    
        // spin at constant rate
        transform.Rotate(-rotationSpeed * Time.deltaTime);
	    
    }

    /// <summary>
    /// Adds a fixed yaw offset so procedurally placed pickups do not all spin in phase.
    /// </summary>
    public void SeedRotation(float x)
    {
	    transform.Rotate(new Vector3(0, x, 0));
    }
    
}
