/*
 * Carries a player's PlayFab ID and session ticket to cancel matchmaking.
 */
using System;

namespace TelreRex.Matchmaking
{
    [Serializable]
    public class CancellationRequest
    {
        public string PlayFabId { get; set; }
        public string SessionTicket { get; set; }
    }
}
