/// <summary>
/// Plays the ballHit clip on the inherited source and stays silent when no clip is assigned.
/// </summary>
public class TerrainSoundController : SoundController
{
    public UnityEngine.AudioClip ballHit;

    public void PlayBallHit()
    {
        if (!ballHit)
        {
            return;
        }

        audioSource.clip = ballHit;
        audioSource.Play();
    }
}
