/*
 * Carries a player's PlayFab ID and session ticket to request matchmaking.
 */
using System;

namespace TelreRex.Matchmaking
{
    [Serializable]
    public class MatchmakingRequest
    {
        public string PlayFabId { get; set; }
        public string SessionTicket { get; set; }
    }
}
