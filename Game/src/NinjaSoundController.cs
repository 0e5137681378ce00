/*
 * Plays a character's movement, hit and attack clips. Slide, jump, die and get-hit each have a
 * single clip, while footsteps and attacks are picked at random from lists. Everything but
 * footsteps uses the inherited audioSource, so each clip cuts off the previous one. Footsteps get
 * their own source so they never stop those clips.
 */
using System.Collections.Generic;
using UnityEngine;

public class NinjaSoundController : SoundController
{
    [Header("Sounds")] public AudioClip slide;
    public AudioClip jump;
    public AudioClip die;
    public AudioClip getHit;
    /// <summary>
    /// footstepPitch and footstepVolume are copied into the footstep source only when the first
    /// PlayFootstep creates it. Later changes to either field have no effect on that source.
    /// </summary>
    [Range(0, 3)] public float footstepPitch = 1f;
    [Range(0, 1)] public float footstepVolume = 1f;


    [Header("Footstep Sounds")] public List<AudioClip> footsteps;
    private AudioSource _footstepSource;


    [Header("Attack Sounds")]
    public List<AudioClip> attackHit;

    public List<AudioClip> attackMiss;

    public void PlaySlide()
    {
        if (!slide)
        {
            return;
        }

        audioSource.clip = slide;
        audioSource.Play();
    }

    public void PlayJump()
    {
        if (!jump)
        {
            return;
        }

        audioSource.clip = jump;
        audioSource.Play();
    }

    public void PlayDie()
    {
        if (!die)
        {
            return;
        }

        audioSource.clip = die;
        audioSource.Play();
    }

    public void PlayAttackHit()
    {
        // Guards the pick on an empty list. Random.Range with ints excludes the upper bound, so
        // with 4 clips the index is 0 to 3.
        if (attackHit.Count == 0)
        {
            return;
        }

        int index = Random.Range(0, attackHit.Count);
        AudioClip clip = attackHit[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    /// <summary>
    /// The swing's sound, picked from attackMiss; PlayAttackHit has the sounds of a landed attack.
    /// </summary>
    public void PlayAttack()
    {
        if (attackMiss.Count == 0)
        {
            return;
        }

        int index = Random.Range(0, attackMiss.Count);
        AudioClip clip = attackMiss[index];
        audioSource.clip = clip;
        audioSource.Play();
    }

    public void PlayFootstep()
    {
        if (!_footstepSource)
        {
            _footstepSource = gameObject.AddComponent<AudioSource>();
            _footstepSource.loop = false;
            _footstepSource.playOnAwake = false;
            _footstepSource.pitch = footstepPitch;
            _footstepSource.volume = footstepVolume;
        }

        // The footstep source is created even when the list is empty. With no clips it just stays
        // idle.
        if (footsteps.Count == 0)
        {
            return;
        }

        int index = Random.Range(0, footsteps.Count);
        AudioClip clip = footsteps[index];
        _footstepSource.clip = clip;
        _footstepSource.Play();
    }

    public void PlayGetHit()
    {
        if (!getHit)
        {
            return;
        }

        audioSource.clip = getHit;
        audioSource.Play();
    }
}
