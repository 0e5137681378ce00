using TelreRex.Data;
using System.Collections.Generic;
using UnityEngine;

public partial class BallBehaviour : MonoBehaviour
{

	/// <summary>
	/// Per-club launch and spin tuning. Only forwardVel and loftVel are ever set here.
	/// </summary>
	public struct ClubPhysicsProto
	{
		public float forwardVel;
		public float loftVel;
		public float accuracyModifier;
		public float topSpinModifier;
		public float backSpinModifier;
		public float extraDamp;
	}

	public ClubPhysicsProto currentClubProto;

	/// <summary>
	/// The amount the ball velocity should decrease when hitting a surface
	/// </summary>
	public float bounceDamp;

	/// <summary>
	/// The threshold for the ball velocity to stop moving on rough terrain
	/// </summary>
	public float stopThreshold;

	/// <summary>
	/// The amount the ball velocity should decrease on the green. High values here will cause ball to slow down faster, low values cause it to slow down slower
	/// </summary>
	public float greenFriction;

	/// <summary>
	/// Threshold for the ball velocity to stop moving on the green
	/// </summary>
	public float putStopThreshold;

	public float sliceWeight;
	public float greenContourWeight;

	#region BOOLS
	private bool hasBounced = false;
	private bool inFlight = false;
	private bool inPut = false;
	private bool inHole = false;
	#endregion


	private float currentPhysicsTimer;

	[HideInInspector] // we still need this member and all it's functionality, but we don't want/need to fill it out in the GUI
	public GolfTerrain currentTerrain;

	public GolfParticleController golfParticleController;
	private GamePlayer gamePlayer;


	private Transform defaultParent;
	private bool onMovingPlatform = false;


	public List<EnemyNinjaBehavior> enemyListRef;

    [Header("Ball Abilities")]
    [SerializeField]
    private BallAbilityController _ballAbilityController;

	private bool isRolling;
	private float spinTimer;
	public bool waitForEndShot;

	/// <summary>
	/// Fixed step length. UpdateGolfPhysics sets it again every frame, so changing it here alone
	/// has no lasting effect.
	/// </summary>
	private float physicsStep = 0.008f;

    /// <summary>
    /// Use Bounciness of ball instead of terrain.
    /// </summary>
    public bool BouncyBall { get; private set; }

	// Use this for initialization
	void Start ()
	{
        gamePlayer = this.GetGamePlayer();

		// The ball's spawn position is recorded before any shot moves it.
		startingPos = this.transform.position;
		inFlight = false;
		inPut = false;

		// initializing some legacy member variables
		this.currentClubProto.forwardVel = 150f;
		this.currentClubProto.loftVel = 115f;

		this.defaultParent = this.transform.parent;

    }


	// this is our physics update method - it moves the ball in the air and bounces it on the ground, moves it on the green if it's supposed to, etc.
	void Update()
	{
		// in changed parent Props
		if(onMovingPlatform)
		{
			RaycastHit hitInfo;

			Vector3 ballPos = transform.position;
			// Casting down from 5 units above the ball keeps the ray from starting inside the
			// ground.
			ballPos.y += 5f;

			if(Physics.Raycast(ballPos, Vector3.down, out hitInfo)) // raycast downwards from the ball position - will call the ground if it's there
			{
				MovingTerrainController movingTerrainController = hitInfo.collider.GetComponent<MovingTerrainController>();
				if(movingTerrainController) // if there's terrain beneath us
				{
					Vector3 moveTowards = transform.position;

					if(movingTerrainController.Forward)
					{
						moveTowards += movingTerrainController.speed * movingTerrainController.direction * Time.deltaTime;
					}
					else
					{
						moveTowards += movingTerrainController.speed * (movingTerrainController.direction * -1f) * Time.deltaTime;
					}

					transform.position = moveTowards;
				}
			}
		}
	}

