using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how a daily challenge round went: the prize won, or that there was none. The round then
/// ends as any round does; a won prize chest is held in the menu's chest slots.
/// </summary>
public class DailyChallengeResultPopup : MonoBehaviour
{
    [SerializeField] private Text resultText;
    [SerializeField] private Text rewardText;

    public CloudScriptFunctions.EndGameResult EndGameResult
    {
        set
        {
            resultText.text = value.HasWon ? "Challenge complete!" : "Challenge failed";
            rewardText.text = value.RewardID ?? "";
        }
    }

    /// <summary>
    /// The popup's button: closes it, back to the round's recap.
    /// </summary>
    public void ButtonClick()
    {
        FindObjectOfType<LoadingUI>().HideDailyChallengeResult();
    }
}
