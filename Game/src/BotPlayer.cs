using System;
using UnityEngine;

/// <summary>
/// A computer player that the match server puts in a lobby no one else joins in time. The server is
/// not part of the client; the client gets a bot only as its BotSyncData.
/// </summary>
public class BotPlayer : MonoBehaviour
{
    /// <summary>
    /// What the server tells the clients of a bot. Bots have no network object, so the player
    /// number tells them apart.
    /// </summary>
    [Serializable]
    public struct BotSyncData
    {
        public string DisplayName;
        public int PlayerNumber;
        public string CurrentSkinName;
    }
}
