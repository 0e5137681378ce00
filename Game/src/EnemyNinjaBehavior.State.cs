using UnityEngine;

/// <summary>
/// The enemy's movement state: where it was placed, and the velocities of its run, hit knockback
/// and death slide.
/// </summary>
public partial class EnemyNinjaBehavior
{
    /// <summary>
    /// Where the enemy stood when it was registered; RunningController spawns it when the runner
    /// comes near this point.
    /// </summary>
    public Vector3 startingPos;

    private Vector3 velocity;
    private Vector3 hitVelocity;
    private Vector3 deathVelocity;

    /// <summary>
    /// The facing when the attack preparation began.
    /// </summary>
    private Vector3 prepAngle;
}
