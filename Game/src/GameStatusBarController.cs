using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar at the top of a networked round: each player's strokes, by player number.
/// </summary>
public class GameStatusBarController : MonoBehaviour
{
    /// <summary>
    /// One label per player, at the index of the player's number.
    /// </summary>
    public Text[] playerStrokesTexts;

    public void UpdatePlayerStrokes(int playerNumber, int strokes)
    {
        playerStrokesTexts[playerNumber].text = strokes.ToString();
    }
}
