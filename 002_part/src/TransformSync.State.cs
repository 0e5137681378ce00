using UnityEngine;

/// <summary>
/// The last position sent and the samples received of a remote player.
/// </summary>
public partial class TransformSync
{
    /// <summary>
    /// The position last sent; the local player sends again only once it is moveThreshold away.
    /// </summary>
    Vector3 lastPosition;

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
