/*
 * Fills the daily challenge info panel in Start. The prize labels come from the player's current
 * challenge. A leaderboard of up to 20 global entries is fetched asynchronously, and each entry
 * with a nonzero score becomes a row created under the content parent, with the local player's row
 * highlighted.
 */
using TelreRex.Data;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;

public class DailyChallengeInfoDisplay : MonoBehaviour
{
    [SerializeField] private Transform leaderboardContentParent;
    [SerializeField] private LeaderboardEntry leaderboardEntry;
    [SerializeField] private TextMeshProUGUI objectiveText;
    [SerializeField] private TextMeshProUGUI firstPrizeText;
    [SerializeField] private TextMeshProUGUI secondPrizeText;

    private const string DailyChallengeLeaderboardKey = "DailyChallengeScore";

    private LeaderboardData _leaderboardData;

    private void Start()
    {
        var currentChallenge = DataStore.LocalPlayerData.DailyChallenge;
        var courseData = DataStore.ResortData.Resorts.Find(r => r.ID == currentChallenge.ResortID)
            .Holes.Find(h => h.ID == currentChallenge.HoleID);

        firstPrizeText.text = TextUtil.AddSpaceBetweenWords(currentChallenge.FirstRewardID);
        secondPrizeText.text = TextUtil.AddSpaceBetweenWords(currentChallenge.SecondRewardID);

        _leaderboardData = FindObjectOfType<LeaderboardData>();
        _leaderboardData.ClearCache();
        _leaderboardData.GetLeaderboardEntries(DailyChallengeLeaderboardKey, LeaderboardData.LeaderboardType.Global,
            20, (entries) =>
        {
            // A null list means the fetch failed, so the leaderboard stays empty.
            if (entries == null)
            {
                Debug.LogError("Failed to load daily challenge leaderboard data");
                return;
            }

            // The offset turns zero-based leaderboard positions into ranks that start at 1. Once
            // any entry with a score of zero is met, the offset drops to 0 for every later entry.
            // Example: entries at positions 0 and 1 with scores 500 and 300 show as ranks 1 and 2.
            int positionOffset = 1;
            foreach (var entry in entries)
            {
                var isLocalPlayer = entry.PlayFabId == PlayFabManager.PlayFabId;
                if (entry.StatValue == 0)
                {
                    positionOffset = 0;
                }

                // Entries with a score of zero get no row.
                if (entry.StatValue != 0)
                {
                    CreatePlayerRanking(entry.Position + positionOffset, entry.DisplayName, entry.StatValue, isLocalPlayer);
                }
            }
        });
    }

    private void CreatePlayerRanking(int rank, string playerName, int score, bool isPlayer)
    {
        // Each row is a new copy of the template entry, parented under the content transform, so
        // rows build up in the order the entries arrive.
        var entry = Instantiate(leaderboardEntry, leaderboardContentParent);
        entry.Rank = rank;
        entry.PlayerName = playerName;
        entry.Score = score;

        if (isPlayer)
        {
            entry.SetPlayerHighlight();
        }
    }
}
