/*
 * Plays an enemy's attack, death or aggro clip on the shared audioSource, each replacing whatever
 * clip that source held; an unassigned clip is skipped without any message.
 */
using UnityEngine;

public class EnemySoundController : SoundController
{
    public AudioClip attack;
    public AudioClip die;
    public AudioClip aggro;

    /* Play the enemies attack sound    */
    public void PlayAttack()
    {
        if (!attack)
        {
            return;
        }
        audioSource.clip = attack;
        audioSource.Play();
    }

    /* Play the enemies death sound     */
    public void PlayDie()
    {
        if (!die)
        {
            return;
        }
        audioSource.clip = die;
        audioSource.Play();
    }

    public void Footstep()
    {

    }

    public void PlayAggro()
    {
        if (aggro)
        {
            audioSource.clip = aggro;
            audioSource.Play();
        }
    }
}
