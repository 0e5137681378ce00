using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how a daily challenge round went: the prize won, or that there was none; a won prize is
/// opened from it.
/// </summary>
public class DailyChallengeResultPopup : MonoBehaviour
{
    [SerializeField] private Text resultText;
    [SerializeField] private Text rewardText;
    private bool hasWon;

    public CloudScriptFunctions.EndGameResult EndGameResult
    {
        set
        {
            resultText.text = value.HasWon ? "Challenge complete!" : "Challenge failed";
            rewardText.text = value.RewardID ?? "";
            hasWon = value.HasWon;
        }
    }

    /// <summary>
    /// The popup's button: closes it, and after a won challenge opens the prize chest on the chest
    /// screen.
    /// </summary>
    public void ButtonClick()
    {
        FindObjectOfType<LoadingUI>().HideDailyChallengeResult();
        if (hasWon)
        {
            FindObjectOfType<MainController>().TransitionToChestScreen(MainController.ChestType.DAILY_CHALLENGE);
        }
    }
}
