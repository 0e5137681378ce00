/*
 * Passes a powerup button press to the local player's powerup controller, or does nothing when
 * there is no local player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupButtonController : MonoBehaviour {

    public void UsePowerup()
    {
        GamePlayer me = GamePlayerManager.LocalPlayer;

        if( me == null ) return;

        me.PowerupController.UsePower();
    }
}
