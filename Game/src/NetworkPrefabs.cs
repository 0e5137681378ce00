using UnityEngine;

/// <summary>
/// Asset with the prefabs the match server spawns over the network; the client build knows it only
/// as the Server's reference.
/// </summary>
public class NetworkPrefabs : ScriptableObject
{
}
