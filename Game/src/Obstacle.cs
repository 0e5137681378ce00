using UnityEngine;

/// <summary>
/// This class will determine how the player will interact with obstacles
/// </summary>
public class Obstacle : MonoBehaviour {

	private RunningController runningController;
	private RunningBehavior runNinja;
	
	//This is to set the obstacle size, so that its drawn properly in game with the physics layer
	//Example would be a wall obstacle, might set height 2, depth 4, width 1. So player can avoid depth
	//but cant jump over it
	public float depth = 5, height = 5;
	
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
			runNinja = runningController.GetMainNinja().GetComponent<RunningBehavior>();
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Nothing to hit until the local player's runner is known.
		if (!runNinja)
		{
			return;
		}
		
		// Hit test uses the runner's pivot, with a fixed 2-unit width and depth/height from the
		// fields.
		float ninZ = runNinja.transform.position.z;
		float ninX = runNinja.transform.position.x;
		float ninY = runNinja.transform.position.y;
		
		// Check to see if ninja is in the location of this object
		if ( ninZ > transform.position.z-(depth/2) && ninZ < transform.position.z+(depth/2)
		     && ninX > transform.position.x - 1 && ninX < transform.position.x+1
		     && ninY < transform.position.y + height)
		{
			// Only a falling jump is spared
			if (!runNinja.IsJumping() || runNinja.GetYVelocity() > 0f)
			{
				// Cease all movement ninja
				runNinja.Die();
			}
		}
		
		
		
	}
	
	
	/// <summary>
	/// Draw a border around the obstacle for debugging
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		// Draw a translucent magenta cube at the transform position
		Gizmos.color = new Color(0.8f, 0, 0.8f, 0.3f);

		// This makes it so the height and depth of the cube match the values in this class
		Vector3 objPos = transform.position;
		// The gizmo is lifted by half the height because the obstacle's pivot sits at its base.
		objPos.y += height / 2f;
		// Gizmo width is 10 while the hit test uses only 2, so the drawn box is wider than the
		// kill zone.
		Gizmos.DrawCube(objPos, new Vector3(10, height, depth));

	}
	
}
