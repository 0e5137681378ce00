/*
 * Relays chest open and close calls to the assigned MatchmakingController, which must be set
 * before either is called.
 */
using UnityEngine;

public class MatchmakingChestController : MonoBehaviour
{
    [Header("References")]
    public MatchmakingController matchmakingController;

    public void Open()
    {
        matchmakingController.ChestOpened();
    }

    public void Close()
    {
        matchmakingController.ChestClosed();
    }
}
