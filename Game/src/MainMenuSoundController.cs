/*
 * Asks the scene's MusicController for the main-menu track on wake, and plays a screen-transition
 * clip on the shared source.
 */
using UnityEngine;

public class MainMenuSoundController : SoundController
{
    public AudioClip screenTransition;

    private void Awake()
    {
        FindObjectOfType<MusicController>().PlayMainMenuTrack();
    }

    public void PlayTransitionSound()
    {
        if (!screenTransition)
        {
            return;
        }

        audioSource.clip = screenTransition;
        audioSource.Play();
    }
}
