/*
 * Wraps the PlayFab CloudScript calls that run the game's server-side logic for stars, kill
 * chests, game start and end, daily challenges, shard unlocks and upgrades, store purchases, ad
 * rewards, chest timers and double gold. Every public method builds an ExecuteCloudScriptRequest
 * pinned to the revision in PlayFabManager.CloudScriptVersion and returns at once. The outcome
 * arrives later through PlayFab's result or error callback. The returned JSON becomes one of the
 * small serializable structs declared here, through Newtonsoft, Unity's JsonUtility or by reading
 * keys from a PlayFab JsonObject. The unlock and upgrade methods also patch
 * DataStore.LocalPlayerData on success, so the local inventory, shard counts and gold follow the
 * server without a reload.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using PlayFab.Json;
using TelreRex.Data;
using Newtonsoft.Json;

/// <summary>
/// Holds only constant script names and result types, with no mutable state, so each method can be
/// called on its own and callers track their own pending requests.
/// </summary>
public static class CloudScriptFunctions
{
    /// <summary>
    /// Each constant is sent as FunctionName and has to match the handler name exported by the
    /// pinned CloudScript revision.
    /// </summary>
    const string GiveStarsFunctionName = "giveStars";
    const string StartGameFunctionName = "startGameInResort";
    const string EndGameFunctionName = "endGame";
    const string UpdateKillChestFunctionName = "updateKillChest";
    const string StartDailyChallengeFunctionName = "startDailyChallenge";   
    const string PurchaseClubUnlock = "unlockClub";
    const string PurchaseWeaponUnlock = "unlockWeapon";
    const string CheckPurchases = "checkPurchases";
    const string PurchaseSkinUnlock = "unlockSkin";
    const string GetAdRewardScriptName = "getAdReward";
    const string PurchaseItemUpgrade = "upgradeItem";
    const string InitialiseItemLevel = "initItemLevel";
    const string GemSpendResetChestTimerScriptName = "gemSpendResetChestTimer";
    const string UseDoubleGoldScriptName = "useDoubleGold";
    const string BuyDailyChallengeScriptName = "buyDailyChallenge";

    /// <summary>
    /// The result structs are filled from the script's JSON by field name, so renaming a field
    /// changes which key it reads, and a field with no matching key keeps its default value.
    /// </summary>
    [System.Serializable]
    public struct GiveStarsResult
    {
        public int starCount;
        public int starChestWaitTime;
        public bool newChest;
    }

    [System.Serializable]
    public struct UpdateKillChestResult
    {
        public int killCount;
        public int killChestWaitTime;
        public bool newChest;
    }

    [System.Serializable]
    public struct StartGameResult
    {
        public int resortID;
        public int holeID;
        public int windSpeed;
        public int windDir;
    }

    [System.Serializable]
    public struct StartDailyChallengeResult
    {
        public bool ok;
        public int windSpeed;
        public int windDir;
    }

    [System.Serializable]
    public struct GetAdRewardResult
    {
        public int AdRewardsRemaining;
        public int GemCount;
    }

    [System.Serializable]
    public struct CheckPurchasesResult
    {
        public string CurrencyType;
        public int CurrencyAmount;
    }

    /// <summary>
    /// CheckStorePurchases deserializes this wrapper rather than a bare array, so the script's
    /// result has to be an object whose Results member holds the purchases.
    /// </summary>
    [System.Serializable]
    public struct CheckPurchasesResultArrayWrapper
    {
        public CheckPurchasesResult[] Results;
    }

    /// <summary>
    /// EndGame builds this struct by hand from the "gold", "hasWon" and "reward" keys rather than
    /// deserializing it, so these field names need not match the JSON.
    /// </summary>
    [System.Serializable]
    public struct EndGameResult
    {
        public bool HasWon;
        public int GoldWon;
        public string RewardID;
    }

    [System.Serializable]
    public struct GemSpendResetChestTimerResult
    {
        public int GemCost;
    }

    /// <summary>
    /// Filled through CreateFromString from a JSON string supplied by the caller, not from a
    /// CloudScript call made in this class.
    /// </summary>
    [System.Serializable]
    public struct GetDailyChallengeResult
    {
        public int ID;
        public int ResortID;
        public int HoleID;
        public long startTime;
        public long endTime;

        /// <summary>
        /// JsonConvert throws on malformed JSON, so callers parsing stored text should expect an
        /// exception rather than a default struct.
        /// </summary>
        public static GetDailyChallengeResult CreateFromString(string data)
        {
            return JsonConvert.DeserializeObject<GetDailyChallengeResult>(data);
        }
    }

    //
    // Star Functions
    //

    public static void GiveStars(int starCount, Action<GiveStarsResult> onSuccess, Action onFailure)
    {
        // The anonymous object { starCount } is serialized with the member name as its key, so
        // renaming the parameter changes the key the script receives. GeneratePlayStreamEvent asks
        // PlayFab to record the call as a PlayStream event.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        { 
            FunctionName = GiveStarsFunctionName,
            FunctionParameter = new { starCount },
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result => 
        {
            // FunctionResult is the script's return value, and ToString on it yields JSON text
            // that Newtonsoft maps onto the struct.
            var data = JsonConvert.DeserializeObject<GiveStarsResult>(result.FunctionResult.ToString());
            onSuccess(data);
          
        }, error => 
        {
            // onFailure carries no detail, so the caller cannot tell one failure reason from
            // another; only the log holds the report.
            Debug.LogError($"Failed to award stars: {error.GenerateErrorReport()}");
            onFailure();          
        });       
    }

    //
    // Kill Chest Functions
    //

    public static void UpdateKillChest(int killCount, Action<UpdateKillChestResult> onSuccess, Action onFailure)
    {
        // The count is sent under the key "killCount", and the result is parsed the same way as in
        // GiveStars.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = UpdateKillChestFunctionName,
            FunctionParameter = new { killCount },
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
            var data = JsonConvert.DeserializeObject<UpdateKillChestResult>(result.FunctionResult.ToString());
            onSuccess(data);

        }, error =>
        {
            Debug.LogError($"Failed to award kills: {error.GenerateErrorReport()}");
            onFailure();
        });
    }

    //
    // Start Game Function
    //

    public static void StartGame(int resortID, Action<StartGameResult> onSuccess, Action onFailure)
    {
        // resortID is the only parameter sent; the hole and wind values come back from the script
        // in StartGameResult.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = StartGameFunctionName,
            FunctionParameter = new { resortID },
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
            var data = JsonConvert.DeserializeObject<StartGameResult>(result.FunctionResult.ToString());
            onSuccess(data);

        }, error =>
        {
            // This failure is logged at normal level, not as an error, so it does not stand out in
            // the console the way the other failures do.
            Debug.Log($"StartGame Error: {error.GenerateErrorReport()}");
            onFailure();
        });
    }

    public static void StartDailyChallenge(Action<StartDailyChallengeResult> onSuccess, Action onFailure)
    {
        // FunctionParameter is null, so the script receives no arguments for this call.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = StartDailyChallengeFunctionName,
            FunctionParameter = null,
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
            var data = JsonConvert.DeserializeObject<StartDailyChallengeResult>(result.FunctionResult.ToString());
            // A reply that reaches the client with ok set to false goes to onFailure, the same
            // callback as a transport error, so callers see both cases alike.
            if(data.ok)
            {
                onSuccess(data);
            }
            else
            {
                Debug.LogError($"Failed to start daily challenge");             
                onFailure();
            }
          

        }, error =>
        {
            Debug.LogError($"StartGame Error: {error.GenerateErrorReport()}");
            onFailure();
        });
    }

    //
    // Buy Daily challenge
    //

    public static void BuyDailyChallenge(Action onSuccess, Action onFailure)
    {
        // The script's return value is ignored, and any response that is not a PlayFab error
        // counts as a successful purchase.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = BuyDailyChallengeScriptName,
            FunctionParameter = null,
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
            onSuccess();
        }, error =>
        {
            Debug.LogError($"BuyDailyChallenge Error: {error.GenerateErrorReport()}");
            onFailure();
        });
    }

    //
    // End Game Function
    //

    public static void EndGame(GameStatsController stats, Action<EndGameResult> onSuccess, Action onFailure)
    {
        // Course information is read from MainController at call time, so EndGame has to run
        // before CourseInfo is switched to another hole.
        MainController.CourseInformation courseInfo = MainController.CourseInfo;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = EndGameFunctionName,
        };

        // dailyChallengeID is -1 when the attempt is not a daily challenge. Otherwise it is read
        // from the locally stored challenge, so DataStore.LocalPlayerData.DailyChallenge must be
        // set before a daily attempt ends.
        request.FunctionParameter = new
        {
            resortID = courseInfo.resortID,
            holeID = courseInfo.holeID,
            score = stats.TotalScore,
            strokes = stats.Strokes,
            killCount = stats.NinjasKilled,
            coinCount = stats.CoinsCollected,
            ballDistance = stats.BallDistanceTraveled,
            isDailyChallenge = MainController.IsDailyChallengeAttempt,
            dailyChallengeID = MainController.IsDailyChallengeAttempt ? DataStore.LocalPlayerData.DailyChallenge.ID : -1
        };

        request.GeneratePlayStreamEvent = true;
        request.RevisionSelection = CloudScriptRevisionOption.Specific;
        request.SpecificRevision = PlayFabManager.CloudScriptVersion;

        PlayFabClientAPI.ExecuteCloudScript(request, result =>
        {
            // The result is read key by key instead of deserialized, and each missing key keeps
            // its default. For example, a reply of only {"hasWon":true} gives HasWon true, GoldWon
            // 0 and an empty RewardID.
            JsonObject rawResult = (JsonObject)result.FunctionResult;

            object value;
            int goldWon = 0;
            if(rawResult.TryGetValue("gold", out value))
            {
                // Convert accepts whichever numeric type the JSON parser produced, such as a long
                // or a double, where unboxing straight to int would throw.
                goldWon = Convert.ToInt32(value);
            }

            bool hasWon = false;
            if (rawResult.TryGetValue("hasWon", out value))
            {
                hasWon = Convert.ToBoolean(value);
            }

            string rewardId = "";
            if (rawResult.TryGetValue("reward", out value))
            {
                rewardId = value.ToString();
            }

            EndGameResult endGameResult = new EndGameResult
            {
                HasWon = hasWon,
                GoldWon = goldWon,
                RewardID = rewardId
            };

            onSuccess(endGameResult);

        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure();
        });

    }


    //
    // Unlock Club With Shards Function
    //

    public static void UnlockClubWithShards(Shard shard, Action onSuccess, Action onFailure)
    {
        // The shard's ShardItemID is used as the club's catalog ID and its ItemId as the shard ID.
        // Both are sent to the script, and clubID is reused below to find the club locally.
        string clubID = shard.ShardItemID;
        string shardID = shard.ItemId;

        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = PurchaseClubUnlock,
            FunctionParameter = new { clubID,  shardID},
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {


            // The catalog lookup runs only after the script call has succeeded, so a club missing
            // from the local catalog still ends in onFailure.
            if (DataStore.ClubCatalog.TryGetItemById(clubID, out GolfClub golfClub))
            {
                // An absent "clubInstance" key and a value of "-1" are both treated as no unlock,
                // and both lead to onFailure.
                if (((JsonObject)result.FunctionResult).TryGetValue("clubInstance", out object output))
                {
                  
                    if ((string)output != "-1")
                    {
                        // The instance is built locally from the returned instance ID and the
                        // catalog entry, starting at Level "1", so the club can be used at once
                        // without refetching the inventory.
                        ItemInstance instance = new PlayFab.ClientModels.ItemInstance();
                        instance.ItemInstanceId = (string)output;
                        instance.CustomData ??= new Dictionary<string, string>();
                        instance.CustomData.Add("Level", "1");
                        instance.ItemId = golfClub.ItemId;
                        instance.ItemClass = golfClub.ItemClass;
                        instance.DisplayName = golfClub.DisplayName;

                        InventoryItem<GolfClub> inventoryItem = new InventoryItem<GolfClub>(golfClub, instance);

                        DataStore.LocalPlayerData.Inventory.Clubs.Add(inventoryItem);
                        // The unlock price, UpgradeData's entry 0, is removed locally; this count
                        // must match what the server script deducts, or the local shard total
                        // drifts until the next inventory reload.
                        DataStore.LocalPlayerData.Inventory.RemoveShards(golfClub, DataStore.UpgradeData.Upgrades[0].Shards);
                     
                        Debug.Log($"Successfully unlocked club: {clubID}");
                        onSuccess();
                    }
                    else
                    {
                        Debug.LogError("No instance returned");
                        onFailure();
                    }
                }
                else
                {
                    Debug.LogError("No instance returned");
                    onFailure();
                }
            }
            else
            {
                Debug.LogError($"Club with ID: {clubID} not found.");
                onFailure();
            }
       

            
        }, error => 
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure();
        });
    }

    //
    // Upgrade Item Function
    //

    public static void UpgradeItem(Shard shard, ShardTypes type, Action onSuccess, Action onFailure)
    {
        // Same split as the unlock methods: itemId selects the club or weapon to upgrade and
        // shardId the shards that pay for it.
        string itemId = shard.ShardItemID;
        string shardId = shard.ItemId;

        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = PurchaseItemUpgrade,
            FunctionParameter = new { itemId, shardId },
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {

            // level holds the item's level before the upgrade. It stays -1 when no inventory item
            // of the given type has a matching catalog ID, or when type has no case below.
            var level = -1;
            switch(type)
            {
                case ShardTypes.GolfClub:

                    // Only the first club with a matching catalog ID is changed, because the break
                    // ends the search. For example, a club stored at Level "3" is read as 3 and
                    // rewritten as "4".
                    foreach (var clubItem in DataStore.LocalPlayerData.Inventory.Clubs)
                    {
                        if (clubItem.CatalogData.ItemId == itemId)
                        {
                            // An item with no custom data or no "Level" entry is treated as level
                            // 1, the level every unlock starts at.
                            clubItem.InstanceData.CustomData ??= new Dictionary<string, string>();
                            if (clubItem.InstanceData.CustomData.TryGetValue("Level", out string lvl))
                            {
                                // Convert.ToInt32 throws if the stored Level is not a whole-number
                                // string.
                                level = Convert.ToInt32(lvl);
                            }
                            else
                            {
                                level = 1;
                            }

                            int newLevel = level + 1;
                            clubItem.InstanceData.CustomData["Level"] = newLevel.ToString();
                            break;
                        }
                    }

                    break;

                case ShardTypes.Weapon:

                    // Weapons follow the same rule as clubs: a null CustomData gets an empty
                    // dictionary, and a missing Level counts as 1.
                    foreach(var weaponItem in DataStore.LocalPlayerData.Inventory.Weapons)
                    {
                        if(weaponItem.CatalogData.ItemId == itemId)
                        {
                            weaponItem.InstanceData.CustomData ??= new Dictionary<string, string>();
                            if (weaponItem.InstanceData.CustomData.TryGetValue("Level", out string lvl))
                            {
                                level = Convert.ToInt32(lvl);
                            }
                            else
                            {
                                level = 1;
                            }

                            int newLevel = level + 1;
                            weaponItem.InstanceData.CustomData["Level"] = newLevel.ToString();
                            break;


                        }
                    }
             
                    break;
                case ShardTypes.RangedWeapon:

                    // The outcome matches the other two cases: an item that had no custom data
                    // ends at Level "2".
                    foreach (var weaponItem in DataStore.LocalPlayerData.Inventory.RangedWeapons)
                    {
                        if (weaponItem.CatalogData.ItemId == itemId)
                        {
                            // A missing CustomData dictionary is seeded at level 1.
                            if(weaponItem.InstanceData.CustomData == null)
                            {
                                weaponItem.InstanceData.CustomData = new Dictionary<string, string>() { { "Level", "1" } };
                            }

                            if (weaponItem.InstanceData.CustomData.TryGetValue("Level", out string lvl))
                            {
                                level = Convert.ToInt32(lvl);
                            }
                            else
                            {
                                level = 1;
                            }

                            int newLevel = level + 1;
                            weaponItem.InstanceData.CustomData["Level"] = newLevel.ToString();
                            break;

                        }
                    }

                    break;
            }
          
            // The price uses the level before the upgrade, so an item going from 3 to 4 is charged
            // UpgradePrice(3). This has to match the server's pricing, or the local shards and
            // gold drift.
            LevelInfo.UpgradePrice(level, out int shardCost, out int goldCost);

            // Only the first shard stack whose catalog ID equals shardId is reduced, by
            // subtracting shardCost from its RemainingUses.
            foreach(InventoryItem<Shard> shardItem in DataStore.LocalPlayerData.Inventory.Shards)
            {
                if(shardItem.CatalogData.ItemId == shardId)
                {
                    shardItem.InstanceData.RemainingUses = shardItem.InstanceData.RemainingUses - shardCost;
                    break;
                }
            }

            // Gold is lowered locally by the computed goldCost; the server's new balance is not
            // read here.
            DataStore.LocalPlayerData.Gold -= goldCost;

            // level+1 is the new level whenever a matching item was found above.
            Debug.Log($"Successfully upgraded item: {itemId} to level {level+1}");
            onSuccess();

        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure();
        });
    }

    //
    // Unlock Weapon With Shards Function
    //

    public static void UnlockWeaponWithShards(Shard shard, Action onSuccess, Action onFailure)
    {
        string weaponID = shard.ShardItemID;
        string shardID = shard.ItemId;

        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = PurchaseWeaponUnlock,
            FunctionParameter = new { weaponID, shardID},
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {


            if (DataStore.WeaponCatalog.TryGetItemById(weaponID, out Weapon weapon))
            {
                // Follows the same flow as the club unlock, keyed on "weaponInstance", and adds
                // the result to the Weapons list.
                if (((JsonObject)result.FunctionResult).TryGetValue("weaponInstance", out object output))
                {

                    if ((string)output != "-1")
                    {
                        ItemInstance instance = new PlayFab.ClientModels.ItemInstance();
                        instance.ItemInstanceId = (string)output;
                        instance.CustomData ??= new Dictionary<string, string>();
                        instance.CustomData.Add("Level", "1");
                        instance.ItemId = weapon.ItemId;
                        instance.ItemClass = weapon.ItemClass;
                        instance.DisplayName = weapon.DisplayName;

                        InventoryItem<Weapon> inventoryItem = new InventoryItem<Weapon>(weapon, instance);

                        DataStore.LocalPlayerData.Inventory.Weapons.Add(inventoryItem);
                        // The unlock price, UpgradeData's entry 0, is removed locally per weapon
                        // unlock; this count must match what the server deducts.
                        DataStore.LocalPlayerData.Inventory.RemoveShards(weapon, DataStore.UpgradeData.Upgrades[0].Shards);

                        Debug.Log($"Successfully unlocked weapon: {weaponID}");
                        onSuccess();
                    }
                    else
                    {
                        Debug.LogError("No instance returned");
                        onFailure();
                    }
                }
                else
                {
                    Debug.LogError("No instance returned");
                    onFailure();
                }
            }
            else
            {
                Debug.LogError($"Weapon with ID: {weaponID} not found.");
                onFailure();
            }



        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure();
        });
    }

    //
    // Unlock Skin With Shards Function
    //

    public static void UnlockSkinWithShards(Shard shard, Action onSuccess, Action onFailure)
    {
        string skinID = shard.ShardItemID;
        string shardID = shard.ItemId;

        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = PurchaseSkinUnlock,
            FunctionParameter = new { skinID, shardID},
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {

            if (DataStore.SkinCatalog.TryGetItemById(skinID, out NinjaSkin ninjaSkin))
            {
                if (((JsonObject)result.FunctionResult).TryGetValue("skinInstance", out object output))
                {
                    if ((string)output != "-1")
                    {
                        // Skin instances get no Level custom data, unlike the club and weapon
                        // instances built above.
                        ItemInstance instance = new PlayFab.ClientModels.ItemInstance();
                        instance.ItemInstanceId = (string)output;
                        instance.ItemId = ninjaSkin.ItemId;
                        instance.ItemClass = ninjaSkin.ItemClass;
                        instance.DisplayName = ninjaSkin.DisplayName;

                        InventoryItem<NinjaSkin> inventoryItem = new InventoryItem<NinjaSkin>(ninjaSkin, instance);

                        DataStore.LocalPlayerData.Inventory.Skins.Add(inventoryItem);
                        // A skin unlock removes 20 shards locally, not the upgrade table's entry 0
                        // as for clubs and weapons; this count must match what the server deducts.
                        DataStore.LocalPlayerData.Inventory.RemoveShards(ninjaSkin, 20);

                        Debug.Log($"Successfully unlocked skin: {skinID}");
                        onSuccess();
                    }
                    else
                    {
                        Debug.LogError("No instance returned");
                        onFailure();
                    }
                }
                else
                {
                    Debug.LogError("No instance returned");
                    onFailure();
                }
            }
            else
            {
                Debug.LogError($"Skin with ID: {skinID} not found.");
                onFailure();
            }



        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure();
        });
    }


    //
    // Initialise Item Level Function
    //

    public static void InitItemLevel(ItemInstance item)
    {
        // Sends only the instance ID. Because there are no caller callbacks, the outcome shows up
        // only as a log line.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = InitialiseItemLevel,
            FunctionParameter = new { item.ItemInstanceId },
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
           // The log names item.ItemId, the catalog ID, although the script was given the instance
           // ID.
           Debug.Log($"Successfully set custom data of {item.ItemId}");

        }, error =>
        {
            Debug.LogError($"Did not set custom data");
        });
    }

    //
    // Check Store Purchases Function
    //

    public static void CheckStorePurchases(Action<CheckPurchasesResult[]> onSuccess, Action onFailure)
    {
        // clearPurchases = true is sent with the request, and the returned purchase list is handed
        // to onSuccess unchanged.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = CheckPurchases,
            FunctionParameter = new { clearPurchases = true },
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
            Debug.Log($"Completed CheckStorePurchases"); 
           
            // Unlike the other methods, this one uses Unity's JsonUtility, which matches field
            // names exactly, so the keys must be "Results", "CurrencyType" and "CurrencyAmount"
            // with that casing.
            onSuccess(JsonUtility.FromJson<CheckPurchasesResultArrayWrapper>(result.FunctionResult.ToString()).Results);

        }, error =>
        {
            Debug.LogError($"CheckStorePurchases Error: {error.GenerateErrorReport()}");
            onFailure();
        });
    }



    //
    // Get Ad Reward Function
    //

    public static void GetAdReward(int credits, Action<GetAdRewardResult> onSuccess, Action onFailure)
    {
        // credits is passed through as given; the remaining ad rewards and the gem count come back
        // in GetAdRewardResult.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = GetAdRewardScriptName,
            FunctionParameter = new { credits },
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
            Debug.Log($"Completed GetAdReward");
            var data = JsonConvert.DeserializeObject<GetAdRewardResult>(result.FunctionResult.ToString());
           
            onSuccess(data);

        }, error =>
        {
            Debug.LogError($"GetAdReward Error: {error.GenerateErrorReport()}");
            onFailure();
        });
    }

    //
    // Gem Spend Reset Chest Timer Function
    //

    public static void GemSpendResetChestTimer(MainController.ChestType chestType, int expectedGemCost, Action<GemSpendResetChestTimerResult> onSuccess, Action onFailure)
    {
        // Maps the enum to the string the script receives. Any other chest type calls onFailure
        // synchronously and returns before a request is made.
        string chestTypeString;

        switch(chestType)
        {
            case MainController.ChestType.STAR:
                chestTypeString = "star";
                break;
            case MainController.ChestType.ENEMY:
                chestTypeString = "enemy";
                break;
            default:
                onFailure();
                return;
        }

        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = GemSpendResetChestTimerScriptName,
            FunctionParameter = new { expectedGemCost, chestType = chestTypeString },
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion

        }, result =>
        {
            // A reply without "OK" counts as success, and one without "GemCost" reports a cost of
            // 0. For example, {"GemCost":15} succeeds with 15, while {"OK":false} fails.
            JsonObject rawResult = (JsonObject)result.FunctionResult;

            object value;
            int gemCost = 0;
            if (rawResult.TryGetValue("GemCost", out value))
            {
                gemCost = Convert.ToInt32(value);
            }

            bool ok = true;
            if (rawResult.TryGetValue("OK", out value))
            {
                ok = Convert.ToBoolean(value);
            }

            if(!ok)
            {
                onFailure();
                return;
            }

            GemSpendResetChestTimerResult gemSpendResult = new GemSpendResetChestTimerResult
            {
                GemCost = gemCost,
            };

            // GemCost is the value the script returned, so the caller can compare it with the
            // expectedGemCost it sent.
            onSuccess(gemSpendResult);

        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
            onFailure();
        });
    }

    // Use Double Gold Function

    public static void UseDoubleGold()
    {
        // Sends no parameters and takes no callbacks, so callers cannot learn whether the double
        // gold was consumed; the outcome is only logged.
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
        {
            FunctionName = UseDoubleGoldScriptName,
            GeneratePlayStreamEvent = true,
            RevisionSelection = CloudScriptRevisionOption.Specific,
            SpecificRevision = PlayFabManager.CloudScriptVersion
        }, result =>
        {
            Debug.Log("Double gold consumed");
        }, error =>
        {
            Debug.LogError(error.GenerateErrorReport());
        });
    }
}
