using UnityEngine;

/// <summary>
/// What one step of BallBehaviour.StepFlightPhysics did: the ball's new position and velocity,
/// whether it bounced, whether it should stop, and the terrain it touched (null when none).
/// </summary>
public class BallStepResult
{
    public Vector3 pos;
    public Vector3 vel;
    public bool bounced;
    public bool shouldStop;
    public GolfTerrain terrain;
}
