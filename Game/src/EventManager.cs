/*
 * Provides a global publish/subscribe hub for game, network and UI events. Each event has a
 * delegate type, a private key object and custom add/remove accessors that store handlers under
 * that key in one shared EventHandlerList. A matching Send method looks up the combined delegate
 * for its key and invokes it synchronously on the caller's thread, doing nothing when no one is
 * subscribed. Because everything is static, handlers stay registered for the life of the program
 * until removed, so subscribers must unsubscribe before they are destroyed.
 */
using UnityEngine;
using System.ComponentModel;
using PlayFab.ClientModels;
using TelreRex.Data;

public static class EventManager
{
    /// <summary>
    /// Single store for every event below; each key maps to one multicast delegate combining all
    /// handlers added for it.
    /// </summary>
    private static EventHandlerList eventHandlerList = new EventHandlerList();

    public delegate void ClubSelectionChanged(InventoryItem<TelreRex.Data.GolfClub> newClub);
    /// <summary>
    /// A fresh object is used only for its reference identity, so no two events can share a slot in
    /// the handler list.
    /// </summary>
    private static readonly object ClubSelectionChangedKey = new object();
    /// <summary>
    /// Occurs when the user changes the currently active golf club
    /// </summary>
    public static event ClubSelectionChanged OnClubSelectionChanged
    {
        // AddHandler combines the new delegate with any already stored for this key; RemoveHandler
        // removes one matching instance and leaves the rest.
        add { eventHandlerList.AddHandler(ClubSelectionChangedKey, value); }
        remove { eventHandlerList.RemoveHandler(ClubSelectionChangedKey, value); }
    }

    /// <summary>
    /// Invokes every club-selection handler in the order added; an exception in one handler stops
    /// the ones after it.
    /// </summary>
    public static void SendClubSelectionChanged(InventoryItem<TelreRex.Data.GolfClub> newClub)
    {
        // The list returns null when the key has no handlers, and the cast is valid because only
        // this event's accessors write under this key.
        ClubSelectionChanged handler = (ClubSelectionChanged)eventHandlerList[ClubSelectionChangedKey];

        if (handler != null)
        {
            handler(newClub);
        }
    }

    /// <summary>
    /// Handlers receive the entered user name exactly as passed to SendSaveUserName.
    /// </summary>
    public delegate void SaveUserName(string userName);
    private static readonly object SaveUserNameKey = new object();
    /// <summary>
    /// Occurs when the user enters their user name
    /// </summary>
    public static event SaveUserName OnSaveUserName
    {
        add { eventHandlerList.AddHandler(SaveUserNameKey, value); }
        remove { eventHandlerList.RemoveHandler(SaveUserNameKey, value); }
    }

    /// <summary>
    /// Does nothing when no handler is registered, so the name is dropped if sent before anyone
    /// subscribes.
    /// </summary>
    public static void SendSaveUserName(string userName)
    {
        SaveUserName handler = (SaveUserName)eventHandlerList[SaveUserNameKey];

        if (handler != null)
        {
            handler(userName);
        }
    }

    /// <summary>
    /// Carries the PlayFab client PlayerProfileModel to each subscriber.
    /// </summary>
    public delegate void GetPlayerProfileData(PlayerProfileModel playerProfileModel);
    private static readonly object GetPlayerProfileDataKey = new object();
    /// <summary>
    /// Occurs when the player's profile data is received from PlayFab
    /// </summary>
    public static event GetPlayerProfileData OnGetPlayerProfileData
    {
        add { eventHandlerList.AddHandler(GetPlayerProfileDataKey, value); }
        remove { eventHandlerList.RemoveHandler(GetPlayerProfileDataKey, value); }
    }

    /// <summary>
    /// Looks up and invokes the profile handlers; if none are subscribed the profile is dropped.
    /// </summary>
    public static void SendGetPlayerProfileData(PlayerProfileModel playerProfileModel)
    {
        GetPlayerProfileData handler = (GetPlayerProfileData)eventHandlerList[GetPlayerProfileDataKey];

        if (handler != null)
        {
            handler(playerProfileModel);
        }
    }

