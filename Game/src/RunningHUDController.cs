/*
 * Routes the on-screen attack, jump and throw buttons to the local player's running behaviour, and
 * tells the tutorial about attack and jump presses while a tutorial is running.
 */
using UnityEngine;
using TelreRex.Data;

public class RunningHUDController : MonoBehaviour
{
    private RunningBehavior runningBehavior;

    private void OnEnable()
    {
        // Subscribed only while enabled, so a player entering game mode while the HUD is disabled
        // is not captured.
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }
    
    private void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    /// <summary>
    /// Only the local player's behaviour is kept; buttons do nothing before game mode is entered.
    /// </summary>
    private void OnEnterGameMode(GamePlayer player)
    {
        if (player.IsLocalPlayer())
        {
            runningBehavior = player.RunningBehavior;
        }
    }

    public void Attack()
    {
        if (!runningBehavior)
        {
            return;
        }
        runningBehavior.PlayAttack();
        if (runningBehavior.golfController.isTutorial)
        {
            runningBehavior.golfController.tutorialController.AttackPushed();
        }
    }

    public void Jump()
    {
        if (!runningBehavior)
        {
            return;
        }
        runningBehavior.Jump();

        if (runningBehavior.golfController.isTutorial)
        {
            runningBehavior.golfController.tutorialController.JumpPushed();
        }
    }

    public void Throw()
    {
        if (!runningBehavior)
        {
            return;
        }
        // Throw presses are not reported to the tutorial.
        runningBehavior.Throw();
    }
}
