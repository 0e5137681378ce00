using UnityEngine;
using UnityEngine.UI;


// This class was written to only be used with buttons
public class ButtonSoundController : SoundController
{
    [SerializeField]
    public AudioClip buttonTappedSound;

    protected override void Start()
    {
        base.Start();
        // Falls back to a clip loaded from Resources, so that path must exist in a Resources
        // folder.
        if (!buttonTappedSound)
        {
            buttonTappedSound = Resources.Load<AudioClip>("Audio/Universal/ButtonClick1");
        }
    }

    /* Method which plays the buttonTapped audio clip   */    
    public void PlayButtonTapped()
    {
        // Stays silent if the fallback did not load either.
        if (!buttonTappedSound)
        {
            return;
        }

        audioSource.clip = buttonTappedSound;
        audioSource.Play();
    }
}
