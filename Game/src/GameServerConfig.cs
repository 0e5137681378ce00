/*
 * ScriptableObject asset holding a build version string and a PlayFab region.
 */
using UnityEngine;
using PlayFab.ClientModels;

[CreateAssetMenu(fileName = "GameServerConfig", menuName = "NinjaGolf/GameServerConfig", order = 3)]
public class GameServerConfig : ScriptableObject
{
    public string buildVersion;
    public Region region;
}
