/*
 * Plays a bomb's looping fuse and its explosion. Start adds a second, looping AudioSource for the
 * fuse only when a fuse clip is assigned, so the fuse runs on its own source while the explosion
 * plays on the shared audioSource.
 */
using UnityEngine;

public class BombSoundController : SoundController
{
    public AudioClip bombFuse;
    public AudioClip explode;

    AudioSource fuseSource;

    protected override void Start()
    {
        base.Start();
        if (bombFuse)
        {
            fuseSource = gameObject.AddComponent<AudioSource>();
            fuseSource.loop = true;
            fuseSource.playOnAwake = false;
            fuseSource.clip = bombFuse;
        }
    }

    public void PlayFuse()
    {
        if (!bombFuse)
        {
            Debug.LogError("BombFuse sound is missing");
            return;
        }
        // fuseSource exists only if Start has run with bombFuse already assigned.
        fuseSource.Play();
    }

    public void StopFuse()
    {
        if (bombFuse)
        {
            fuseSource.Stop();
        }
    }

    public void PlayExplode()
    {
        if (!explode)
        {
            Debug.LogError("Explode sound is missing");
            return;
        }
        audioSource.clip = explode;
        audioSource.Play();
    }
}
