using System;

namespace TelreRex.Data
{
    /// <summary>
    /// Class used to represent an unlockable chest
    /// </summary>
    [Serializable]
    public class Chest : Item
    {
        /// <summary>
        /// Start of unlocking; open time is this plus MinutesToOpen, e.g. 10:00 plus 30 gives
        /// 10:30.
        /// </summary>
        public DateTime UnlockedTime { get; set; } // the time this chest started to unlock
        public int MinutesToOpen; // how many minutes it takes to unlock this chest
        public bool Unlocking; // whether this chest has been unlocked yet or not

        public Chest() {}
        public Chest(int minutes, bool unlocking)
        {
            MinutesToOpen = minutes;
            Unlocking = unlocking;
        }
    }
}
