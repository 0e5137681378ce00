using UnityEngine;

/// <summary>
/// The ball's particle effects: the burst where it lands.
/// </summary>
public class GolfParticleController : MonoBehaviour
{
    public ParticleSystem landingEffect;

    /// <summary>
    /// Moves the landing burst to the point and plays it from the start.
    /// </summary>
    public void PlayLanding(Vector3 position)
    {
        landingEffect.transform.position = position;
        landingEffect.Play();
    }
}
