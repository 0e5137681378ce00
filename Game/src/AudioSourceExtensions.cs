using System.Collections;
using UnityEngine;

/// <summary>
/// Helpers for audio sources.
/// </summary>
public static class AudioSourceExtensions
{
    /// <summary>
    /// Lowers the volume to zero over duration seconds, then stops the source and puts its volume
    /// back for the next clip.
    /// </summary>
    public static IEnumerator FadeOut(this AudioSource source, float duration)
    {
        float startVolume = source.volume;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            source.volume = startVolume * Mathf.Clamp01(1f - elapsed / duration);
            yield return null;
        }
        source.Stop();
        source.volume = startVolume;
    }
}
