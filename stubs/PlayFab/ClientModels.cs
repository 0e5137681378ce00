// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels): only the members the game uses.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>Permission of user data written by the client.</summary>
    public enum UserDataPermission { Private }

    /// <summary>Which CloudScript revision a call runs.</summary>
    public enum CloudScriptRevisionOption { Specific }

    /// <summary>Server regions a build can be configured for.</summary>
    public enum Region { }

    /// <summary>One item a player owns.</summary>
    public class ItemInstance
    {
        public string ItemInstanceId;
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public int? RemainingUses;
        public Dictionary<string, string> CustomData;
        public uint UnitPrice;
        public string UnitCurrency;
        public List<string> BundleContents;
    }

    /// <summary>One entry of the title's catalog; CustomData is JSON text.</summary>
    public class CatalogItem
    {
        public string CatalogVersion;
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public string Description;
        public string CustomData;
        public List<string> Tags;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public Dictionary<string, uint> RealCurrencyPrices;
    }

    /// <summary>One user data value.</summary>
    public class UserDataRecord
    {
        public string Value;
    }

    /// <summary>The player's public profile.</summary>
    public class PlayerProfileModel
    {
        public string DisplayName;
    }

    /// <summary>The Facebook account linked to a player.</summary>
    public class UserFacebookInfo
    {
        public string FacebookId;
    }

    /// <summary>The player's account details.</summary>
    public class UserAccountInfo
    {
        public UserFacebookInfo FacebookInfo;
    }

    /// <summary>One row of a leaderboard; Position counts from zero.</summary>
    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
    }

    /// <summary>One statistic of the player.</summary>
    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    /// <summary>One news item of the title.</summary>
    public class TitleNewsItem
    {
        public string Title;
        public string Body;
        public DateTime Timestamp;
    }

    /// <summary>Which parts of the player's data a login answers with.</summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetTitleData;
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
        public bool GetPlayerProfile;
        public bool GetUserData;
        public bool GetUserReadOnlyData;
        public bool GetUserAccountInfo;
    }

    /// <summary>The parts of the player's data a login asked for; the others are null.</summary>
    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, string> TitleData;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
        public PlayerProfileModel PlayerProfile;
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public UserAccountInfo AccountInfo;
    }

    /// <summary>Logs in with an Android device id.</summary>
    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public string AndroidDevice;
        public string OS;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    /// <summary>A login's answer.</summary>
    public class LoginResult
    {
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    /// <summary>Asks for the server's time.</summary>
    public class GetTimeRequest { }

    /// <summary>The server's time, UTC.</summary>
    public class GetTimeResult
    {
        public DateTime Time;
    }

    /// <summary>Asks for the catalog.</summary>
    public class GetCatalogItemsRequest
    {
        public string CatalogVersion;
    }

    /// <summary>The catalog.</summary>
    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    /// <summary>Writes user data; a null value removes its key.</summary>
    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public UserDataPermission? Permission;
    }

    /// <summary>Answer of UpdateUserData.</summary>
    public class UpdateUserDataResult { }

    /// <summary>Reads user data; null Keys reads all.</summary>
    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    /// <summary>User data by key.</summary>
    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    /// <summary>Sets the player's display name.</summary>
    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    /// <summary>Answer of UpdateUserTitleDisplayName.</summary>
    public class UpdateUserTitleDisplayNameResult { }

    /// <summary>Asks for the player's inventory and balances.</summary>
    public class GetUserInventoryRequest { }

    /// <summary>The player's inventory and balances.</summary>
    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    /// <summary>Buys a catalog item at its price in one virtual currency.</summary>
    public class PurchaseItemRequest
    {
        public string CatalogVersion;
        public string ItemId;
        public int Price;
        public string VirtualCurrency;
    }

    /// <summary>The items a purchase granted.</summary>
    public class PurchaseItemResult
    {
        public List<ItemInstance> Items;
    }

    /// <summary>Uses up ConsumeCount uses of an item instance.</summary>
    public class ConsumeItemRequest
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    /// <summary>Answer of ConsumeItem.</summary>
    public class ConsumeItemResult { }

    /// <summary>Opens a container item instance.</summary>
    public class UnlockContainerInstanceRequest
    {
        public string ContainerItemInstanceId;
    }

    /// <summary>The items a container granted.</summary>
    public class UnlockContainerItemResult
    {
        public List<ItemInstance> GrantedItems;
    }

    /// <summary>Runs a CloudScript function with an object of parameters.</summary>
    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
        public CloudScriptRevisionOption? RevisionSelection;
        public int? SpecificRevision;
    }

    /// <summary>A CloudScript function's answer; FunctionResult is a PlayFab.Json.JsonObject.</summary>
    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public object FunctionResult;
    }

    /// <summary>Asks for some of the player's statistics; null names asks for all.</summary>
    public class GetPlayerStatisticsRequest
    {
        public List<string> StatisticNames;
    }

    /// <summary>The player's statistics that exist.</summary>
    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    /// <summary>Asks for a leaderboard from a position.</summary>
    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    /// <summary>Asks for the leaderboard rows around the player.</summary>
    public class GetLeaderboardAroundPlayerRequest
    {
        public string StatisticName;
        public int? MaxResultsCount;
    }

    /// <summary>Asks for the leaderboard of the player and their friends.</summary>
    public class GetFriendLeaderboardRequest
    {
        public string StatisticName;
        public int? MaxResultsCount;
    }

    /// <summary>Leaderboard rows.</summary>
    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>Leaderboard rows around the player.</summary>
    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>Leaderboard rows of the player and friends.</summary>
    public class GetFriendLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>Asks for the title's news.</summary>
    public class GetTitleNewsRequest { }

    /// <summary>The title's news, newest first.</summary>
    public class GetTitleNewsResult
    {
        public List<TitleNewsItem> News;
    }
}
