using Matchmaking;
using Newtonsoft.Json;
using TelreRex.Matchmaking;
using UnityEngine;

/// <summary>
/// The client's side of a networked match. In a multiplayer round it asks the matchmaking service
/// for a seat and holds the lobby and ticket it hands out, which the player's NetworkPlayer redeems
/// at the match server. The search may be cancelled only while CanCancelMatchmakingSearch is set:
/// from the redeemed ticket until the game mode arrives.
/// </summary>
public class ClientConnection : MonoBehaviour
{
    public bool CanCancelMatchmakingSearch { get; set; }

    /// <summary>
    /// The lobby (game) the matchmaking service seated the player in; null until it answers.
    /// </summary>
    public string LobbyId { get; private set; }

    /// <summary>
    /// The matchmaking ticket as JSON, its value and expiry, for the match server to redeem.
    /// </summary>
    public string MatchmakingAuthTicket { get; private set; }

    /// <summary>
    /// A single-player round has no search. A failed search cancels matchmaking, as a refused
    /// ticket does.
    /// </summary>
    void Start()
    {
        if (!CommandLineArgs.IsMultiplayer)
        {
            return;
        }
        var request = new MatchmakingRequest
        {
            PlayFabId = PlayFabManager.PlayFabId,
            SessionTicket = PlayFabManager.PlayFabSessionTicket
        };
        MatchmakingService.Search(request, OnSearchAnswered);
    }

    void OnSearchAnswered(MatchmakingResponse response)
    {
        if (response.Error != null)
        {
            Debug.LogError("Matchmaking failed: " + response.Error);
            EventManager.SendCancelMatchmaking();
            return;
        }
        LobbyId = response.Result.GameID;
        MatchmakingAuthTicket = JsonConvert.SerializeObject(response.Result.MatchmakingTicket);
    }

    /// <summary>
    /// Leaves matchmaking: the player's seat goes back to the matchmaking service, and the lobby and
    /// ticket are dropped. The match connection itself is the engine networking's.
    /// </summary>
    public void Disconnect()
    {
        CanCancelMatchmakingSearch = false;
        var request = new CancellationRequest
        {
            PlayFabId = PlayFabManager.PlayFabId,
            SessionTicket = PlayFabManager.PlayFabSessionTicket
        };
        MatchmakingService.Cancel(request, error =>
        {
            if (error != null)
            {
                Debug.LogWarning("Matchmaking seat not given back: " + error);
            }
        });
        LobbyId = null;
        MatchmakingAuthTicket = null;
    }
}
