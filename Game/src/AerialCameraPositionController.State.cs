using UnityEngine;

/// <summary>
/// Where the aerial camera is heading.
/// </summary>
public partial class AerialCameraPositionController
{
    /// <summary>
    /// The point ResetToTarget found above the target; ResetPosition moves the camera towards it.
    /// </summary>
    private Vector3 resetPosition;
}
