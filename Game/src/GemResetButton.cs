using TMPro;
using UnityEngine;

/// <summary>
/// The gem button beside a chest countdown: shows how many gems skip the wait. Its click is
/// wired to the chest button controller's OnGemResetButtonClicked.
/// </summary>
public class GemResetButton : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI gemCostText;

    /// <summary>
    /// The gems the skip costs now, shown on the button.
    /// </summary>
    public int GemCost
    {
        set { gemCostText.text = value.ToString(); }
    }
}
