/*
 * Carries an error text and the player name after a ticket is redeemed.
 */
using System;

namespace TelreRex.Matchmaking
{
    [Serializable]
    public class RedeemMatchmakingTicketResponse
    {
        public string Error { get; set; }
        public string PlayerName { get; set; }
    }
}
