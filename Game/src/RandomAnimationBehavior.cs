/*
 * On entering an animator state, sets an integer parameter to a random value from 0 to
 * numberOfAnimations minus 1.
 */
using UnityEngine;

public class RandomAnimationBehavior : StateMachineBehaviour
{
    public string integerName;
    public int numberOfAnimations;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(integerName, Random.Range(0, numberOfAnimations));
    }
}
