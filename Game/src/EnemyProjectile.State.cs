using UnityEngine;

/// <summary>
/// The projectile's flight: its position, velocity and the gravity that pulls a bomb down.
/// </summary>
public partial class EnemyProjectile
{
    private Vector3 projPos;
    private Vector3 velocity;
    private Vector3 gravity;
}