    /// <summary>
    /// Parameterless notification, so listeners get no details about why connecting failed.
    /// </summary>
    public delegate void ConnectionFailure();
    private static readonly object ConnectionFailureKey = new object();
    /// <summary>
    /// Occurs when the server fails to connect
    /// </summary>
    public static event ConnectionFailure OnConnectionFailure
    {
        add { eventHandlerList.AddHandler(ConnectionFailureKey, value); }
        remove { eventHandlerList.RemoveHandler(ConnectionFailureKey, value); }
    }

    /// <summary>
    /// Runs all connection-failure handlers in subscription order.
    /// </summary>
    public static void SendConnectionFailure()
    {
        ConnectionFailure handler = (ConnectionFailure)eventHandlerList[ConnectionFailureKey];

        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Parameterless signal that the required data is ready.
    /// </summary>
    public delegate void HasAllData();
    private static readonly object HasAllDataKey = new object();
    /// <summary>
    /// Occurs when the server recives all the necessary PlayFab data
    /// </summary>
    public static event HasAllData OnHasAllData
    {
        add { eventHandlerList.AddHandler(HasAllDataKey, value); }
        remove { eventHandlerList.RemoveHandler(HasAllDataKey, value); }
    }

    /// <summary>
    /// Runs every all-data handler; subscribing later does not replay an earlier send.
    /// </summary>
    public static void SendHasAllData()
    {
        HasAllData handler = (HasAllData)eventHandlerList[HasAllDataKey];

        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Running-mode switch signal, with no payload.
    /// </summary>
    public delegate void SwitchToRunning();
    private static readonly object SwitchToRunningKey = new object();
    /// <summary>
    /// Occurs when the ball moves a certain distance from the golf hole.
    /// It indicates that we should switch from golf to running game-mode.
    /// </summary>
    public static event SwitchToRunning OnSwitchToRunning
    {
        add { eventHandlerList.AddHandler(SwitchToRunningKey, value); }
        remove { eventHandlerList.RemoveHandler(SwitchToRunningKey, value); }
    }

    /// <summary>
    /// Invokes the running-mode handlers synchronously before returning to the caller.
    /// </summary>
    public static void SendSwitchToRunning()
    {
        SwitchToRunning handler = (SwitchToRunning)eventHandlerList[SwitchToRunningKey];

        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Golf-mode switch signal, with no payload.
    /// </summary>
    public delegate void SwitchToGolf();
    private static readonly object SwitchToGolfKey = new object();
    /// <summary>
    /// Occurs when the ball is within a certain distance from the golf hole.
    /// It indicates that we should switch from running to golf game-mode.
    /// </summary>
    public static event SwitchToGolf OnSwitchToGolf
    {
        add { eventHandlerList.AddHandler(SwitchToGolfKey, value); }
        remove { eventHandlerList.RemoveHandler(SwitchToGolfKey, value); }
    }

    /// <summary>
    /// Invokes the golf-mode handlers synchronously before returning to the caller.
    /// </summary>
    public static void SendSwitchToGolf()
    {
        SwitchToGolf handler = (SwitchToGolf)eventHandlerList[SwitchToGolfKey];

        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Uses the sync data type nested in NetworkPlayer as its payload.
    /// </summary>
    public delegate void HasOpponentPlayerData(NetworkPlayer.PlayerSyncData playerSyncData);
    private static readonly object HasOpponentPlayerDataKey = new object();
    /// <summary>
    /// Occurs when the server recives the opponent player data to
    /// instantiate the other ninja
    /// </summary>
    public static event HasOpponentPlayerData OnHasOpponentPlayerData
    {
        add { eventHandlerList.AddHandler(HasOpponentPlayerDataKey, value); }
        remove { eventHandlerList.RemoveHandler(HasOpponentPlayerDataKey, value); }
    }

    /// <summary>
    /// Forwards the opponent's sync data unchanged to every subscriber.
    /// </summary>
    public static void SendHasOpponentPlayerData(NetworkPlayer.PlayerSyncData playerSyncData)
    {
        HasOpponentPlayerData handler = (HasOpponentPlayerData)eventHandlerList[HasOpponentPlayerDataKey];

        if (handler != null)
        {
            handler(playerSyncData);
        }
    }

    /// <summary>
    /// Parameterless closed-connection signal.
    /// </summary>
    public delegate void ServerConnectionClosed();
    private static readonly object ServerConnectionClosedKey = new object();
    /// <summary>
    /// Occurs when the server closes connect
    /// </summary>
    public static event ServerConnectionClosed OnServerConnectionClosed
    {
        add { eventHandlerList.AddHandler(ServerConnectionClosedKey, value); }
        remove { eventHandlerList.RemoveHandler(ServerConnectionClosedKey, value); }
    }

    /// <summary>
    /// Runs all connection-closed handlers in the order they were added.
    /// </summary>
    public static void SendServerConnectionClosed()
    {
        ServerConnectionClosed handler = (ServerConnectionClosed)eventHandlerList[ServerConnectionClosedKey];

        if (handler != null)
        {
            handler();
        }
    }
    /// <summary>
    /// Parameterless matchmaking-cancel signal.
    /// </summary>
    public delegate void CancelMatchmaking();
    private static readonly object CancelMatchmakingKey = new object();
    /// <summary>
    /// Occurs when a player backs out of matchmaking
    /// </summary>
    public static event CancelMatchmaking OnCancelMatchmaking
    {
        add { eventHandlerList.AddHandler(CancelMatchmakingKey, value); }
        remove { eventHandlerList.RemoveHandler(CancelMatchmakingKey, value); }
    }

    /// <summary>
    /// Runs all cancel handlers; with none subscribed the call has no effect.
    /// </summary>
    public static void SendCancelMatchmaking()
    {
        CancelMatchmaking handler = (CancelMatchmaking)eventHandlerList[CancelMatchmakingKey];

        if (handler != null)
        {
            handler();
        }
    }
    /// <summary>
    /// Carries the GamePlayer that entered.
    /// </summary>
    public delegate void EnterGameMode(GamePlayer player);
    private static readonly object EnterGameModeKey = new object();
    /// <summary>
    /// Occurs when a player enters game mode
    /// </summary>
    public static event EnterGameMode OnEnterGameMode
    {
        add { eventHandlerList.AddHandler(EnterGameModeKey, value); }
        remove { eventHandlerList.RemoveHandler(EnterGameModeKey, value); }
    }

    /// <summary>
    /// Passes the player to each enter handler in subscription order.
    /// </summary>
    public static void SendEnterGameMode(GamePlayer player)
    {
        EnterGameMode handler = (EnterGameMode)eventHandlerList[EnterGameModeKey];

        if (handler != null)
        {
            handler(player);
        }
    }
    /// <summary>
    /// Carries both the requesting player and the requested NinjaGameMode.
    /// </summary>
    public delegate void RequestEnterGameMode(GamePlayer player, NinjaGameMode gameMode);
    private static readonly object RequestEnterGameModeKey = new object();
    /// <summary>
    /// Occurs when a player requests to enter game mode
    /// </summary>
    public static event RequestEnterGameMode OnRequestEnterGameMode
    {
        add { eventHandlerList.AddHandler(RequestEnterGameModeKey, value); }
        remove { eventHandlerList.RemoveHandler(RequestEnterGameModeKey, value); }
    }

    /// <summary>
    /// Forwards player and mode to each handler in the same argument order.
    /// </summary>
    public static void SendRequestEnterGameMode(GamePlayer player, NinjaGameMode gameMode)
    {
        RequestEnterGameMode handler = (RequestEnterGameMode)eventHandlerList[RequestEnterGameModeKey];

        if (handler != null)
        {
            handler(player, gameMode);
        }
    }
    /// <summary>
    /// Identifies the player only by PlayFab ID string.
    /// </summary>
    public delegate void RemoveLobbyPlayer(string playFabId);
    private static readonly object RemoveLobbyPlayerKey = new object();
    /// <summary>
    /// Occurs when a player requests to exit game mode
    /// </summary>
    public static event RemoveLobbyPlayer OnRemoveLobbyPlayer
    {
        add { eventHandlerList.AddHandler(RemoveLobbyPlayerKey, value); }
        remove { eventHandlerList.RemoveHandler(RemoveLobbyPlayerKey, value); }
    }

    /// <summary>
    /// Passes the ID unchanged to every removal handler.
    /// </summary>
    public static void SendRemoveLobbyPlayer(string playFabId)
    {
        RemoveLobbyPlayer handler = (RemoveLobbyPlayer)eventHandlerList[RemoveLobbyPlayerKey];

        if (handler != null)
        {
            handler(playFabId);
        }
    }

}
