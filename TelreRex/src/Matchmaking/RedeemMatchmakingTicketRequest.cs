/*
 * Sends a player's ticket with a lobby ID so the ticket can be redeemed.
 */
using System;

namespace TelreRex.Matchmaking
{
    [Serializable]
    public class RedeemMatchmakingTicketRequest
    {
        public string PlayFabId { get; set; }
        public string LobbyId { get; set; }
        public MatchmakingTicket Ticket { get; set; }
    }
}
