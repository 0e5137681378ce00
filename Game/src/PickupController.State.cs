using UnityEngine;

/// <summary>
/// The pickup's spin and the place it bobs around.
/// </summary>
public partial class PickupController
{
    /// <summary>
    /// Degrees per second about each axis.
    /// </summary>
    public Vector3 rotationSpeed;

    private Vector3 startPos;
}
