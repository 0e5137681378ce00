/*
 * Base that supplies the non-looping audioSource subclasses play on. Start adds it, or
 * AssignAudioSource does earlier, and each call adds a new component.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    [HideInInspector] public AudioSource audioSource;

    protected virtual void Start()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
    }

    public void AssignAudioSource()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
    }
}
