using System;
using TelreRex.Data;

namespace TelreRex.DailyChallenge
{
    /// <summary>
    /// Objectives for daily challenges
    /// </summary>
    public enum DailyChallengeObjective
    {
        MakePar, KillEnemies
    }

    /// <summary>
    /// Class used to represent a daily challenge
    /// </summary>
    [Serializable]
    public class DailyChallenge
    {
        public int ID;
        public string Name;
        /// <summary>
        /// Must match a Resort.ID, and HoleID a Hole.ID within it, for the challenge to be found.
        /// </summary>
        public int ResortID; // resort where daily challenge takes place
        public int HoleID; // hole where daily challenge takes place
        public DailyChallengeObjective ObjectiveType;
        /// <summary>
        /// Reward ids are ItemIds; the second one applies to the second completion only.
        /// </summary>
        public string FirstRewardID; // id of the item to award for first completion of challenge
        public string SecondRewardID; // id of the item to award for second completion of challenge

        public DailyChallenge() {}
        
        public DailyChallenge(int id, string name, int resortID, int holeID, DailyChallengeObjective objectiveType, string firstRewardID, string secondRewardID)
        {
            ID = id;
            Name = name;
            ResortID = resortID;
            HoleID = holeID;
            ObjectiveType = objectiveType;
            FirstRewardID = firstRewardID;
            SecondRewardID = secondRewardID;
        }
    }
}
