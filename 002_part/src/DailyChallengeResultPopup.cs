using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how a daily challenge round went: the prize won, or that there was none.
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
}
