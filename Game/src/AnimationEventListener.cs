using UnityEngine;

//attached to the ninja character in the scene
public class AnimationEventListener : MonoBehaviour
{
    public RunningBehavior Runner;

    /// <summary>
    /// Called by name from an animation event on the ninja, passing it on to the runner.
    /// </summary>
    public void Footstep()
    {
        Runner.Footstep();
    }
}
