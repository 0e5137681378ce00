using System;

namespace TelreRex.Matchmaking
{
    /// <summary>
    /// Where to connect once a match is found, plus the ticket the server expects on arrival.
    /// </summary>
    [Serializable]
    public class MatchmakingSearchResult
    {
        public string GameID { get; set; }   // The LobbyID of the game to connect to.
        public string ServerIPV4Address { get; set; }    // The IPv4 Address of the server to connect to.
        /// <summary>
        /// Unsigned, so a negative port cannot be represented; valid ports still only reach 65535.
        /// </summary>
        public uint ServerPort { get; set; } // The port of the server to connect to.
        public MatchmakingTicket MatchmakingTicket { get; set; } // The ticket to represent your spot on the server we're sending you to.
    }
}