	/// <summary>
	/// Steps the physics of the ball in-air. Advances position by velocity times step, then
	/// gravity times step, then checks for collision, and applies damping/sliding if necessary
	/// </summary>
	/// <returns>The flight physics.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="vel">Vel.</param>
	/// <param name="step">Step.</param>
	public BallStepResult StepFlightPhysics(Vector3 pos, Vector3 vel, float step, bool simulateRolling = false, bool forceRoll = false)
	{
		BallStepResult stepResult = new BallStepResult();
		// Each call moves one step of physicsStep regardless of the step argument; step only sets
		// how far ahead the ray checks for a hit.
		if (!isRolling && !forceRoll)
		{
			pos += (vel * physicsStep);
			vel += gravity * physicsStep;

			/* similar to Physics.RaycastAll, but instead of allocating a new array everytime it's called, 
			 * uses a predefined one and returns the number of collisions detected (dynamic collisions are fine) */
			Ray testRay = new Ray(pos, vel * (step + 0.001f));
			// A new array is allocated on every call, and any hits past the tenth are dropped.
			RaycastHit[] hits = new RaycastHit[10];
			int hitCount = Physics.RaycastNonAlloc(testRay, hits);
			if (hitCount > 0)
			{
				int hitIndex = 0;
				int indexOfLowest = 0;
				float minDist = Mathf.Infinity;
				while (hitIndex < hitCount)
				{
					// The loop skips layer 9; when every hit is on layer 9, hit 0 stays and the
					// test below filters it out.
					if (hits[hitIndex].distance < minDist && hits[hitIndex].transform.gameObject.layer != 9)
					{
						indexOfLowest = hitIndex;
						minDist = hits[hitIndex].distance;
					}

					hitIndex++;
				}

				// A hit counts as a contact when it is within this step's travel plus a 0.5
				// margin, which is about the ball's radius.
				if (hits[indexOfLowest].distance < vel.magnitude * (step + 0.001f) + 0.5f && hits[indexOfLowest].transform.gameObject.layer != 9)
				{
					GolfTerrain terrain = hits[indexOfLowest].transform.gameObject.GetComponent<GolfTerrain>();
					
					if(hits[indexOfLowest].distance < 0.5f)
					{
						// Pulls the ball back along its path so it does not end up inside the
						// surface.
						pos -= vel.normalized * (0.5f - hits[indexOfLowest].distance);
					}
					
					float currentBounceDamp = bounceDamp;
					if (terrain != null)
					{
						currentBounceDamp = terrain.GetTerrainDamp();
						stepResult.terrain = terrain;
					}

                    if(BouncyBall)
                    {
                        // A bouncy ball ignores the terrain's damping and uses a fixed 0.6.
                        currentBounceDamp = 0.6f;
                    }
					vel = Vector3.Reflect(vel, hits[indexOfLowest].normal);
					
					// damping is done after reflection because it's applied to both the parallel and perpindicular parts of our reflected velocity - if it were before, we would need to break it up and apply them seperately

					// the bounce damp for this club type is subtracted 
					currentBounceDamp -= currentClubProto.extraDamp; // the extra damp here can be used to add or lose a bounce based on the type of club, e.g. if it's a low power club (which is 25 * number from interval [0,1])
					// The club's extra damping could make the value negative, which would flip the
					// velocity, so it is clamped at zero.
					if(currentBounceDamp < 0f)
					{
						currentBounceDamp = 0f;
					}
					
					vel *= currentBounceDamp;
					stepResult.bounced = true;

					// apply spin
					vel += ballSpin;
					
					// this "if" is a catch all where instead of the ball congregating and bouncing a couple times before rolling across the ground,
					//   it just stops and begins rolling at the first bounce. Could augment this with a slope threshold, but right now it's not a problem.
					if(vel.y < 12f)
					{
						if(simulateRolling)
						{
							isRolling = true;
                            if (BouncyBall) BouncyBall = false;
						}
						else
						{
							stepResult.shouldStop = true;
						}
					}
				}
			}
			else if (simulateRolling)
			{
				// Only runs when nothing was hit this step: any live ninja within 10 units takes
				// 100 damage and the ball bounces off it horizontally.
				foreach (EnemyNinjaBehavior enemyNinja in enemyListRef)
				{
					if (!enemyNinja.IsDead())
					{
						Vector3 distance = enemyNinja.transform.position - pos;
						if (distance.magnitude < 10f)
						{
							enemyNinja.TakeDamage(-distance.normalized * 150, 100, false);
							distance.y = 0;
							vel = Vector3.Reflect(vel, distance.normalized);
							vel *= .4f;
							if (vel.y < 0)
							{
								vel.y = vel.y * -0.5f;
							}
							stepResult.bounced = true;
						}
					}
				}
			}

			// A ball that has fallen off the course is stopped instead of simulated forever.
			if (pos.y < -3000f)
			{
				stepResult.shouldStop = true;
			}
		}
		else if (isRolling || forceRoll)
		{
			pos += (vel * physicsStep);


			RaycastHit hitInfo;

			// The platform check uses the ball's transform, not the pos being stepped, so in
			// prediction it reflects where the ball is now.
			Vector3 ballPos = transform.position;
			ballPos.y += 5f;

			if (Physics.Raycast(ballPos, Vector3.down, out hitInfo))
			{
				MovingTerrainController movingTerrainController = hitInfo.collider.GetComponent<MovingTerrainController>();
				if (movingTerrainController)
				{
					// A step is half its length of real time, so the steps of a frame carry the ball
					// as far as the platform moves in that frame.
					if (movingTerrainController.Forward)
					{
						pos += movingTerrainController.speed * movingTerrainController.direction * (physicsStep / 2);
					}
					else
					{
						pos += movingTerrainController.speed * (movingTerrainController.direction * -1f) * (physicsStep / 2);
					}
				}
			}
			else
			{
				// No ground under the ball ends the roll.
				stepResult.shouldStop = true;
			}

			// Casting from 3 units above the new position snaps the rolling ball onto the surface,
			// 0.5 above it.
			Ray testRay = new Ray(pos + Vector3.up * 3, -Vector3.up);
			RaycastHit[] hits = new RaycastHit[10];
			int hitCount = Physics.RaycastNonAlloc(testRay, hits);
			if (hitCount > 0)
			{
				int hitIndex = 1;
				int indexOfLowest = 0;
				float minDist = hits[0].distance;
				while (hitIndex < hitCount)
				{
					if (hits[hitIndex].distance < minDist)
					{
						indexOfLowest = hitIndex;
						minDist = hits[hitIndex].distance;
					}
					hitIndex++;
				}

				Vector3 normal = hits[indexOfLowest].normal;
				pos = hits[indexOfLowest].point + Vector3.up * 0.5f;

				GolfTerrain terrain = hits[indexOfLowest].transform.gameObject.GetComponent<GolfTerrain>();

				// Friction defaults to 10 on colliders that have no GolfTerrain.
				float frix = 10f;
				if (terrain != null)
				{
					// On the green the ball slows by its own greenFriction.
					frix = terrain.terrainType == GolfTerrain.TerrainType.GREEN ? greenFriction : terrain.GetTerrainFriction();
					stepResult.terrain = terrain;
				}

				vel.y = 0;
				// Friction is a constant slowdown against the direction of travel. On a still
				// ball, normalized gives zero, so it does nothing.
				vel -= vel.normalized * physicsStep * frix;

				// apply slope
				vel += normal * physicsStep * 45;


				if (spinTimer > 0f)
				{
					vel += ballSpin * physicsStep;
					spinTimer -= physicsStep;
				}
			}

			// The ball stops under putStopThreshold on the green and under stopThreshold elsewhere;
			// a spin that is still running keeps the ball moving even below the stop threshold.
			float threshold = stepResult.terrain != null && stepResult.terrain.terrainType == GolfTerrain.TerrainType.GREEN ? putStopThreshold : stopThreshold;
			if (vel.magnitude < threshold && spinTimer <= 0f)
			{
				stepResult.shouldStop = true;
				// The ball then follows any moving platform under it in Update.
				onMovingPlatform = true;
			}
		}
		stepResult.pos = pos;
		stepResult.vel = vel;

		return stepResult;
	}



