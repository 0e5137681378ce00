/*
 * Plays a club's swing clip on the shared audioSource; HasSound reports whether a swing clip is
 * assigned, and PlaySwing does nothing without one.
 */
using UnityEngine;
public class ClubSoundController : SoundController
{
    public AudioClip swing;

    public bool HasSound()
    {
        if (swing)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void PlaySwing()
    {
        if (!swing)
        {
            return;
        }

        audioSource.clip = swing;
        audioSource.Play();
    }
}
