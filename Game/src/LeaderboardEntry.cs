using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a leaderboard: rank, player name and score, with a highlight for the player's own
/// row and a flare when that row is a new best.
/// </summary>
public class LeaderboardEntry : MonoBehaviour
{
    [SerializeField] private Text rankText;
    [SerializeField] private Text nameText;
    [SerializeField] private Text scoreText;
    [SerializeField] private GameObject playerHighlight;
    [SerializeField] private GameObject newHighScoreFlare;

    public int Rank
    {
        set { rankText.text = value.ToString(); }
    }

    public string PlayerName
    {
        set { nameText.text = value; }
    }

    public int Score
    {
        set { scoreText.text = value.ToString(); }
    }

    /// <summary>
    /// Marks the row as the player's own.
    /// </summary>
    public void SetPlayerHighlight()
    {
        playerHighlight.SetActive(true);
    }

    /// <summary>
    /// Marks the row's score as the player's new best.
    /// </summary>
    public void SetNewHighScoreFlare()
    {
        newHighScoreFlare.SetActive(true);
    }

    /// <summary>
    /// Empties the row and takes off its highlight and flare.
    /// </summary>
    public void Clear()
    {
        rankText.text = "";
        nameText.text = "";
        scoreText.text = "";
        playerHighlight.SetActive(false);
        newHighScoreFlare.SetActive(false);
    }
}