	public void UpdateGolfPhysics()
	{
		// Time runs twice as fast as real time. Example: at 60 fps one frame adds about 0.033,
		// which is four steps of 0.008.
		currentPhysicsTimer += (Time.deltaTime * 2);
		physicsStep = .008f;
		while(currentPhysicsTimer >= physicsStep)
		{
			currentPhysicsTimer -= physicsStep; // decrement the accumulated time by the time between physics steps
			if(inHole)
			{
				transform.position -= (Vector3.up * physicsStep * 10);
			}
			else if(inFlight || inPut)
			{
				// Always simulates rolling, so a real shot switches into roll mode instead of
				// stopping at the first soft bounce.
				BallStepResult physicsStepResult = StepFlightPhysics(transform.position, velocity, physicsStep, true);
				transform.position = physicsStepResult.pos;
				velocity = physicsStepResult.vel;
				
				if(!isRolling) // if we're not relegated to regular rolling (which is after a bounce), then we can be influenced by side gravity and wind
				{
					wind = windForce;
					if(_ballAbilityController.Ability == BallAbilities.WindResist)
                    {
						wind = (windForce.magnitude * (1 - _ballAbilityController.AbilityValue)) * windForce.normalized;
                    }
					velocity += wind * physicsStep;
					 

					velocity = velocity + sliceAccel * physicsStep;
					
					// Every bounce is passed to the ability controller, which only explodes while
					// its bounce count is zero.
					if(physicsStepResult.bounced == true)
                    {
                        _ballAbilityController.BallBounce();
                    }
					if(physicsStepResult.bounced == true && hasBounced == false)
					{
						hasBounced = true;
					}

					if(physicsStepResult.terrain != null)
					{
						currentTerrain = physicsStepResult.terrain;
						currentTerrain.OnTerrainCollision(gamePlayer, transform.position, velocity.magnitude);
					}


					transform.Rotate(rotationSpeed * physicsStep); // this makes the ball spin around its axis as it goes through the air
				}
				else
				{
					if(physicsStepResult.terrain != null)
					{
						currentTerrain = physicsStepResult.terrain;
						if(physicsStepResult.terrain.terrainType == GolfTerrain.TerrainType.WATER)
						{
							currentTerrain.OnTerrainCollision(gamePlayer, transform.position, velocity.magnitude);
						}
					}

					// turn ball in direction of physics velocity
					transform.forward = velocity.normalized;
					// spin the ball mesh
					Transform bigBallMeshTransform = GeneralFunctions.SearchHierarchy(this.transform, "Ball_SmallDimples_Skelmesh");
					bigBallMeshTransform.transform.Rotate(velocity.magnitude * physicsStep * Vector3.right * 40);
				}

				if(physicsStepResult.shouldStop)
				{
					StopBall();
				}
			}
		}
	}

