/*
 * Logs a device into PlayFab, loads the player's saved data, catalog and title settings into the
 * shared DataStore, and then wraps the later server calls for purchases, chests, stats and news.
 * Loading runs in a fixed order: Start calls Login, the login response is held until GetTime
 * returns, the combined login payload is then applied, and the catalog is requested last. Each
 * finished DataLoadItem is removed from waitForLoad, which fires any DataLoadedAction whose items
 * are all loaded; the one registered in Awake builds the inventory once both Catalog and Inventory
 * are in. Selection saves are queued in updateUserData and sent by Update as one request at a
 * time. Static members reach instance state through _instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TelreRex.DailyChallenge;

using PlayFab;
using PlayFab.ClientModels;

using Newtonsoft.Json;
using Facebook.Unity;
using TelreRex.Data;
using PlayFab.Json;
using Random = UnityEngine.Random;

/// <summary>
/// Every static property here reads fields through _instance, which holds whichever instance last
/// ran Awake.
/// </summary>
public class PlayFabManager : MonoBehaviour 
{
    [SerializeField]
    private string currentCatalogVersion;
    /// <summary>
    /// Reads the inspector value through _instance. It is the catalog version sent by
    /// GetItemCatalog and by tour purchases.
    /// </summary>
    public static string CurrentCatalogVersion
    {
        get { return _instance.currentCatalogVersion; }
    }

    [SerializeField]
    private int cloudScriptVersion;
    /// <summary>
    /// Starts at the inspector value. ReadTitleData can raise it from the CloudScriptVersion title
    /// entry but never lowers it.
    /// </summary>
    public static int CloudScriptVersion
    {
        get { return _instance.cloudScriptVersion; }
    }

    private static PlayFabManager _instance;

    private static readonly string CloudScriptVersionKey = "CloudScriptVersion";

    /// <summary>
    /// Set to true inside the server-time callback after login, not when the login call returns. If
    /// GetTime fails it stays false.
    /// </summary>
    public static bool IsLoggedIn { get; private set; }
    public static string DisplayName { get; set; }
    public static DateTime ServerTime { get; private set; }

    public static string PlayFabId { get; private set; }
    public static string PlayFabSessionTicket { get; private set; }

    /// <summary>
    /// Set to true only when the login result reports a newly created account. Nothing in this
    /// class sets it back to false.
    /// </summary>
    public static bool IsNewPlayer { get; set; }

    public static bool HasLinkedFacebook
    {
        // Reads the account info captured by OnLoginSuccess. A null FacebookInfo or an empty id
        // counts as not linked.
        get { return !string.IsNullOrEmpty(_instance.userAccountInfo.FacebookInfo?.FacebookId); }
    }

    /// <summary>
    /// Data items still pending. DataItemLoaded removes entries from it, and once it is empty
    /// HasAllData is sent. Removing an item that is already gone does nothing.
    /// </summary>
    private List<DataLoadItem> waitForLoad = new List<DataLoadItem> { DataLoadItem.Catalog, DataLoadItem.Username, DataLoadItem.UserData, DataLoadItem.Inventory, DataLoadItem.PlayerProfile };
    /// <summary>
    /// Guards HasAllData so it is sent at most once, even when items such as Username are reported
    /// loaded again later.
    /// </summary>
    private bool sentAllDataLoaded;

    /// <summary>
    /// Private user-data writes waiting to be sent, keyed by save key. The indexer writes in the
    /// Save methods let a newer value replace one still queued.
    /// </summary>
    private Dictionary<string, string> updateUserData = new Dictionary<string, string>();
    private UserAccountInfo userAccountInfo;
    private List<ItemInstance> playerItems;
    /// <summary>
    /// Keeps Update to one UpdateUserData call at a time. Keys queued in the meantime wait for a
    /// frame after the response.
    /// </summary>
    private bool isUpdateUserDataRequestInFlight;
    private Dictionary<string, UserDataRecord> userData;
    /// <summary>
    /// Progress counters sent in OnDataItemLoaded. Every call to DataItemLoaded adds one, repeats
    /// included, so ItemsLoaded can go past TotalItems.
    /// </summary>
    private int totalItemsToLoad;
    private int itemsLoaded;

    /// <summary>
    /// Payload for OnDataItemLoaded, holding a snapshot of the two progress counters.
    /// </summary>
    public class DataItemLoadedEventArgs : EventArgs
    {
        public int TotalItems { get; set; }
        public int ItemsLoaded { get; set; }
    }

    public enum DataLoadItem
    {
        Catalog,
        Username,
        UserData,
        Inventory,
        PlayerProfile
    }

    /// <summary>
    /// Callback deferred until every item in RequiredItems has loaded. CheckLoadActions edits that
    /// list in place, removing items as they arrive.
    /// </summary>
    public class DataLoadedAction
    {
        public List<DataLoadItem> RequiredItems { get; set; }
        public Action Callback { get; set; }
    }

    private static event EventHandler _onVirtualCurrenciesUpdated;
    public static event EventHandler OnVirtualCurrenciesUpdated
    {
        // Ignores a handler whose delegate is already in the invocation list, so subscribing twice
        // still gives only one call per update.
        add
        {
            if (_onVirtualCurrenciesUpdated == null || !_onVirtualCurrenciesUpdated.GetInvocationList().Contains(value))
                _onVirtualCurrenciesUpdated += value;
        }
        // Removes only a handler that is present, so unsubscribing something never added does
        // nothing.
        remove
        {
            if (_onVirtualCurrenciesUpdated != null && _onVirtualCurrenciesUpdated.GetInvocationList().Contains(value))
                _onVirtualCurrenciesUpdated -= value;
        }
    }

    private static event EventHandler<DataItemLoadedEventArgs> _onDataItemLoaded;
    /// <summary>
    /// Same duplicate-free add and remove rule as OnVirtualCurrenciesUpdated, applied to
    /// load-progress handlers.
    /// </summary>
    public static event EventHandler<DataItemLoadedEventArgs> OnDataItemLoaded
    {
        add
        {
            if (_onDataItemLoaded == null || !_onDataItemLoaded.GetInvocationList().Contains(value))
                _onDataItemLoaded += value;
        }
        remove
        {
            if (_onDataItemLoaded != null && _onDataItemLoaded.GetInvocationList().Contains(value))
                _onDataItemLoaded -= value;
        }
    }

    /// <summary>
    /// Runs before Start, so the load action and the progress total exist before any login response
    /// can arrive. DataStore.Reset runs here, before anything is loaded into it.
    /// </summary>
    void Awake () 
	{
		_instance = this;
        updateUserData = new Dictionary<string, string>();

        dataLoadedActions = new List<DataLoadedAction>();
        DataStore.Reset();

        // LoadInventory needs both the catalog, to match item ids, and the player's item list. It
        // therefore waits for both, in whichever order they finish.
        dataLoadedActions.Add(new DataLoadedAction
        {
            RequiredItems = new List<DataLoadItem> { DataLoadItem.Catalog, DataLoadItem.Inventory },
            Callback = LoadInventory
        });

        totalItemsToLoad = waitForLoad.Count + 2; //2 extra for the login which must happen, and then the server time retrieval
        itemsLoaded = 0;
	}

    void OnEnable()
    {
        EventManager.OnClubSelectionChanged += OnClubSelectionChanged;
    }

    void OnDisable()
    {
        EventManager.OnClubSelectionChanged -= OnClubSelectionChanged;
    }

    // Use this for initialization
    void Start () 
	{
        // With no network, no login is attempted. The pending list is emptied and only the
        // connection-failure event is raised.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            waitForLoad.Clear();
            EventManager.SendConnectionFailure();
        }
        else
        {
            // The first progress event reports 0 of 7, so listeners can show an empty bar before
            // the login response arrives.
            NotifyLoadProgress();
            Login();
        }
	}

    /// <summary>
    /// Sends the current counters to the progress subscribers. It does nothing when there are none.
    /// </summary>
    void NotifyLoadProgress()
    {
        DataItemLoadedEventArgs args = new DataItemLoadedEventArgs() { TotalItems = totalItemsToLoad, ItemsLoaded = itemsLoaded };
        _onDataItemLoaded?.Invoke(this, args);
    }

    void Update()
    {
        // Flushes all queued keys in one private UpdateUserData call, at most one per frame and
        // only while no earlier write is outstanding. Success and failure both clear the in-flight
        // flag; a failed write is logged and not retried.
        if (!isUpdateUserDataRequestInFlight && updateUserData.Count > 0)
        {
            UpdateUserDataRequest request = new UpdateUserDataRequest();
            request.Data = updateUserData;
            request.Permission = UserDataPermission.Private;

            isUpdateUserDataRequestInFlight = true;
            PlayFabClientAPI.UpdateUserData(request, (UpdateUserDataResult updateResult) =>
            {
                isUpdateUserDataRequestInFlight = false;
                Debug.Log("Updated user data");
            },
            (PlayFabError error) =>
            {
                isUpdateUserDataRequestInFlight = false;
                Debug.LogError("Failed to update user data: " + error.GenerateErrorReport());
            });

            // The queue is emptied right after the call is issued, so keys queued from here on go
            // out in a later request.
            updateUserData.Clear();
        }
    }

    /// <summary>
    /// CreateAccount makes a new account the first time this device id is seen. The combined-info
    /// parameters return title data, inventory, currencies, profile, user data, read-only data and
    /// account info in the login response, which OnLoginSuccess uses in place of separate requests.
    /// </summary>
    void Login()
    {
        GetPlayerCombinedInfoRequestParams combinedInfoParameters = new GetPlayerCombinedInfoRequestParams
        {
            GetTitleData = true,
            GetUserInventory = true,
            GetUserVirtualCurrency = true,
            GetPlayerProfile = true,
            GetUserData = true,
            GetUserReadOnlyData = true,
            GetUserAccountInfo = true
        };

        LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest
        {
            AndroidDeviceId = PlayFabSettings.DeviceUniqueIdentifier,
            AndroidDevice = SystemInfo.deviceModel,
            CreateAccount = true,
            OS = SystemInfo.operatingSystem,
            InfoRequestParameters = combinedInfoParameters
        };

        PlayFabClientAPI.LoginWithAndroidDeviceID(request, 
            OnLoginSuccess, 
            OnLoginFailure);
    }

    /// <summary>
    /// On failure Catalog is never marked loaded. LoadInventory and HasAllData then never run, and
    /// the connection-failure event is raised instead.
    /// </summary>
    void GetItemCatalog()
    {
        var request = new GetCatalogItemsRequest { CatalogVersion = CurrentCatalogVersion };
        PlayFabClientAPI.GetCatalogItems(request, OnGetCatalog, (PlayFabError error) =>
        {
            Debug.LogError("Error getting catalog items: " + error.GenerateErrorReport());
            EventManager.SendConnectionFailure();
        });
    }

    /// <summary>
    /// Wraps each PlayFab catalog item and converts it through the data factory. Items the factory
    /// returns null for are skipped. Catalog is marked loaded only after the whole list has been
    /// processed.
    /// </summary>
    void OnGetCatalog(GetCatalogItemsResult result)
    {
        foreach (CatalogItem item in result.Catalog)
        {
            NGCatalogItem wrapperItem = NGCatalogItem.CreateFromPlayFabCatalogItem(item);
            Item newItem = NGDataFactory.CreateFromCatalogItem(wrapperItem);
            if(newItem != null)
                AddItemToCatalog(newItem);
        }

        DataItemLoaded(DataLoadItem.Catalog);
    }

    void AddItemToCatalog(Item item)
    {
        // Routes by the ItemClass string. Unknown classes are dropped. If the object is not the
        // matching type, the as-cast passes null to AddItem.
        switch (item.ItemClass)
        {
            case "GolfClub":
                DataStore.ClubCatalog.AddItem(item as GolfClub);
                break;
            case "Tour":
                DataStore.TourCatalog.AddItem(item as Tour);
                break;
            case "Chest":
                DataStore.ChestCatalog.AddItem(item as Chest);
                break;
            case "NinjaSkin":
                DataStore.SkinCatalog.AddItem(item as NinjaSkin);
                break;
            case "Weapon":
                DataStore.WeaponCatalog.AddItem(item as Weapon);
                break;
            case "IAP":
                DataStore.IapCatalog.AddItem(item as IapItem);
                break;
            case "Shard":
                DataStore.ShardCatalog.AddItem(item as Shard);
                break;
            case "RangedWeapon":
                DataStore.RangedWeaponCatalog.AddItem(item as RangedWeapon);
                break;
            case "Ball":
                DataStore.BallCatalog.AddItem(item as Ball);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Matches the player's items against the club catalog by ItemId. Items of other classes simply
    /// miss the lookup. There is no de-duplication, so calling this twice adds every club twice.
    /// </summary>
    void AddClubsToPlayerInventory()
    {
        foreach (ItemInstance playerItem in playerItems)
        {
            GolfClub catalogClub;
            if (DataStore.ClubCatalog.TryGetItemById(playerItem.ItemId, out catalogClub))
            {
                AddGolfClubToInventory(catalogClub, playerItem);
            }
        }
    }

    void AddShardsToPlayerInventory()
    {
        foreach (ItemInstance playerItem in playerItems)
        {
            Shard catalogItem;
            if (DataStore.ShardCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                AddShardToInventory(catalogItem, playerItem);
            }
        }
    }
    
    void AddRangedWeaponsToPlayerInventory()
    {
        foreach (ItemInstance playerItem in playerItems)
        {
            RangedWeapon catalogItem;
            if (DataStore.RangedWeaponCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                AddRangedWeaponToInventory(catalogItem, playerItem);
            }
        }
    }

    /// <summary>
    /// Runs once, from the load action, after both the catalog and playerItems and userData are
    /// set. Clubs must already be in Inventory.Clubs before the current-club restore, because that
    /// restore searches the list by instance id.
    /// </summary>
    void LoadInventory()
    {
        AddClubsToPlayerInventory();
        AddShardsToPlayerInventory();

        // For each club type, true means a save key existed and the current club was set from it
        // or from a fallback. False means no selection was ever saved, and SaveNewClubInventory
        // picks one.
        var savedLookup = new Dictionary<ClubType, bool>
        {
            {ClubType.Driver, LoadCurrentClubFromSaveData(ClubType.Driver) },
            {ClubType.Wood, LoadCurrentClubFromSaveData(ClubType.Wood) },
            {ClubType.Iron, LoadCurrentClubFromSaveData(ClubType.Iron) },
            {ClubType.NinjaIron, LoadCurrentClubFromSaveData(ClubType.NinjaIron) },
            {ClubType.Putter, LoadCurrentClubFromSaveData(ClubType.Putter) },
            {ClubType.Wedge, LoadCurrentClubFromSaveData(ClubType.Wedge) }
        };
        SaveNewClubInventory(savedLookup);

        LoadChests();
        LoadSkins();
        LoadWeapons();
        LoadRangedWeapons();
        LoadBalls();
    }

    /// <summary>
    /// For each club type without a saved selection, takes the first owned club of that type, makes
    /// it current and queues its instance id under the type's save key. The queued keys are sent by
    /// the next Update.
    /// </summary>
    void SaveNewClubInventory(Dictionary<ClubType, bool> savedLookup)
    {
        var saveData = new Dictionary<string, string>();
        foreach (var saved in savedLookup)
        {
            if (!saved.Value)
            {
                // First takes the first matching club in inventory order, which is the order the
                // backend returned the items in.
                var club = DataStore.LocalPlayerData.Inventory.Clubs.First(item => item.CatalogData.ClubType == saved.Key);
                string key = SaveDataKeys.ClubTypeToSaveKey(club.CatalogData.ClubType);
                saveData.Add(key, club.InstanceData.ItemInstanceId);
                switch (saved.Key)
                {
                    case ClubType.Driver:
                        DataStore.LocalPlayerData.Inventory.CurrentDriver = club;
                        break;
                    case ClubType.Wood:
                        DataStore.LocalPlayerData.Inventory.CurrentWood = club;
                        break;
                    case ClubType.Iron:
                        DataStore.LocalPlayerData.Inventory.CurrentIron = club;
                        break;
                    case ClubType.NinjaIron:
                        DataStore.LocalPlayerData.Inventory.CurrentNinjaIron = club;
                        break;
                    case ClubType.Putter:
                        DataStore.LocalPlayerData.Inventory.CurrentPutter = club;
                        break;
                    case ClubType.Wedge:
                        DataStore.LocalPlayerData.Inventory.CurrentWedge = club;
                        break;
                }
            }     
        }

        if(saveData.Count > 0)
        {
            foreach(var pair in saveData)
            {
                updateUserData.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Returns true whenever the save key exists, even when the saved instance is no longer owned.
    /// In that case an offline default club is used and nothing new is saved. Example: a saved
    /// Driver id that is not in Inventory.Clubs gives "Offline Driver" as the current driver, and
    /// the method returns true.
    /// </summary>
    bool LoadCurrentClubFromSaveData(ClubType clubType)
    {
        string saveKey = SaveDataKeys.ClubTypeToSaveKey(clubType);
        if (userData.ContainsKey(saveKey))
        {
            string instanceId = userData[saveKey].Value;
            InventoryItem<GolfClub> setClub;
            if (DataStore.LocalPlayerData.Inventory.Clubs.Any(item => item.InstanceData.ItemInstanceId == instanceId))
            {
                setClub = DataStore.LocalPlayerData.Inventory.Clubs.First(item => item.InstanceData.ItemInstanceId == instanceId);
            }
            else
            {
                setClub = GetDefaultClub(clubType);
            }

            DataStore.LocalPlayerData.Inventory.CurrentClubs[clubType] = setClub;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Builds a local-only club named "Offline " plus the club type, paired with a blank
    /// ItemInstance. It has no instance id, so it cannot be saved as a selection.
    /// </summary>
    InventoryItem<GolfClub> GetDefaultClub(ClubType clubType)
    {
        var club = new GolfClub(string.Format("Offline {0}", clubType), clubType, 1f, 1f, 1f, 1f, 1f, 0, 0f);
        var item = new ItemInstance();
        return new InventoryItem<GolfClub>(club, item);
    }

    /// <summary>
    /// Each owned chest becomes its own InventoryItem built by AddChestToInventory, so per-instance
    /// unlock state is kept.
    /// </summary>
    void LoadChests()
    {
        foreach (ItemInstance playerItem in playerItems)
        {
            Chest catalogItem;
            if (DataStore.ChestCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                AddChestToInventory(catalogItem, playerItem);
            }
        }
    }

    /// <summary>
    /// Adds the owned skins, restores the saved skin if its instance is still owned, and otherwise
    /// falls back to NinjaMale. An owned NinjaMale is made current and queued for saving. A
    /// catalog-only NinjaMale is used unsaved with a blank instance. If the catalog lacks it too,
    /// no skin is set.
    /// </summary>
    void LoadSkins()
    {
        foreach (ItemInstance playerItem in playerItems)
        {
            NinjaSkin catalogItem;
            if (DataStore.SkinCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                InventoryItem<NinjaSkin> inventoryItem = new InventoryItem<NinjaSkin>(catalogItem, playerItem);
                DataStore.LocalPlayerData.Inventory.Skins.Add(inventoryItem);
            }
        }

        string saveKey = "CurrentSkin";
        if (userData.ContainsKey(saveKey))
        {
            string instanceId = userData[saveKey].Value;
            var setSkin = DataStore.LocalPlayerData.Inventory.Skins.FirstOrDefault(skin => skin.InstanceData.ItemInstanceId == instanceId);
            if (setSkin != null)
            {
                DataStore.LocalPlayerData.Inventory.CurrentSkin = setSkin;
            }
        }
        
        // Reached when nothing was saved or the saved instance is no longer owned. This relies on
        // CurrentSkin being null before this load.
        if(DataStore.LocalPlayerData.Inventory.CurrentSkin == null)
        {
            var defaultSkin = DataStore.LocalPlayerData.Inventory.Skins.FirstOrDefault(skin => skin.CatalogData.ItemId == "NinjaMale");
            if (defaultSkin != null)
            {
                SaveCurrentSkin(defaultSkin);
            }
            else
            {
                NinjaSkin skinFromCatalog;
                if (!DataStore.SkinCatalog.TryGetItemById("NinjaMale", out skinFromCatalog))
                {
                    Debug.LogError("Failed to find the default skin in the skin catalog!");
                    return;
                }

                Debug.LogError("Your inventory is missing the default 'NinjaMale' skin. Add it in PlayFab!");
                // Set directly rather than through SaveCurrentSkin, so this placeholder is never
                // written to user data.
                var defaultInventorySkin = new InventoryItem<NinjaSkin>(skinFromCatalog, new ItemInstance());
                DataStore.LocalPlayerData.Inventory.CurrentSkin = defaultInventorySkin;
            }
        }
    }

    /// <summary>
    /// Same restore-then-fallback order as LoadSkins, with the Katana as the default weapon.
    /// </summary>
    void LoadWeapons()
    {
        foreach (ItemInstance playerItem in playerItems)
        {
            Weapon catalogItem;
            if (DataStore.WeaponCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                InventoryItem<Weapon> inventoryItem = new InventoryItem<Weapon>(catalogItem, playerItem);
                DataStore.LocalPlayerData.Inventory.Weapons.Add(inventoryItem);
            }
        }

        string saveKey = "CurrentWeapon";
        if (userData.ContainsKey(saveKey))
        {
            string instanceId = userData[saveKey].Value;
            var setWeapon = DataStore.LocalPlayerData.Inventory.Weapons.FirstOrDefault(weapon => weapon.InstanceData.ItemInstanceId == instanceId);
            if (setWeapon != null)
            {
                DataStore.LocalPlayerData.Inventory.CurrentWeapon = setWeapon;
            }
        }

        if(DataStore.LocalPlayerData.Inventory.CurrentWeapon == null)
        {
            var defaultWeapon = DataStore.LocalPlayerData.Inventory.Weapons.FirstOrDefault(weapon => weapon.CatalogData.ItemId == "Katana");
            if (defaultWeapon != null)
            {
                SaveCurrentWeapon(defaultWeapon);
            }
            else
            {
                Weapon weaponFromCatalog;
                if (!DataStore.WeaponCatalog.TryGetItemById("Katana", out weaponFromCatalog))
                {
                    Debug.LogError("Failed to find the Katana in the weapon catalog!");
                    return;
                }

                Debug.LogError("Your inventory is missing the default Katana. Add it in PlayFab!");
                var defaultInventoryWeapon = new InventoryItem<Weapon>(weaponFromCatalog, new ItemInstance());
                DataStore.LocalPlayerData.Inventory.CurrentWeapon = defaultInventoryWeapon;
            }
        }
    }

    /// <summary>
    /// Same restore-then-fallback order as LoadSkins, with RW-Shuriken as the default ranged weapon
    /// and CurrentRangedWeapon as its save key.
    /// </summary>
    void LoadRangedWeapons()
    {
        foreach (var playerItem in playerItems)
        {
            RangedWeapon catalogItem;
            if (DataStore.RangedWeaponCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                var inventoryItem = new InventoryItem<RangedWeapon>(catalogItem, playerItem);
                DataStore.LocalPlayerData.Inventory.RangedWeapons.Add(inventoryItem);
            }
        }

        var saveKey = "CurrentRangedWeapon";
        if (userData.ContainsKey(saveKey))
        {
            string instanceId = userData[saveKey].Value;
            var setWeapon = DataStore.LocalPlayerData.Inventory.RangedWeapons.FirstOrDefault(rangedWeapon => rangedWeapon.InstanceData.ItemInstanceId == instanceId);
            if (setWeapon != null)
            {
                DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon = setWeapon;
            }
        }

        if (DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon == null)
        {
            var defaultWeapon = DataStore.LocalPlayerData.Inventory.RangedWeapons.FirstOrDefault(rangedWeapon => rangedWeapon.CatalogData.ItemId == "RW-Shuriken");
            if (defaultWeapon != null)
            {
                SaveCurrentRangedWeapon(defaultWeapon);
            }
            else
            {
                RangedWeapon weaponFromCatalog;
                if (!DataStore.RangedWeaponCatalog.TryGetItemById("RW-Shuriken", out weaponFromCatalog))
                {
                    Debug.LogError("Failed to find the RW-Shuriken in the weapon catalog!");
                    return;
                }

                Debug.LogError("Your inventory is missing the default RW-Shuriken. Add it in PlayFab!");
                var defaultInventoryWeapon = new InventoryItem<RangedWeapon>(weaponFromCatalog, new ItemInstance());
                DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon = defaultInventoryWeapon;
            }
        }
    }

    /// <summary>
    /// Balls are only added to the inventory. No current ball is restored or saved.
    /// </summary>
    void LoadBalls()
    {
        foreach (ItemInstance playerItem in playerItems)
        {
            Ball catalogItem;
            if (DataStore.BallCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
            {
                InventoryItem<Ball> item = new InventoryItem<Ball>(catalogItem, playerItem);
                DataStore.LocalPlayerData.Inventory.Balls.Add(item);
            }
        }
    }

    /// <summary>
    /// Returns early for null or for the skin that is already current, so nothing is re-queued.
    /// Otherwise the skin becomes current in DataStore at once, and its instance id is queued for
    /// the next Update to send.
    /// </summary>
    public void SaveCurrentSkin(InventoryItem<NinjaSkin> currentSkin)
    {
        if (currentSkin == null || currentSkin.InstanceData.ItemInstanceId == DataStore.LocalPlayerData.Inventory.CurrentSkin?.InstanceData.ItemInstanceId)
            return;

        DataStore.LocalPlayerData.Inventory.CurrentSkin = currentSkin;
        if(DataStore.LocalPlayerData.Inventory.CurrentSkin.InstanceData == null)
        {
            Debug.LogError("The CurrentSkin has no instance data, so we can't save it to PlayFab");
            return;
        }

        // A "CurrentSkin" still queued, for example when the skin changes twice within one frame
        // or while a request is in flight, is replaced by the newer choice.
        updateUserData["CurrentSkin"] = DataStore.LocalPlayerData.Inventory.CurrentSkin.InstanceData.ItemInstanceId;
    }

    /// <summary>
    /// Same rules as SaveCurrentSkin. Only a change of instance is queued, under CurrentWeapon, and
    /// a newer choice replaces any queued value.
    /// </summary>
    public void SaveCurrentWeapon(InventoryItem<Weapon> currentWeapon)
    {
        if (currentWeapon == null || currentWeapon.InstanceData.ItemInstanceId == DataStore.LocalPlayerData.Inventory.CurrentWeapon?.InstanceData.ItemInstanceId)
            return;

        DataStore.LocalPlayerData.Inventory.CurrentWeapon = currentWeapon;
        if(DataStore.LocalPlayerData.Inventory.CurrentWeapon.InstanceData == null)
        {
            Debug.LogError("The CurrentWeapon has no instance data, so we can't save it to PlayFab");
            return;
        }

        updateUserData["CurrentWeapon"] = DataStore.LocalPlayerData.Inventory.CurrentWeapon.InstanceData.ItemInstanceId;
    }

    /// <summary>
    /// Same rules as SaveCurrentSkin, queued under CurrentRangedWeapon.
    /// </summary>
    public void SaveCurrentRangedWeapon(InventoryItem<RangedWeapon> currentWeapon)
    {
        if (currentWeapon == null ||
            currentWeapon.InstanceData.ItemInstanceId == DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon?.InstanceData.ItemInstanceId)
        {
            return;
        }

        DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon = currentWeapon;
        if (DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon.InstanceData == null)
        {
            Debug.LogError("The CurrentRangedWeapon has no instance data, so we can't save it to PlayFab");
            return;
        }

        updateUserData["CurrentRangedWeapon"] = DataStore.LocalPlayerData.Inventory.CurrentRangedWeapon.InstanceData.ItemInstanceId;
    }

    /// <summary>
    /// Appends without checking for an existing entry. It is used both during load and after a
    /// successful club purchase.
    /// </summary>
    void AddGolfClubToInventory(GolfClub club, ItemInstance playerItem)
    {
        InventoryItem<GolfClub> inventoryItem = new InventoryItem<GolfClub>(club, playerItem);
        DataStore.LocalPlayerData.Inventory.Clubs.Add(inventoryItem);
    }

    void AddTourToInventory(Tour tour, ItemInstance playerItem)
    {
        InventoryItem<Tour> inventoryItem = new InventoryItem<Tour>(tour, playerItem);
        DataStore.LocalPlayerData.Inventory.Tours.Add(inventoryItem);
    }

    /// <summary>
    /// Each held chest gets its own copy of the catalog chest with the unlock its instance holds on
    /// the backend: unlocking since its UnlockStartTime, and one finished for gems counted as
    /// started long ago, so its time has passed.
    /// </summary>
    static void AddChestToInventory(Chest chest, ItemInstance playerItem)
    {
        // Items without custom data give a null CustomData, so an empty dictionary lets the key
        // checks below treat them as never started.
        var data = playerItem.CustomData ?? new Dictionary<string, string>();
        // A JSON round trip makes a separate Chest object, so setting Unlocking and UnlockedTime
        // here does not change the shared catalog entry or other chests of the same id.
        chest = JsonConvert.DeserializeObject<Chest>(JsonConvert.SerializeObject(chest));
        chest.Unlocking = data.ContainsKey("UnlockStartTime");
        // "Unlocked" wins and gives DateTime.MinValue, even when UnlockStartTime is also present.
        // Without it, a started chest converts its parsed UnlockStartTime, and a chest never
        // started converts 0. long.Parse throws on a non-numeric start time.
        chest.UnlockedTime = data.ContainsKey("Unlocked") ? DateTime.MinValue : TimeUtil.ConvertEpoch(chest.Unlocking ? long.Parse(data["UnlockStartTime"]) : 0);
        InventoryItem<Chest> inventoryItem = new InventoryItem<Chest>(chest, playerItem);
        DataStore.LocalPlayerData.Inventory.Chests.Add(inventoryItem);
    }

    void AddShardToInventory(Shard shard, ItemInstance playerItem)
    {
        InventoryItem<Shard> inventoryItem = new InventoryItem<Shard>(shard, playerItem);
        DataStore.LocalPlayerData.Inventory.Shards.Add(inventoryItem);
    }

    void AddRangedWeaponToInventory(RangedWeapon weapon, ItemInstance playerItem)
    {
        var inventoryItem = new InventoryItem<RangedWeapon>(weapon, playerItem);
        DataStore.LocalPlayerData.Inventory.RangedWeapons.Add(inventoryItem);
    }

    void GetUserData()
    {
        // Fetches only the keys listed by SaveDataKeys and replaces userData with them before
        // marking UserData loaded. A failure is only logged, and the item is not marked.
        PlayFabClientAPI.GetUserData(new GetUserDataRequest() { Keys = SaveDataKeys.GetSaveDataKeys() }, (GetUserDataResult userDataResult) =>
        {
            userData = userDataResult.Data;
            DataItemLoaded(DataLoadItem.UserData);
        }, (PlayFabError error) =>
        {
            Debug.Log("Error getting user data: " + error.GenerateErrorReport());
        });
    }

    void GetUserInventory()
    {
        // Replaces playerItems and the currency balances, then marks Inventory loaded. A failure
        // is only logged.
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), (GetUserInventoryResult userInventoryResult) =>
            {
                playerItems = userInventoryResult.Inventory;

                SetVirtualCurrencyBalances(userInventoryResult.VirtualCurrency);
                DataItemLoaded(DataLoadItem.Inventory);
            }, (PlayFabError error) =>
            {
                Debug.Log("Error getting user inventory: " + error.GenerateErrorReport());
            });
    }

    /// <summary>
    /// Chests are cleared before the request is sent. If the request fails, the list stays empty
    /// and onSuccess is not called.
    /// </summary>
    public static void ReloadChestInventory(Action onSuccess)
    {
        DataStore.LocalPlayerData.Inventory.Chests.Clear();
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), (GetUserInventoryResult userInventoryResult) =>
        {
            foreach (ItemInstance playerItem in userInventoryResult.Inventory)
            {
                Chest catalogItem;
                // Checks ItemClass before the catalog lookup, so only items the backend labels as
                // chests are rebuilt.
                if (playerItem.ItemClass != "Chest" || !DataStore.ChestCatalog.TryGetItemById(playerItem.ItemId, out catalogItem))
                    continue;

                AddChestToInventory(catalogItem, playerItem);
            }

            onSuccess();
        }, (PlayFabError error) =>
        {
            Debug.Log("Error getting user inventory: " + error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Waits two seconds and logs in again. OnLoginSuccess repeats this until the account's
    /// inventory holds a golf club.
    /// </summary>
    IEnumerator WaitForAccountCreation()
    {
        yield return new WaitForSeconds(2f);
        Login();
    }

    /// <summary>
    /// A brand-new account always returns false and resets the intro flag in PlayerPrefs. An
    /// existing account counts as ready only once its inventory holds at least one GolfClub item.
    /// Example: the first login creates the account and returns false; the retry finds no club and
    /// returns false; a later retry that finds a club returns true.
    /// </summary>
    bool InitialAccountCreationComplete(LoginResult result)
    {
        if (result.NewlyCreated)
        {
            IsNewPlayer = true;
            PlayerPrefs.SetInt("ng_has_shown_intro", 0);
            PlayerPrefs.Save();
            return false;
        }

        foreach(var item in result.InfoResultPayload.UserInventory)
        {
            if (item.ItemClass.Equals("GolfClub"))
                return true;
        }

        return false;
    }

    void OnLoginSuccess (LoginResult result)
	{
        Debug.Log("Logged in to PlayFab");
        PlayFabId = result.PlayFabId;
        PlayFabSessionTicket = result.SessionTicket;

        // Progress and data are applied only after the ready check, so a retried login is counted
        // once.
        if (!InitialAccountCreationComplete(result))
        {
            StartCoroutine(WaitForAccountCreation());
            return;
        }

        itemsLoaded++;
        NotifyLoadProgress();

        // These fields must be set before GetItemCatalog, because the catalog's arrival triggers
        // LoadInventory, which reads both playerItems and userData.
        playerItems = result.InfoResultPayload.UserInventory;
        userData = result.InfoResultPayload.UserData;
        userAccountInfo = result.InfoResultPayload.AccountInfo;

        // Signs in to Facebook only when the account is linked and the SDK is not already signed
        // in. The result is only logged.
        if (HasLinkedFacebook && !FB.IsLoggedIn)
        {
            FB.LogInWithReadPermissions(callback: (ILoginResult loginResult) =>
            {
                Debug.Log("Facebook login result: " + loginResult);
            });
        }

        // Everything that turns stored epoch times into remaining spans (read-only data, the daily
        // challenge timer) depends on ServerTime, so this work waits for the server time before it
        // runs. If GetTime fails, loading stops here and the connection failure is shown.
        GetServerTime((DateTime serverTime) =>
        {
            itemsLoaded++;
            NotifyLoadProgress();

            ServerTime = serverTime;

            ReadTitleData(result.InfoResultPayload.TitleData);
            LoadReadOnlyData(result);
            SetVirtualCurrencyBalances(result.InfoResultPayload.UserVirtualCurrency);
            EventManager.SendGetPlayerProfileData(result.InfoResultPayload.PlayerProfile);

            // Marks three items loaded from the login payload. Inventory is removed from the load
            // action here, so the action then waits only for Catalog.
            DataItemLoaded(DataLoadItem.UserData);
            DataItemLoaded(DataLoadItem.Inventory);
            DataItemLoaded(DataLoadItem.PlayerProfile);

            // Requested last. Its response marks Catalog loaded, which runs LoadInventory.
            GetItemCatalog();

            IsLoggedIn = true;
            // Username counts as loaded only when DisplayName is already set. Otherwise loading
            // stays incomplete until UpdateUserName succeeds.
            if (!string.IsNullOrEmpty(DisplayName))
            {
                DataItemLoaded(DataLoadItem.Username);
            }
        }, () =>
        {
            Debug.LogError("Failed to get server time!");
            EventManager.SendConnectionFailure();
        });
    }

    /// <summary>
    /// Refreshes ServerTime first, because the read-only timers are stored as spans relative to it.
    /// The callback runs on every path: success, a read-only data error, or a GetTime error. In the
    /// GetTime error case nothing is refreshed.
    /// </summary>
    public static void ReloadUserReadOnlyData(Action callback)
    {
        GetServerTime((DateTime serverTime) =>
        {
            ServerTime = serverTime;

            PlayFabClientAPI.GetUserReadOnlyData(new GetUserDataRequest(), (GetUserDataResult result) =>
            {
                ProcessUserReadOnlyData(result.Data);
                if (callback != null)
                {
                    callback();
                }

            }, (PlayFabError error) =>
            {
                Debug.LogError(error.GenerateErrorReport());
                if (callback != null)
                {
                    callback();
                }

            });
        }, () =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    static void ProcessUserReadOnlyData(Dictionary<string, UserDataRecord> readOnlyData)
    {
        // Each timer is applied only when both its time and its count are present. long.Parse and
        // int.Parse throw on a value that is not a number.
        if (readOnlyData.ContainsKey("KillChestTime") && readOnlyData.ContainsKey("KillCount"))
        {
            // Example: a stored time 90 seconds after ServerTime gives 90. A time already past
            // gives a negative number. The cast truncates toward zero, so 89.7 becomes 89.
            TimeSpan spanSinceDecay = CalculateTimeSpan(long.Parse(readOnlyData["KillChestTime"].Value));
            DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest = (long)spanSinceDecay.TotalSeconds;
            DataStore.LocalPlayerData.CurrentEnemiesKilled = int.Parse(readOnlyData["KillCount"].Value);
        }

        if (readOnlyData.ContainsKey("StarChestTime") && readOnlyData.ContainsKey("StarCount"))
        {
            TimeSpan spanSinceDecay = CalculateTimeSpan(long.Parse(readOnlyData["StarChestTime"].Value));
            DataStore.LocalPlayerData.SecondsRemainingStarChest = (long)spanSinceDecay.TotalSeconds;
            DataStore.LocalPlayerData.CurrentStars = int.Parse(readOnlyData["StarCount"].Value);
        }

        if (readOnlyData.ContainsKey("DailyChallengeAttemptsRemaining"))
        {
            DataStore.LocalPlayerData.DailyChallengeTicketCount = int.Parse(readOnlyData["DailyChallengeAttemptsRemaining"].Value);
        }

        int adRewards;
        // TryParse here means a malformed value leaves AdRewardsAvailable unchanged instead of
        // throwing.
        if (readOnlyData.ContainsKey("AdRewardsRemaining") &&
            int.TryParse(readOnlyData["AdRewardsRemaining"].Value, out adRewards))
        {
            IronSourceHelper.AdRewardsAvailable = adRewards;
        }
    }

    void LoadReadOnlyData(LoginResult result)
    {
        ProcessUserReadOnlyData(result.InfoResultPayload.UserReadOnlyData);
    }

    /// <summary>
    /// Stored time minus ServerTime. The result is positive while that time is still ahead and
    /// negative once it has passed. It needs ServerTime to be set first.
    /// </summary>
    public static TimeSpan CalculateTimeSpan(long msSinceEpoch)
    {
        return TimeUtil.ConvertEpoch(msSinceEpoch) - ServerTime;
    }

    /// <summary>
    /// Each entry is applied only if present; absent keys leave the DataStore defaults as they are.
    /// The order matters in two places: DailyChallengeData must be parsed before
    /// CurrentDailyChallenge looks up the challenge by ID, and IAPData must be stored before the
    /// IAP component's Init runs.
    /// </summary>
    void ReadTitleData(Dictionary<string, string> titleData)
    {
        int version;
        if (titleData.ContainsKey(CloudScriptVersionKey) && int.TryParse(titleData[CloudScriptVersionKey], out version))
        {
            // Only a higher title-data version replaces the current one, so the inspector value
            // acts as a floor.
            if(version > cloudScriptVersion)
                cloudScriptVersion = version;
        }

        int gemCost;
        if (titleData.ContainsKey(DataStore.DailyChallengeGemCostKey) && int.TryParse(titleData[DataStore.DailyChallengeGemCostKey], out gemCost))
        {
            DataStore.DailyChallengeGemCost = gemCost;
        }

        if(titleData.ContainsKey("ResortData2"))
            DataStore.ResortData = ResortData.CreateFromJson(titleData["ResortData2"]);

        if (titleData.ContainsKey("DailyChallengeData"))
            DataStore.DailyChallengeData = DailyChallengeData.CreateFromJson(titleData["DailyChallengeData"]);

        if (titleData.ContainsKey("CurrentDailyChallenge"))
        {
            string currentChallenge = titleData["CurrentDailyChallenge"];
            CloudScriptFunctions.GetDailyChallengeResult result = JsonConvert.DeserializeObject<CloudScriptFunctions.GetDailyChallengeResult>(currentChallenge);
            // Starts the daily challenge timer with the seconds left until the challenge's
            // endTime, measured from ServerTime.
            Timers.DailyChallengeTimer.TimeRemaining = (float)CalculateTimeSpan(result.endTime).TotalSeconds;
            Timers.DailyChallengeTimer.CurrentState = Timers.TimerState.Started;
            DataStore.LocalPlayerData.DailyChallenge = DataStore.DailyChallengeData.DailyChallenges.Find(x => x.ID == result.ID);
            DataStore.LocalPlayerData.DailyChallenge.ResortID = result.ResortID;
            DataStore.LocalPlayerData.DailyChallenge.HoleID = result.HoleID;
        }

        if (titleData.ContainsKey("IAP"))
        {            
            DataStore.IAPData = IAPData.CreateFromJson(titleData["IAP"]);
            // Looks up the scene's IAP component and initialises it after IAPData is stored, so
            // Init can use the new data.
            IAP loader = FindObjectOfType<IAP>();
            loader.Init();
        }

        int enemiesRequired;
        if (titleData.ContainsKey(DataStore.EnemyChestEnemiesRequiredKey) && int.TryParse(titleData[DataStore.EnemyChestEnemiesRequiredKey], out enemiesRequired))
        {
            DataStore.EnemyChestEnemiesRequired = enemiesRequired;
        }

        int starsRequired;
        if (titleData.ContainsKey(DataStore.StarChestStarsRequiredKey) && int.TryParse(titleData[DataStore.StarChestStarsRequiredKey], out starsRequired))
        {
            DataStore.StarChestStarsRequired = starsRequired;
        }

        if (titleData.ContainsKey("UpgradeData"))
        {
            DataStore.UpgradeData = UpgradeData.CreateFromJson(titleData["UpgradeData"]);
        }
    }

	void OnLoginFailure (PlayFabError error)
	{
        Debug.LogError("Failed to login: " + error.GenerateErrorReport());
        EventManager.SendConnectionFailure();
    }

    /// <summary>
    /// Updates only the currencies present in the dictionary. Subscribers are notified with null
    /// args even when neither currency was present.
    /// </summary>
    void SetVirtualCurrencyBalances(Dictionary<string, int> currencyBalances)
    {
        if (currencyBalances.ContainsKey(CurrencyTypes.CurrencyTypeGems))
            DataStore.LocalPlayerData.Gems = currencyBalances[CurrencyTypes.CurrencyTypeGems];

        if (currencyBalances.ContainsKey(CurrencyTypes.CurrencyTypeGold))
            DataStore.LocalPlayerData.Gold = currencyBalances[CurrencyTypes.CurrencyTypeGold];

        _onVirtualCurrenciesUpdated?.Invoke(this, null);
    }

    /// <summary>
    /// Changes only the local balance, with no server call. A later UpdateVirtualCurrencyBalance
    /// overwrites it with the server value. Other currency types are ignored, but the event still
    /// fires.
    /// </summary>
    public void AddVirtualCurrency(CurrencyType currencyType, int currencyAmount)
    {
        switch (currencyType)
        {
            case CurrencyType.Gold:
                DataStore.LocalPlayerData.Gold += currencyAmount;
                break;
            case CurrencyType.Gems:
                DataStore.LocalPlayerData.Gems += currencyAmount;
                break;
            default:
                break;
        }

        _onVirtualCurrenciesUpdated?.Invoke(this, null);
    }

    /// <summary>
    /// Sends the club selection immediately rather than through the Update queue. A failure is only
    /// logged, and the local selection is not reverted.
    /// </summary>
    public void SaveCurrentClub(InventoryItem<GolfClub> selectedClub)
    {
        string key = SaveDataKeys.ClubTypeToSaveKey(selectedClub.CatalogData.ClubType);
        UpdateUserDataRequest request = new UpdateUserDataRequest()
        {
            Data = new Dictionary<string, string> { { key, selectedClub.InstanceData.ItemInstanceId } },
            Permission = UserDataPermission.Private
        };

        PlayFabClientAPI.UpdateUserData(request,
            (UpdateUserDataResult updateResult) =>
            {
                //This method intentionally left blank
            },
            (PlayFabError error) =>
            {
                Debug.LogError("Failed to save user club selection data: " + error.GenerateErrorReport());
            });
    }

    /// <summary>
    /// On success, stores the name, broadcasts it and marks Username loaded. This is how a player
    /// with no display name finishes the initial load. Each later rename adds one more to the
    /// progress count.
    /// </summary>
    public void UpdateUserName (string userName)
	{
		PlayFabClientAPI.UpdateUserTitleDisplayName (new UpdateUserTitleDisplayNameRequest () {
			DisplayName = userName
		},
		(UpdateUserTitleDisplayNameResult result) =>
		{
			DisplayName = userName;

            EventManager.SendSaveUserName(userName);
            DataItemLoaded(DataLoadItem.Username);
        },
		(PlayFabError error) =>
		{
            Debug.LogError ("Failed to save user name: " + error.GenerateErrorReport ());
		});
	}

    List<DataLoadedAction> dataLoadedActions;
    /// <summary>
    /// For each action, drops any required items that are no longer pending. When its list becomes
    /// empty, the callback runs. Finished actions are removed only after the loop, because the list
    /// cannot change while it is being enumerated.
    /// </summary>
    void CheckLoadActions()
    {
        List<DataLoadedAction> removeActions = new List<DataLoadedAction>();
        foreach(DataLoadedAction action in dataLoadedActions)
        {
            List<DataLoadItem> allRemoves = new List<DataLoadItem>();
            foreach(DataLoadItem load in action.RequiredItems)
            {
                if (!waitForLoad.Contains(load))
                {
                    allRemoves.Add(load);
                }
            }

            foreach(var itemToRemove in allRemoves)
            {
                action.RequiredItems.Remove(itemToRemove);
            }

            if(action.RequiredItems.Count == 0)
            {
                action.Callback();
                removeActions.Add(action);
            }
        }

        foreach (var action in removeActions)
            dataLoadedActions.Remove(action);
    }

    /// <summary>
    /// Marks one item done, fires any actions that now have everything they need, and reports
    /// progress. Example of the full sequence: login 1/7, server time 2/7, UserData, Inventory and
    /// PlayerProfile 3 to 5/7, Username 6/7, Catalog 7/7, which empties waitForLoad and sends
    /// HasAllData.
    /// </summary>
    void DataItemLoaded(DataLoadItem dataItem)
    {
        waitForLoad.Remove(dataItem);
        CheckLoadActions();

        itemsLoaded++;
        NotifyLoadProgress();

        if (!sentAllDataLoaded && waitForLoad.Count == 0)
        {
            sentAllDataLoaded = true;
            EventManager.SendHasAllData();
        }
    }

#region Virtual Goods
    /// <summary>
    /// Each club selection change raised by EventManager is saved straight away through
    /// SaveCurrentClub. The subscription exists only while this component is enabled.
    /// </summary>
    void OnClubSelectionChanged(InventoryItem<GolfClub> club)
    {
        SaveCurrentClub(club);
    }

    public void PurchaseGolfClub(GolfClub club, CurrencyType currencyType)
    {
        // Uses the club's price in the requested currency. A club with no price in that currency
        // is refused before any request is sent.
        Cost cost = club.CurrencyPrices.Where(price => price.Currency == currencyType).FirstOrDefault();
        if (cost == null)
        {
            Debug.LogErrorFormat("You can't buy a {0} with {1}", club.DisplayName, currencyType);
            return;
        }

        var currencyBalances = new Dictionary<CurrencyType, int>
        {
            {CurrencyType.Gems, DataStore.LocalPlayerData.Gems },
            {CurrencyType.Gold, DataStore.LocalPlayerData.Gold }
        };

        // Checks the local balance only. Example: a club priced 500 Gold with 300 Gold on hand is
        // refused with a log message and no request.
        if (cost.Amount > currencyBalances[cost.Currency])
        {
            Debug.LogErrorFormat("You need {0} {1} to buy a {2}, but you only have {3}", cost.Amount, currencyType, club.DisplayName, currencyBalances[cost.Currency]);
            return;
        }
        PurchaseItemRequest request = new PurchaseItemRequest
        {
            ItemId = club.ItemId,
            Price = cost.Amount,
            VirtualCurrency = CurrencyTypeConverter.FromCurrencyType(currencyType)
        };

        PlayFabClientAPI.PurchaseItem(request, (PurchaseItemResult purchaseResult) =>
        {
            foreach (ItemInstance playerItem in purchaseResult.Items)
            {
                GolfClub catalogClub;
                if (DataStore.ClubCatalog.TryGetItemById(playerItem.ItemId, out catalogClub))
                {
                    AddGolfClubToInventory(catalogClub, playerItem);
                }

                Debug.LogFormat("Successfully purchased {0} for {1} {2}", playerItem.DisplayName, playerItem.UnitPrice, playerItem.UnitCurrency);
            }
            // Refetches the inventory to get the server's balances after the charge, which also
            // replaces playerItems.
            UpdateVirtualCurrencyBalance();
        }, (PlayFabError error) =>
        {
            Debug.LogErrorFormat("Error purchasing {0}: {1}", club.DisplayName, error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Refreshes balances, then consumes consumeCount of each granted item. onSuccess or onFailure
    /// runs once per granted item, so a purchase that grants two items calls back twice. A failed
    /// purchase calls onFailure once.
    /// </summary>
    void PurchaseAndConsumeItem(PurchaseItemRequest purchaseRequest, int consumeCount, Action onSuccess, Action onFailure)
    {
        PlayFabClientAPI.PurchaseItem(purchaseRequest, (PurchaseItemResult purchaseResult) =>
        {
            UpdateVirtualCurrencyBalance();
            foreach (var playerItem in purchaseResult.Items)
            {
                PlayFabClientAPI.ConsumeItem(new ConsumeItemRequest()
                {
                    ConsumeCount = consumeCount,
                    ItemInstanceId = playerItem.ItemInstanceId
                }, (ConsumeItemResult consumeResult) =>
                {
                    onSuccess();
                }, error =>
                {
                    onFailure();
                });
            }
        }, error =>
        {
            onFailure();
        });
    }

    /// <summary>
    /// Buys the tour with its Gold price and consumes one use of each granted instance. It reports
    /// through the callbacks instead of adding the tour to the inventory.
    /// </summary>
    public void PurchaseGolfTour(Tour tour, Action onSuccess, Action onFailure)
    {
        var cost = tour.CurrencyPrices.Where(x => x.Currency == CurrencyType.Gold).First();
        if (cost == null)
            return;

        PurchaseItemRequest request = new PurchaseItemRequest
        {
            CatalogVersion = CurrentCatalogVersion,
            ItemId = tour.ItemId,
            Price = cost.Amount,
            VirtualCurrency = CurrencyTypeConverter.FromCurrencyType(cost.Currency)
        };
        PurchaseAndConsumeItem(request, 1, onSuccess, onFailure);
    }

    /// <summary>
    /// chestNumber is an index into Inventory.Chests. The cloud script finishUnlockChest is given
    /// the instance id and gem cost. The result's "Result" field must be the string "true" for gems
    /// to be deducted locally and onSuccess to be called with the same index. Any other result, or
    /// an error, calls nothing back.
    /// </summary>
    public void FinishUnlockChest(int gemCostValue, int chestNumber, Action<int> onSuccess)
    {
        var chest = DataStore.LocalPlayerData.Inventory.Chests[chestNumber].InstanceData;
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "finishUnlockChest",
            FunctionParameter = new { chestItemId = chest.ItemInstanceId, gemCost = gemCostValue }
        },
        result =>
        {
            Debug.LogFormat("Successfully executed function {0}", result.FunctionName);

            var resultDict = (JsonObject)result.FunctionResult;

            var didFinish = ((string)resultDict["Result"]) == "true" ? true : false;
            if (didFinish)
            {
                // Deducts the gems only locally, mirroring the server-side charge, and does not
                // refetch the balance.
                DataStore.LocalPlayerData.Gems -= gemCostValue;
                onSuccess(chestNumber);
            }
        },
        error =>
        {
            Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport());
        });
    }

    public void PurchaseChest(Chest chest)
    {
        // Chests can be bought only with Gold. The same local balance check as PurchaseGolfClub
        // runs before the request.
        var cost = chest.CurrencyPrices.FirstOrDefault(price => price.Currency == CurrencyType.Gold);
        if (cost == null)
        {
            Debug.LogErrorFormat("You can't buy a {0} with {1}", chest.DisplayName, CurrencyType.Gold);
            return;
        }

        var currencyBalances = new Dictionary<CurrencyType, int>
        {
            {CurrencyType.Gems, DataStore.LocalPlayerData.Gems },
            {CurrencyType.Gold, DataStore.LocalPlayerData.Gold }
        };

        if (cost.Amount > currencyBalances[cost.Currency])
        {
            Debug.LogErrorFormat("You need {0} {1} to buy a {2}, but you only have {3}", cost.Amount, CurrencyType.Gold, chest.DisplayName, currencyBalances[cost.Currency]);
            return;
        }
        PurchaseItemRequest request = new PurchaseItemRequest
        {
            ItemId = chest.ItemId,
            Price = cost.Amount,
            VirtualCurrency = CurrencyTypeConverter.FromCurrencyType(CurrencyType.Gold)
        };

        PlayFabClientAPI.PurchaseItem(request, (PurchaseItemResult purchaseResult) =>
        {
            foreach (ItemInstance playerItem in purchaseResult.Items)
            {
                Chest catalogChest;
                if (DataStore.ChestCatalog.TryGetItemById(playerItem.ItemId, out catalogChest))
                {
                    // Each purchased chest gets its own copy with unlock state read from the new
                    // instance's custom data.
                    AddChestToInventory(catalogChest, playerItem);
                }

                Debug.LogFormat("Successfully purchased {0} for {1} {2}", playerItem.DisplayName, playerItem.UnitPrice, playerItem.UnitCurrency);
            }
            UpdateVirtualCurrencyBalance();
        }, (PlayFabError error) =>
        {
            Debug.LogErrorFormat("Error purchasing {0}: {1}", chest.DisplayName, error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Refetches the whole inventory to refresh balances, replacing playerItems too. It does not
    /// rebuild DataStore inventory lists. A failure is only logged.
    /// </summary>
    public void UpdateVirtualCurrencyBalance()
    {
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), (GetUserInventoryResult userInventoryResult) =>
        {
            playerItems = userInventoryResult.Inventory;

            SetVirtualCurrencyBalances(userInventoryResult.VirtualCurrency);
        }, (PlayFabError error) =>
        {
            Debug.Log("Error getting user inventory: " + error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Opens the container instance on the server and passes every granted item to onSuccess. On
    /// error it only logs, and onSuccess is not called.
    /// </summary>
    public static void OpenChest(ItemInstance chest, Action<List<ItemInstance>> onSuccess)
    {
        var itemsGranted = new List<ItemInstance>();

        PlayFabClientAPI.UnlockContainerInstance(new UnlockContainerInstanceRequest
        {
            ContainerItemInstanceId = chest.ItemInstanceId
        }, (UnlockContainerItemResult result) =>
        {
            Debug.LogFormat("Successfully opened {0}", chest.DisplayName);

            foreach (var grantedItem in result.GrantedItems)
            {
                itemsGranted.Add(grantedItem);
            }

            onSuccess(itemsGranted);

        }, (PlayFabError error) =>
        {
            Debug.LogFormat("Error opening {0}: " + error.GenerateErrorReport(), chest.DisplayName);
        });
    }

    /// <summary>
    /// Thin wrapper over GetTime. The error details are dropped and onError receives no arguments.
    /// </summary>
    public static void GetServerTime(Action<DateTime> onSuccess, Action onError)
    {
        PlayFabClientAPI.GetTime(new GetTimeRequest(), (GetTimeResult result)=>
        {
            Debug.LogFormat("Current server time is {0}", result.Time);
            onSuccess(result.Time);
        }, (PlayFabError error) =>
        {
            onError();
        });
    }

    /// <summary>
    /// Asks the backend to start unlocking this chest instance. Local chest state is not updated
    /// here; ReloadChestInventory rebuilds it from the backend's custom data.
    /// </summary>
    public void StartChestOpen(ItemInstance chest)
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "startUnlockChest", // Arbitrary function name (must exist in your uploaded cloud.js file)
            FunctionParameter = new { chestItemId = chest.ItemInstanceId }
        },
        result =>
        {
            Debug.LogFormat("Successfully executed function {0}", result.FunctionName);
        },
        error =>
        {
            Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Sends the chest instance and slot number to the setChestSlot cloud script. The outcome is
    /// only logged.
    /// </summary>
    public void SetChestSlot(ItemInstance chest, int slot)
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "setChestSlot", // Arbitrary function name (must exist in your uploaded cloud.js file)
            FunctionParameter = new { chestItemId = chest.ItemInstanceId, chestSlot = slot }
        },
        result =>
        {
            Debug.LogFormat("Successfully set chest to slot {0}", slot);
        },
        error =>
        {
            Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport());
        });
    }

    /// <summary>
    /// Returns the Exp statistic's value, or 0 when the statistic is absent or the request fails,
    /// so a zero cannot be told apart from an error.
    /// </summary>
    public void GetExperience(Action<int> returnFunction)
    {
        var request = new GetPlayerStatisticsRequest()
        {
            StatisticNames = new List<string> { ExperienceStatName }
        };

        PlayFabClientAPI.GetPlayerStatistics(request, result =>
        {
            if(result.Statistics.Count > 0)
            {
                returnFunction(result.Statistics[0].Value);
            }
            else
            {
                returnFunction(0);
            }
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            returnFunction(0);
        });
    }

    /// <summary>
    /// Sends the club's instance id to setClubViewed in the chestItemId parameter. The outcome is
    /// only logged.
    /// </summary>
    public void ViewedClub(InventoryItem<GolfClub> club)
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
        {
            FunctionName = "setClubViewed", // Arbitrary function name (must exist in your uploaded cloud.js file)
            FunctionParameter = new { chestItemId = club.InstanceData.ItemInstanceId }
        },
        result =>
        {
            Debug.LogFormat("Successfully executed function {0}", result.FunctionName);
        },
        error =>
        {
            Debug.LogFormat("Could not executed function: " + error.GenerateErrorReport());
        });
    }

    public void SetupClubView(InventoryItem<GolfClub> club)
    {
    }

    #endregion

    #region News
    /// <summary>
    /// Passes the title news list to success. On error it only logs, and success is not called.
    /// </summary>
    public void GetTitleNews(Action<List<TitleNewsItem>> success)
    {
        PlayFabClientAPI.GetTitleNews(new GetTitleNewsRequest(), (GetTitleNewsResult result) =>
        {
            success(result.News);
        }, (PlayFabError error) =>
        {
            Debug.LogError(error.GenerateErrorReport());
        });
    }
#endregion

    #region Stats
    /// <summary>
    /// Statistic names sent to PlayFab. They must match the names the backend records.
    /// </summary>
    public const string ExperienceStatName = "Exp";
    public const string StrokeStatName = "Strokes";
    public const string EnemyStatName = "EnemyKills";
    public const string GamesPlayedStatName = "GamesPlayed";
    public const string CoinsStatName = "CoinsCollected";
    public const string BallDistanceStatName = "BallDistanceTraveled";

    /// <summary>
    /// Requests the six named statistics and maps each returned name to its value. Names missing
    /// from the result are absent from the dictionary. On error it only logs, and returnStats is
    /// not called.
    /// </summary>
    public void GetPlayerStatistics(Action<Dictionary<string, int>> returnStats)
    {
        var statNames = new List<string> { ExperienceStatName, StrokeStatName, EnemyStatName,
            CoinsStatName, BallDistanceStatName, GamesPlayedStatName };

        var request = new GetPlayerStatisticsRequest()
        {
            StatisticNames = statNames
        };

        PlayFabClientAPI.GetPlayerStatistics(request, result =>
        {
            var statValues = new Dictionary<string, int>();
            foreach(var stat in result.Statistics)
            {
                statValues.Add(stat.StatisticName, stat.Value);
            }

            returnStats(statValues);
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
        });

    }
    #endregion

    #region Refilling Balls
    /// <summary>
    /// Consumes one use of the ball on the server. winnings and tour are passed unchanged to
    /// whichever callback runs.
    /// </summary>
    public void ConsumePlayerBall(InventoryItem<Ball> ball, Action<int, string> onSuccess, Action<int, string> onFailure, int winnings, string tour)
    {
        PlayFabClientAPI.ConsumeItem(new ConsumeItemRequest()
        {
            ConsumeCount = 1,
            ItemInstanceId = ball.InstanceData.ItemInstanceId
        }, (ConsumeItemResult result) =>
        {
            Debug.Log("Successfully consumed: " + ball.CatalogData.ItemId);
            // Mirrors the server-side decrement locally, so the shown count matches without
            // refetching the inventory.
            ball.InstanceData.RemainingUses = ball.InstanceData.RemainingUses - 1;
            onSuccess(winnings, tour);
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure(winnings, tour);
        });
    }
    #endregion
}
