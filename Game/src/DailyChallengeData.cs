using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using TelreRex.DailyChallenge;

/// <summary>
/// Daily challenge definitions read from JSON, and the prize rule for a finished round.
/// </summary>
public class DailyChallengeData
{
    public enum DailyChallengePrizeResult
    {
        FirstPrize,
        SecondPrize,
        Nothing
    }

    public const string DailyChallengeDataKey = "DailyChallengeData";
    public const string CurrentDailyChallengeKey = "CurrentDailyChallenge";

    public List<DailyChallenge> DailyChallenges { get; private set; }

    public static DailyChallengeData CreateFromJson(string json)
    {
        return new DailyChallengeData()
        {
            DailyChallenges = JsonConvert.DeserializeObject<List<DailyChallenge>>(json)
        };
    }

    /// <summary>
    /// Only MakePar objectives pay out. Under par gives first prize and exactly par gives second;
    /// for example, on a par 4, 3 strokes wins first prize, 4 wins second and 5 wins nothing.
    /// </summary>
    public static DailyChallengePrizeResult GetDailyChallengeResult(GameStatsController stats)
    {
        DailyChallenge currentChallenge = DataStore.LocalPlayerData.DailyChallenge;

        if (currentChallenge.ObjectiveType == DailyChallengeObjective.MakePar)
        {
            int playerStrokes = stats.Strokes;
            // Throws a NullReferenceException if the challenge's resort or hole is not found in
            // ResortData.
            TelreRex.Data.Hole playedHole = DataStore.ResortData.Resorts.Find(r => r.ID == currentChallenge.ResortID).Holes.Find(h => h.ID == currentChallenge.HoleID);

            if (playerStrokes < playedHole.Par)
                return DailyChallengePrizeResult.FirstPrize;

            else if (playerStrokes == playedHole.Par)
                return DailyChallengePrizeResult.SecondPrize;
        }
        return DailyChallengePrizeResult.Nothing;
    }
}
