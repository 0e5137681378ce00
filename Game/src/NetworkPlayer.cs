/*
 * A networked player object built on Unity's UNet layer, used for matchmaking and for mirroring
 * other players in a golf/running match. The server calls Rpc methods on this object, and they run
 * on its copy on each client. Most of them return unless the copy belongs to the local client,
 * then find the matching GamePlayer by netId and replay that player's action. Start on the local
 * client sends its matchmaking ticket; RpcOnRedeemMatchmakingTicket then publishes the static
 * LocalNetworkPlayer. Coroutines wait for it before adding opponents and bots, and the static Bots
 * list is shared until Disconnect clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using TelreRex.Data;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkPlayer : NetworkBehaviour
{
    public enum PlayerGameState
    {
        Waiting,
        Golfing,
        Running
    }

    /// <summary>
    /// Shared by every NetworkPlayer instance. Only the local player's copy fills it, in
    /// RpcSyncBotData, and nothing here removes single entries.
    /// </summary>
    public static List<BotPlayer.BotSyncData> Bots = new List<BotPlayer.BotSyncData>();

    public PlayerGameState PlayerState { get; set; }
    public ClientConnection Connection { get; private set; }
    public static NetworkPlayer LocalNetworkPlayer { get; private set; }

    public List<PlayerSyncData> Opponents { get; set; }

    public string DisplayName { get; set; }

    public string CurrentSkinName { get; set; }

    /// <summary>
    /// Stays -1 until RpcSyncPlayerData delivers data whose NetID equals this object's netId.
    /// </summary>
    public int PlayerNumber { get; private set; } = -1;

    private GamePlayerManager _gamePlayerManager;

    private Server server;

    /// <summary>
    /// Finds the manager lazily and caches it. While none exists the field stays null, so each
    /// access searches the scene again.
    /// </summary>
    private GamePlayerManager GamePlayerManager
    {
        get
        {
            if (_gamePlayerManager == null)
            {
                _gamePlayerManager = FindObjectOfType<GamePlayerManager>();
            }

            return _gamePlayerManager;
        }
    }

    /// <summary>
    /// Uses Connection before anything is torn down, then destroys every NetworkPlayer in the
    /// scene, this one included. Unity defers Destroy to the end of the frame, so the last line
    /// still runs.
    /// </summary>
    public void Disconnect()
    {
        Bots.Clear();
        Connection.Disconnect();
        Destroy(Connection.gameObject);
        foreach(var networkPlayer in FindObjectsOfType<NetworkPlayer>())
        {
            Destroy(networkPlayer.gameObject);
        }
        LocalNetworkPlayer = null;
    }

    [ClientRpc]
    public void RpcAttack(NetworkInstanceId id, Vector3 heading)
    {
        // The RPC reaches every client copy of this object, and only the locally owned copy acts
        // on it. This way each client applies the attack once rather than once per player object.
        if (!isLocalPlayer)
        {
            return;
        }
        // Entries without a NetworkPlayer are skipped, so only networked players can match the id.
        var player = GamePlayerManager.GamePlayers.Find(p => p.NetworkPlayer != null && p.NetworkPlayer.netId == id);
        if (player != null)
        {
            player.RunningBehavior.RemotePlayerAttack(heading);
        }
    }

    [ClientRpc]
    public void RpcJump(NetworkInstanceId id)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        var player = GamePlayerManager.GamePlayers.Find(p => p.NetworkPlayer != null && p.NetworkPlayer.netId == id);
        if (player != null)
        {
            player.RunningBehavior.Jump();
        }
    }

    [ClientRpc]
    public void RpcSetPlayerStatsData(NetworkInstanceId id, int strokes, int ninjasKilled, int coinsCollected)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        var player = GamePlayerManager.GamePlayers.Find(p => p.NetworkPlayer != null && p.NetworkPlayer.netId == id);
        if (player == null)
        {
            return;
        }
        player.GameStats.Strokes = strokes;
        player.GameStats.NinjasKilled = ninjasKilled;
        player.GameStats.CoinsCollected = coinsCollected;
        // The match HUD counts the opponent's kills as its stats arrive.
        GameController gameController = FindObjectOfType<GameController>();
        // Raises the HUD's opponent kill count one step at a time until it matches the reported
        // total. For example, 2 shown and 5 reported gives three calls. A lower report never
        // decreases it, and stats for this object's own netId are not counted.
        while (gameController && netId != id && gameController.GetOpNinjas() < ninjasKilled)
        {
            gameController.IncOpNinjasKilled();
        }
        GameStatusBarController gameStatusBarController = FindObjectOfType<GameStatusBarController>();
        if (gameStatusBarController)
        {
            gameStatusBarController.UpdatePlayerStrokes(player.GetPlayerNumber(),strokes);
        }
    }

    [ClientRpc]
    public void RpcHitBall(NetworkInstanceId id, Vector3 ballPos, float power, float hookSlice)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        GamePlayer player = GamePlayerManager.GamePlayers.Find(p => p.NetworkPlayer != null && p.NetworkPlayer.netId == id);
        // Skips this object's own shot, since the local client already played it; a remote shot
        // restarts from the server's ball position.
        if (player != null && netId != id)
        {
            player.Ball.transform.position = ballPos;
            player.GolfController.StartShot(power, hookSlice);
        }
    }

    [ClientRpc]
    public void RpcSyncTransform(NetworkInstanceId id, Vector3 position, Vector3 rotation)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        GamePlayer player = GamePlayerManager.GamePlayers.Find(p => p.NetworkPlayer != null && p.NetworkPlayer.netId == id);
        if (player != null && netId != id)
        {
            player.GetComponentInChildren<TransformSync>().Sync(position, rotation);
        }
    }

    [ClientRpc]
    public void RpcSendChat(GolfChatController.Emotes emote)
    {
        if (!isLocalPlayer )
        {
            return;
        }
        GolfChatController chatController = FindObjectOfType<GolfChatController>();
        if (chatController != null)
        {
            chatController.OpTalk(emote);
        }
    }

    [ClientRpc]
    public void RpcSyncPlayerData(PlayerSyncData player)
    {
        // Has no isLocalPlayer guard, so every copy receives it. Only the copy whose netId matches
        // stores the name, number and skin.
        if (netId == player.NetID)
        {
            DisplayName = player.DisplayName;
            PlayerNumber = player.PlayerNumber;
            CurrentSkinName = player.CurrentSkinName;
        }

        // On each client the coroutine ignores the local player's own data and any NetID already
        // listed.
        StartCoroutine(WaitForLocalPlayerThenAddOpponent(player));
    }

    [ClientRpc]
    public void RpcSyncBotData(BotPlayer.BotSyncData player)
    {
        if (isLocalPlayer)
        {
            Bots.Add(player);
            StartCoroutine(WaitForLocalPlayerThenAddBot(player));
        }
    }

    /// <summary>
    /// Bots carry NetworkInstanceId.Invalid, so duplicates are found by PlayerNumber instead. Their
    /// DisplayName is also stored as PlayFabId, which is the key RpcRemovePlayer matches.
    /// </summary>
    IEnumerator WaitForLocalPlayerThenAddBot(BotPlayer.BotSyncData player)
    {
        // Polls once per frame. LocalNetworkPlayer is set only in RpcOnRedeemMatchmakingTicket, so
        // after a failed redeem this loop keeps waiting.
        while (LocalNetworkPlayer == null)
        {
            yield return null;
        }

        if (LocalNetworkPlayer.Opponents.Exists(opponent => opponent.PlayerNumber == player.PlayerNumber))
        {
            yield break;
        }

        var playerSyncData = new PlayerSyncData
        {
            CurrentSkinName = player.CurrentSkinName,
            PlayerNumber = player.PlayerNumber,
            NetID = NetworkInstanceId.Invalid,
            DisplayName = player.DisplayName,
            PlayFabId  = player.DisplayName
        };
        LocalNetworkPlayer.Opponents.Add(playerSyncData);
        EventManager.SendHasOpponentPlayerData(playerSyncData);
    }

    IEnumerator WaitForLocalPlayerThenAddOpponent(PlayerSyncData player)
    {
        while (LocalNetworkPlayer == null)
        {
            yield return null;
        }
            
        if (LocalNetworkPlayer.netId != player.NetID)
        {
            if (LocalNetworkPlayer.Opponents.Exists(opponent => opponent.NetID == player.NetID))
            {
                yield break;
            }
            LocalNetworkPlayer.Opponents.Add(player);
            EventManager.SendHasOpponentPlayerData(player);
        }
    }

    [ClientRpc]
    public void RpcRemovePlayer(string playFabId)
    {
        // A removal naming the local player's own PlayFabId is ignored, so the player never drops
        // itself from its lobby list.
        if (!isLocalPlayer || PlayFabManager.PlayFabId == playFabId)
        {
            return;
        }
        Opponents.RemoveAll(player => player.PlayFabId == playFabId);
        EventManager.SendRemoveLobbyPlayer(playFabId);
    }

    [ClientRpc]
    public void RpcSetGameMode(NinjaGameMode gameMode, int levelIndex, float windDir, float windStrength)
    {
        
        // Runs on every copy, so remote players' states are tracked as well. Modes other than
        // Running and Golf leave PlayerState unchanged.
        switch (gameMode)
        {
            case NinjaGameMode.Running:
                PlayerState = PlayerGameState.Running;
                break;
            case NinjaGameMode.Golf:
                PlayerState = PlayerGameState.Golfing;
                break;
        }

        if (isLocalPlayer)
        {
            MainController.WindDirection = windDir;
            MainController.WindStrength = windStrength;
            // Once a mode is set, the matchmaking search can no longer be cancelled. CmdSendAck
            // then reports receipt to the server.
            Connection.CanCancelMatchmakingSearch = false;
            // The local player's GamePlayer enters the mode, as a single-player round requests it.
            EventManager.SendRequestEnterGameMode(this.GetGamePlayer(), gameMode);
            CmdSendAck();
        }
    }

    [ClientRpc]
    public void RpcSetCurrentClub(NetworkInstanceId id, string clubItemId)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        GamePlayer player = GamePlayerManager.GamePlayers.Find(p => p.NetworkPlayer != null && p.NetworkPlayer.netId == id);
        GolfClub gc;
        // An unknown club id makes TryGetItemById fail, and the observed club is left as it was.
        if (player != null && netId != id && DataStore.ClubCatalog.TryGetItemById(clubItemId, out gc))
        {
            player.GolfController.SetObservedClub(gc);
        }
    }

    [ClientRpc]
    public void RpcCancelMatchmake()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        
        EventManager.SendCancelMatchmaking();
    }
    
    [ClientRpc]
    public void RpcOnRedeemMatchmakingTicket(bool ok)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        
        // A rejected ticket cancels matchmaking and leaves LocalNetworkPlayer and Connection
        // unset.
        if (!ok)
        {
            Debug.LogError("Failed to redeem matchmaking ticket");
            EventManager.SendCancelMatchmaking();
            return;
        }

        // Publishing the local player here releases the coroutines waiting in
        // WaitForLocalPlayerThenAddBot and WaitForLocalPlayerThenAddOpponent.
        LocalNetworkPlayer = this;
        Connection = FindObjectOfType<ClientConnection>();
        Connection.CanCancelMatchmakingSearch = true;
        Debug.Log("Redeemed matchmaking ticket");
    }

    /// <summary>
    /// The server copy only looks up the Server and returns. On a host, where isServer is also
    /// true, the client branch is never reached.
    /// </summary>
    private void Start()
    {
        PlayerState = PlayerGameState.Waiting;
        if (isServer)
        {
            server = FindObjectOfType<Server>();
            return;
        }
        if (isLocalPlayer)
        {
            // Opponents is created before the ticket is sent, so it exists by the time
            // RpcOnRedeemMatchmakingTicket makes this object visible to the coroutines.
            Opponents = new List<PlayerSyncData>();
            Connection = FindObjectOfType<ClientConnection>();
            CmdRedeemMatchmakingTicket(PlayFabManager.PlayFabId, Connection.LobbyId, Connection.MatchmakingAuthTicket);
        }
    }

    /// <summary>
    /// Returns false for a null entry, for an entry with no NetPlayer, or for a NetPlayer whose
    /// netId is NetworkInstanceId.Invalid.
    /// </summary>
    bool IsPlayerValid(PlayerServerStateData player)
    {
        if (player == null || player.NetPlayer == null || player.NetPlayer.netId == NetworkInstanceId.Invalid)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// UNet runs Command methods on the server when a client calls them on its own player object.
    /// </summary>
    [Command]
    public void CmdAttack(Vector3 heading)
    {
    }

    [Command]
    public void CmdJump()
    {
    }

    [Command]
    public void CmdSetPlayerStatsData(int strokes, int ninjasKilled, int coinsCollected)
    {
    }

    [Command]
    public void CmdHitBall(Vector3 ballPos, float power, float hookSlice)
    {
    }

    [Command]
    public void CmdGameOver(string leaderboardName, int score)
    {
    }

    [Command]
    public void CmdRedeemMatchmakingTicket(string playFabId, string lobbyId, string matchmakingTicket)
    {
    }

    [Command]
    public void CmdSendChat(GolfChatController.Emotes emote)
    {
    }

    [Command]
    public void CmdSyncTransform(Vector3 position, Vector3 rotation)
    {
    }

    [Command]
    public void CmdSendAck()
    {
        // Runs on the server after the client has entered the game mode sent by RpcSetGameMode.
        MPLog.LogFrameEvent("Got an Ack from client netId: " + netId);
    }

    [Command]
    public void CmdSetClub(string clubItemId)
    {
    }

    /// <summary>
    /// Passed as an RPC argument, so each field must be a type UNet can serialize. Bot entries hold
    /// NetworkInstanceId.Invalid in NetID.
    /// </summary>
    [Serializable]
    public struct PlayerSyncData
    {
        public string PlayFabId;
        public string DisplayName;
        public NetworkInstanceId NetID;
        public int PlayerNumber;
        public string CurrentSkinName;
    }

    [Command]
    public void CmdNotifyGameEnd(int finalPlace)
    {
    }

    [Command]
    public void CmdSetGameStats(int strokes, int ninjasKilled, int coinsCollected, float distanceBallTraveled)
    {
    }
}
