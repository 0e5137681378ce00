/*
 * Plays a chest's thud or open clip by loading it into the shared audioSource and starting it, so
 * starting one replaces the other; a missing clip logs an error and plays nothing.
 */
using UnityEngine;

public class ChestSoundController : SoundController
{
    public AudioClip thudSound;
    public AudioClip openSound;

    /* Play the chests thud sound   */
    public void PlayThud()
    {
        if (!thudSound)
        {
            Debug.LogError("Thud sound is missing");
            return;
        }
        audioSource.clip = thudSound;
        audioSource.Play();
    }

    /* Play the chests open sound   */
    public void PlayOpen()
    {
        if (!openSound)
        {
            Debug.LogError("Open sound is missing");
            return;
        }
        audioSource.clip = openSound;
        audioSource.Play();
    }
}
