using UnityEngine;

/// <summary>
/// The last position sent and the samples received of a remote player.
/// </summary>
public partial class TransformSync
{
    /// <summary>
    /// The position last sent; the local player sends again once it is moveThreshold away or has
    /// turned from lastRotation.
    /// </summary>
    Vector3 lastPosition;

    /// <summary>
    /// The rotation last sent, in Euler angles.
    /// </summary>
    Vector3 lastRotation;

    /// <summary>
    /// One received sample of a remote player.
    /// </summary>
    private partial class TimedPosition
    {
        public Vector3 position;
        /// <summary>
        /// Euler angles.
        /// </summary>
        public Vector3 rotation;
    }
}
