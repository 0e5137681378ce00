/*
 * Tracks a matchmaking ticket's value, its expiry and whether it has been used.
 */
using System;

namespace TelreRex.Matchmaking
{
    [Serializable]
    public class MatchmakingTicket
    {
        public static readonly double TicketDurationSeconds = 120;
        public string TicketValue { get; set; }
        public DateTime ExpirationDate { get; set; }
        public bool IsConsumed { get; set; } = false;

        public bool HasExpired()
        {
            // Compares against local time, so ExpirationDate must be local too;
            // TicketDurationSeconds is not applied here.
            return ExpirationDate < DateTime.Now;
        }
    }
}
