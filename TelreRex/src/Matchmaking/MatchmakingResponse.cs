using System;

namespace TelreRex.Matchmaking
{
    /// <summary>
    /// Server reply to a matchmaking request; check Error before reading Result.
    /// </summary>
    [Serializable]
    public class MatchmakingResponse
    {
        public string Error { get; set; }    // Reason for matchmaking request failure, if applicable.
        public MatchmakingSearchResult Result { get; set; }    // The result of the matchmaking request. If [Error] is non-null, this value will also be null.
    }
}
