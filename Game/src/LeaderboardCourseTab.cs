using UnityEngine;

/// <summary>
/// A hole's tab on the rank screen; its key is the hole number of the leaderboard it opens.
/// </summary>
public class LeaderboardCourseTab : MonoBehaviour
{
    public int LeaderboardKey;
}
