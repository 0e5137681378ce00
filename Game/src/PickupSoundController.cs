/*
 * Plays the pickup clip on the inherited source and reports its length in seconds, or 0 when none
 * is assigned.
 */
using UnityEngine;

public class PickupSoundController : SoundController
{
    public AudioClip pickup;

    public void PlayPickup()
    {
        if (!pickup)
        {
            return;
        }

        audioSource.clip = pickup;
        audioSource.Play();
    }


    public float PickupSoundLength()
    {
        return pickup ? pickup.length : 0;
    }
}
