using UnityEngine;

/// <summary>
/// The pickup's spin.
/// </summary>
public partial class PickupBehaviour
{
    /// <summary>
    /// Degrees per second about each axis.
    /// </summary>
    public Vector3 rotationSpeed;
}
