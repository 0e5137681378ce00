/*
 * Plays one music track at a time on the AudioSource found on its own GameObject. Before
 * switching, it runs a 1.5-second FadeOut on the current track.
 */
using System.Collections;
using UnityEngine;

public class MusicController : MonoBehaviour
{
    private const float FadeDuration = 1.5f;

    [SerializeField] private AudioClip titleScreenTrack;
    [SerializeField] private AudioClip mainMenuTrack;

    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlayTitleScreenTrack()
    {
        StartCoroutine(FadeToNewTrack(FadeDuration, titleScreenTrack));
    }

    public void PlayMainMenuTrack()
    {
        StartCoroutine(FadeToNewTrack(FadeDuration, mainMenuTrack));
    }

    public void FadeOut(float duration)
    {
        StartCoroutine(_audioSource.FadeOut(duration));
    }

    private IEnumerator FadeToNewTrack(float duration, AudioClip newTrack)
    {
        if (_audioSource.isPlaying)
        {
            // Asking for the track already playing does nothing, so that track is not restarted.
            if (newTrack == _audioSource.clip)
            {
                yield break;
            }

            yield return StartCoroutine(_audioSource.FadeOut(duration));
        }

        // This also waits one frame when nothing was playing, so a new track always starts a frame
        // after the request.
        yield return null;
        _audioSource.clip = newTrack;
        _audioSource.Play();
    }
}