	public GolfTerrain GetCurrentTerrain()
	{
		RaycastHit hitInfo = new RaycastHit();
		int distBelow = 256;

		if(Physics.Raycast(transform.position, Vector3.down, out hitInfo, distBelow))
		{
			var terrain = hitInfo.collider.GetComponent<GolfTerrain>();

			// The raycast only fills currentTerrain when it is empty; otherwise the last stored
			// terrain is returned.
			if(currentTerrain == null)
			{
				currentTerrain = terrain;
			}
		}
		
		
		return currentTerrain;
	}

	
	/// <summary>
	/// Calculates the starting ball velocity by taking a power parameter and a
	/// direction (flattened onto the ground plane), using the current club parameters.
	/// </summary>
	/// <returns>The starting ball velocity.</returns>
	/// <param name="power">Power.</param>
	/// <param name="direction">Direction.</param>
	public Vector3 CalculateStartingBallVelocity(float power, Vector3 direction)
    {
		direction.y = 0f;
        Vector3 retVel = direction.normalized * currentClubProto.forwardVel * power;
        retVel.y = currentClubProto.loftVel * power;
        return retVel;
    }

    public Vector3 CalculateStartingBallVelocity(float power, Vector3 direction, ClubPhysicsProto proto)
    {
        direction.y = 0f;
        Vector3 retVel = direction.normalized * proto.forwardVel * power;
        retVel.y = proto.loftVel * power;
        return retVel;
    }

    /// <summary>
    /// The terrain argument is unused, and only the launch velocities are set.
    /// </summary>
    public ClubPhysicsProto SetupProto(float forward, float loft, float terrain)
	{
		ClubPhysicsProto proto = new ClubPhysicsProto();
		proto.forwardVel = forward;
		proto.loftVel = loft;

		return proto;
	}

