/*
 * Plays the assigned buttonTap clip on the shared audioSource, or nothing when no clip is
 * assigned.
 */
using UnityEngine;

public class GeneralSoundController : SoundController
{
    public AudioClip buttonTap;
    
    public void PlayButtonTap()
    {
        if (!buttonTap)
        {
            return;
        }
        audioSource.clip = buttonTap;
        audioSource.Play();
    }
}
