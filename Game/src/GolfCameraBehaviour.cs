using System.Collections;
using UnityEngine;

/// <summary>
/// The golf camera's effects: a shake when a hit lands.
/// </summary>
public class GolfCameraBehaviour : MonoBehaviour
{
    /// <summary>
    /// Moves the camera by up to magnitude in random directions each frame for duration seconds,
    /// then puts it back where it was. With fadeOut the shake weakens to nothing by the end.
    /// </summary>
    public IEnumerator Shake(float duration, float magnitude, bool fadeOut)
    {
        Vector3 restPosition = transform.localPosition;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            float strength = fadeOut ? magnitude * (1f - elapsed / duration) : magnitude;
            transform.localPosition = restPosition + Random.insideUnitSphere * strength;
            elapsed += Time.deltaTime;
            yield return null;
        }
        transform.localPosition = restPosition;
    }
}
