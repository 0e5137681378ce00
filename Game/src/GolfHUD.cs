using UnityEngine;

/// <summary>
/// The golf controls on screen while the local player is golfing.
/// </summary>
public class GolfHUD : MonoBehaviour
{
    /// <summary>
    /// Brings the HUD on screen with its way-in animation.
    /// </summary>
    public void ShowHUD()
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().SetTrigger("TransIn");
    }
}
