// Stand-in for the game's matchmaking service (its own web service, not rebuilt): it seats a player with a PlayFab session in a two-player lobby with a ticket, takes cancellations, and redeems tickets for the match server.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using TelreRex.Matchmaking;
using UnityEngine;

namespace Matchmaking
{
    /// <summary>
    /// Lobbies and their seats in memory. The session is checked against the PlayFab title; the
    /// client's calls are answered on a later frame, the match server's redemption at once.
    /// </summary>
    public static class MatchmakingService
    {
        /// <summary>Players in one match.</summary>
        private const int SeatsPerLobby = 2;

        private class Seat
        {
            public string PlayFabId;
            public string LobbyId;
            public MatchmakingTicket Ticket;
        }

        private static readonly List<Seat> seats = new List<Seat>();

        /// <summary>Empties every lobby.</summary>
        public static void Reset()
        {
            seats.Clear();
        }

        /// <summary>
        /// Seats the player in a lobby with a free seat, or a new one, with a ticket that expires
        /// after MatchmakingTicket.TicketDurationSeconds (local time). A seat held before is given up.
        /// </summary>
        public static void Search(MatchmakingRequest request, Action<MatchmakingResponse> onResponse)
        {
            var response = new MatchmakingResponse();
            if (!HasSession(request.PlayFabId, request.SessionTicket))
            {
                response.Error = "Invalid session";
            }
            else
            {
                seats.RemoveAll(s => s.PlayFabId == request.PlayFabId);
                string lobbyId = seats.GroupBy(s => s.LobbyId).Where(g => g.Count() < SeatsPerLobby).Select(g => g.Key).FirstOrDefault()
                    ?? Guid.NewGuid().ToString("N");
                var ticket = new MatchmakingTicket
                {
                    TicketValue = Guid.NewGuid().ToString("N"),
                    ExpirationDate = DateTime.Now.AddSeconds(MatchmakingTicket.TicketDurationSeconds)
                };
                seats.Add(new Seat { PlayFabId = request.PlayFabId, LobbyId = lobbyId, Ticket = ticket });
                response.Result = new MatchmakingSearchResult
                {
                    GameID = lobbyId,
                    MatchmakingTicket = new MatchmakingTicket { TicketValue = ticket.TicketValue, ExpirationDate = ticket.ExpirationDate }
                };
            }
            EngineHost.Post(() => onResponse?.Invoke(response));
        }

        /// <summary>Gives up the player's seat; answers null, or the error.</summary>
        public static void Cancel(CancellationRequest request, Action<string> onAnswer)
        {
            string error = null;
            if (!HasSession(request.PlayFabId, request.SessionTicket))
            {
                error = "Invalid session";
            }
            else if (seats.RemoveAll(s => s.PlayFabId == request.PlayFabId) == 0)
            {
                error = "No matchmaking search for this player";
            }
            EngineHost.Post(() => onAnswer?.Invoke(error));
        }

        /// <summary>
        /// The match server's call: the ticket of the player's seat in that lobby, unexpired and not
        /// redeemed before, is redeemed; the answer carries the player's display name.
        /// </summary>
        public static RedeemMatchmakingTicketResponse Redeem(RedeemMatchmakingTicketRequest request)
        {
            Seat seat = seats.FirstOrDefault(s => s.PlayFabId == request.PlayFabId && s.LobbyId == request.LobbyId);
            if (seat == null || request.Ticket == null || seat.Ticket.TicketValue != request.Ticket.TicketValue)
            {
                return new RedeemMatchmakingTicketResponse { Error = "No such ticket in this lobby" };
            }
            if (seat.Ticket.IsConsumed || seat.Ticket.HasExpired())
            {
                return new RedeemMatchmakingTicketResponse { Error = "Ticket used or expired" };
            }
            seat.Ticket.IsConsumed = true;
            return new RedeemMatchmakingTicketResponse
            {
                PlayerName = PlayFabBackend.State.Players.First(p => p.PlayFabId == request.PlayFabId).DisplayName
            };
        }

        /// <summary>The lobby the player holds a seat in, or null: for hosts and tests.</summary>
        public static string LobbyOf(string playFabId)
        {
            return seats.FirstOrDefault(s => s.PlayFabId == playFabId)?.LobbyId;
        }

        private static bool HasSession(string playFabId, string sessionTicket)
        {
            return !string.IsNullOrEmpty(sessionTicket)
                && PlayFabBackend.State.Players.Any(p => p.PlayFabId == playFabId && p.SessionTicket == sessionTicket);
        }
    }
}
