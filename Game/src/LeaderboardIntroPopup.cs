/*
 * Shows the local leaderboard for the current hole. Show finds the LeaderboardData component,
 * clears its cache, shows the hole name and asks for up to 10 entries for the statistic
 * "resortID_holeID_score". The callback adds one row per nonzero score through
 * CreatePlayerRanking. That method records the local player's row as scrollTarget, so the list can
 * then be scrolled to centre on it.
 */
using UnityEngine;
using UnityEngine.UI;
using TelreRex.Data;

public class LeaderboardIntroPopup : MonoBehaviour
{
    [SerializeField] private Transform leaderboardContentParent;
    [SerializeField] private LeaderboardEntry leaderboardEntry;
    [SerializeField] private Text holeNameText;
    [SerializeField] private ScrollRect scrollRect;

    private LeaderboardData _leaderboardData;
    private RectTransform scrollTarget;

    #region Interface

    public void Show()
    {
        _leaderboardData = FindObjectOfType<LeaderboardData>();
        _leaderboardData.ClearCache();

        // If either Find matches nothing it returns null, and the next member access throws.
        Hole hole = DataStore.ResortData.Resorts.Find(r => r.ID == MainController.CourseInfo.resortID).Holes.Find(h => h.ID == MainController.CourseInfo.holeID);
        holeNameText.text = hole.Name;

        string statisticName = $"{MainController.CourseInfo.resortID}_{MainController.CourseInfo.holeID}_score";

        _leaderboardData.GetLeaderboardEntries(statisticName, LeaderboardData.LeaderboardType.Local, 10, entries =>
        {
            if(entries == null)
            {
                Debug.LogError("Failed to load leaderboard data");
                return;
            }

            // PlayFab positions are zero-based, so adding 1 gives displayed ranks. Once a
            // zero-score entry is seen, the offset drops to 0 for every later entry. For example,
            // positions 0, 1, 2 with scores 5, 0, 3 give rows ranked 1 and 2, and the zero entry
            // is skipped.
            int positionOffset = 1;

            foreach(PlayFab.ClientModels.PlayerLeaderboardEntry e in entries)
            {
                bool isPlayer = e.PlayFabId == PlayFabManager.PlayFabId;

                if(e.StatValue == 0)
                {
                    positionOffset = 0;
                }

                if(e.StatValue != 0) CreatePlayerRanking(e.Position + positionOffset,  e.DisplayName, e.StatValue, isPlayer);
            }

            if(scrollTarget)
            {
                // Scroll list to player
                Canvas.ForceUpdateCanvases();

                RectTransform contentRT = leaderboardContentParent.GetComponent<RectTransform>();
                Vector2 contentPosition = contentRT.anchoredPosition;
                float halfViewportHeight = scrollRect.GetComponent<RectTransform>().rect.height / 2;

                // Content offset is the gap between content and target in the scroll view's space,
                // less half the scroll view's height, so the target sits in the middle of the view.
                contentPosition.y = (scrollRect.transform.InverseTransformPoint(contentRT.position).y - scrollRect.transform.InverseTransformPoint(scrollTarget.position).y) - halfViewportHeight;
                contentRT.anchoredPosition = contentPosition;
            }
        });
    }

    void CreatePlayerRanking(int rank, string playerName, int score, bool isPlayer)
    {
        LeaderboardEntry entry = Instantiate(leaderboardEntry, leaderboardContentParent);
        entry.Rank = rank;
        entry.PlayerName = playerName;
        entry.Score = score;

        if(isPlayer)
        {
            entry.SetPlayerHighlight();
            // If several entries match the player, the last one becomes the scroll target.
            scrollTarget = entry.GetComponent<RectTransform>();
        }
    }

    #endregion
}
