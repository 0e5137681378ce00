using UnityEngine;

/// <summary>
/// The ball's flight state and the forces on it.
/// </summary>
public partial class BallBehaviour
{
    /// <summary>
    /// Where the ball was when it spawned.
    /// </summary>
    private Vector3 startingPos;

    private Vector3 velocity;

    /// <summary>
    /// Sideways push of a hook or slice, added to the velocity every step of the flight.
    /// </summary>
    private Vector3 sliceAccel;

    /// <summary>
    /// Added to the velocity on each bounce, and while spinTimer runs once the ball rolls.
    /// </summary>
    private Vector3 ballSpin;

    /// <summary>
    /// Degrees per second the ball turns about its own axes in the air.
    /// </summary>
    private Vector3 rotationSpeed;

    /// <summary>
    /// The wind that acted on the last step of the flight.
    /// </summary>
    private Vector3 wind;

    /// <summary>
    /// Acceleration of the ball in the air, downwards.
    /// </summary>
    [SerializeField]
    private Vector3 gravity = new Vector3(0f, -32f, 0f);

    /// <summary>
    /// Speed of a full putt along its direction, in z.
    /// </summary>
    [SerializeField]
    private Vector3 puttingVelocity = new Vector3(0f, 0f, 100f);

    /// <summary>
    /// The hole's wind as an acceleration: MainController.WindStrength, blowing towards
    /// MainController.WindDirection degrees clockwise from the world's forward axis.
    /// </summary>
    private Vector3 windForce
    {
        get { return Quaternion.Euler(0f, MainController.WindDirection, 0f) * Vector3.forward * MainController.WindStrength; }
    }
}