	public void SetupCurrentClubParams(float forwardVel, float loft, float terRelease)
	{
		currentClubProto.forwardVel = forwardVel;
		currentClubProto.loftVel = loft;

	}
	/// <summary>
	/// Launches the ball into flight, with slice from the accuracy and spin applied on landing
	/// </summary>
	/// <param name="power">Power.</param>
	/// <param name="accuracy">Accuracy.</param>
	/// <param name="direction">Direction.</param>
	public void HitBall(float power, float accuracy, Vector3 direction, float powerPercent, float spin)
	{
		if(!inFlight)
		{
			inFlight = true;
			onMovingPlatform = false;
			velocity = CalculateStartingBallVelocity(power, direction);
			// powerPercent only scales the loft, so a partial swing flies lower but keeps its
			// forward speed.
			velocity.y *= powerPercent;

			sliceAccel = Vector3.Cross(direction, Vector3.up);

			float multiplier = 0f;
			float dir = 1f;
			float accuracyMag = Mathf.Abs(accuracy);
			if(accuracy < 0f)
				dir = -1f;

			// Piecewise slice: the 0 to 0.2 band weighs 2x, 0.2 to 0.6 weighs 4x, and above 0.6
			// weighs 1x. Example: 0.7 gives modifier * (0.1 + 1.6 + 0.4) = 2.1x.
			if(accuracyMag > 0.6f)
			{
				multiplier += (currentClubProto.accuracyModifier * (accuracyMag - 0.6f));
				accuracyMag = 0.6f;
			}

			if(accuracyMag > 0.2f)
			{
				multiplier += currentClubProto.accuracyModifier * (accuracyMag - 0.2f) * 4f;
				accuracyMag = 0.2f;
			}

			if(accuracyMag > 0f)
			{
				multiplier += currentClubProto.accuracyModifier * accuracyMag * 2f;
			}

			// Slower shots still slice at 30% or more; the full slice applies from speed 250
			// upward.
			float powMod = Mathf.Clamp(velocity.magnitude / 250f, 0.3f, 1f);

			sliceAccel *= multiplier * dir * powMod;


			// Spin pushes the ball for half a second per unit of spin once it is rolling.
			spinTimer = Mathf.Abs(spin) * 0.5f;
			
			if(spin > 0)
			{
				ballSpin = direction * (spin * currentClubProto.topSpinModifier);
			}
			else
			{
				ballSpin = direction * (spin * currentClubProto.backSpinModifier);
			}
			
			hasBounced = false;
			rotationSpeed.x = 140;
		}
	}

	public void PutBall(float power, float accuracy, Vector3 direction)
	{
		if(!inPut)
		{
			inPut = true;
			onMovingPlatform = false;
			isRolling = true;
			// The putt skips flight and starts rolling right away, and the slice is added to it
			// once instead of over time.
			velocity = direction * puttingVelocity.z * power;
			sliceAccel = Vector3.Cross(direction, Vector3.up);
			sliceAccel *= accuracy * velocity.magnitude * 0.25f;
			velocity += sliceAccel;
			transform.rotation = Quaternion.LookRotation(velocity);
		}
	}

	public void StopBall()
	{
		inFlight = false;
		inPut = false;
		isRolling = false;
		velocity = Vector3.zero;
		rotationSpeed.x = 0;
		rotationSpeed.z = 0;
		ballSpin = Vector3.zero;
		waitForEndShot = true;
		_ballAbilityController.ResetAbilies();
	}

	

	public void InHole()
	{
		inHole = true;
	}

	public bool InFlight()
	{
		return inFlight;
	}

	public bool InPut()
	{
		return inPut;
	}

	public Vector3 PredictNextBounce()
	{
		Vector3 pos = this.transform.position;
		Vector3 vel = this.velocity;


		// With simulateRolling false, a soft landing sets shouldStop but not bounced, so the loop
		// runs until bounced or 1000 steps.
		BallStepResult step = StepFlightPhysics(pos, vel, 0.032f);

		int attempts = 0;

		while(!step.bounced && attempts < 1000)
		{
			attempts += 1;
			step = StepFlightPhysics(step.pos, step.vel, 0.032f);

		}


		return step.pos;

	}

	public Vector3 PredictFirstBounce(float pow, Vector3 dir)
	{
		Vector3 pos = this.transform.position;
		Vector3 vel = this.CalculateStartingBallVelocity(pow, dir);


		BallStepResult step = StepFlightPhysics(pos, vel, 0.032f);

		int attempts = 0;

		while(!step.bounced && attempts < 1000)
		{
			attempts += 1;
			step = StepFlightPhysics(step.pos, step.vel, 0.032f);

		}


		return step.pos;
	}

	public void SetLocation(Vector3 v)
	{
		this.transform.position = v;
	}

	public Vector3 GetVelocity()
	{
		return velocity;
	}

	public void ActivateBouncyBall()
    {
		this.BouncyBall = true;
    }
}
