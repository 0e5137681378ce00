/*
 * Runs a looping ambiance on its own source from Start. A second looping source plays runner music
 * only when asked, and stopping it goes through FadeOut over 0.5 seconds.
 */
using UnityEngine;

public class HoleSoundController : SoundController
{
    public AudioClip holeAmbiance;
    private AudioSource holeAmbianceSource;

    public AudioClip runnerMusic;
    private AudioSource runnerMusicSource;

    private void Start()
    {
        PlayHoleAmbiance();

        // The source is created here and nowhere else, so PlayRunnerMusic and StopRunnerMusic must
        // not be called before Start has run.
        runnerMusicSource = gameObject.AddComponent<AudioSource>();
        runnerMusicSource.loop = true;
        runnerMusicSource.playOnAwake = false;
    }

    /// <summary>
    /// Adds the looping source on the first call; later calls play the same source again.
    /// </summary>
    public void PlayHoleAmbiance()
    {
        if (!holeAmbianceSource)
        {
            holeAmbianceSource = gameObject.AddComponent<AudioSource>();
        }
        holeAmbianceSource.loop = true;
        holeAmbianceSource.playOnAwake = false;
        holeAmbianceSource.clip = holeAmbiance;
        holeAmbianceSource.Play();
    }

    public void StopHoleAmbiance()
    {
        // Stop keeps the source and its clip, so PlayHoleAmbiance can start the ambiance again.
        holeAmbianceSource.Stop();
    }

    public void PlayRunnerMusic()
    {
        runnerMusicSource.clip = runnerMusic;
        runnerMusicSource.Play();
    }

    public void StopRunnerMusic()
    {
        StartCoroutine(runnerMusicSource.FadeOut(0.5f));
    }
}
