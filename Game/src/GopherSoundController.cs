/*
 * Plays throw, enter, exit, taunt and death clips. All but the taunt share the inherited
 * audioSource, so each replaces the last. The taunt plays on tauntSource, so it can overlap them.
 * A missing clip logs an error and plays nothing.
 */
using UnityEngine;

public class GopherSoundController : SoundController
{
    [SerializeField, Header("Sounds")] private AudioClip throwSound;
    [SerializeField] private AudioClip enterSound;
    [SerializeField] private AudioClip exitSound;
    [SerializeField] private AudioClip tauntSound;
    [SerializeField] private AudioClip deathSound;

    /// <summary>
    /// No code creates this source. It must be assigned in the Inspector, or PlayTaunt fails when
    /// it sets the clip.
    /// </summary>
    [SerializeField, Header("Extra Sources")]
    private AudioSource tauntSource;


    public void PlayThrow()
    {
        if (!throwSound)
        {
            Debug.LogError("Throw sound is missing");
            return;
        }

        audioSource.clip = throwSound;
        audioSource.Play();
    }

    public void PlayEnter()
    {
        if (!enterSound)
        {
            Debug.LogError("Enter sound is missing");
            return;
        }

        audioSource.clip = enterSound;
        audioSource.Play();
    }

    public void PlayExit()
    {
        if (!exitSound)
        {
            Debug.LogError("Exit sound is missing");
            return;
        }

        audioSource.clip = exitSound;
        audioSource.Play();
    }

    public void PlayTaunt()
    {
        if (!tauntSound)
        {
            Debug.LogError("Taunt sound is missing");
            return;
        }

        tauntSource.clip = tauntSound;
        tauntSource.Play();
    }

    public void PlayDeath()
    {
        if (!deathSound)
        {
            Debug.LogError("Death sound is missing");
            return;
        }

        audioSource.clip = deathSound;
        audioSource.Play();
    }
}
