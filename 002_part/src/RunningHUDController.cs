using UnityEngine;
using TelreRex.Data;

/// <summary>
/// Forwards on-screen button presses to the local player's running behaviour.
/// </summary>
public class RunningHUDController : MonoBehaviour
{
    private RunningBehavior runningBehavior;

    private void OnEnable()
    {
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }
    
    private void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    /// <summary>
    /// Only the local player's behaviour is kept; buttons do nothing useful before game mode is
    /// entered.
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
        runningBehavior.PlayAttack();
        // Tutorial steps advance only after the real action has run.
        if (runningBehavior.golfController.isTutorial)
        {
            runningBehavior.golfController.tutorialController.AttackPushed();
        }
    }

    public void Jump()
    {
        runningBehavior.Jump();

        if (runningBehavior.golfController.isTutorial)
        {
            runningBehavior.golfController.tutorialController.JumpPushed();
        }
    }

    public void Throw()
    {
        runningBehavior.Throw();
    }
}
