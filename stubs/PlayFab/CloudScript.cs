// Stand-in for the title's CloudScript (server functions run by ExecuteCloudScript): one small handler per function the client calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab
{
    /// <summary>
    /// The server functions. Each reads its parameters, changes the player's state and answers a
    /// JsonObject with the keys the client reads; bad ids and short balances throw, answering an error.
    /// </summary>
    internal static class CloudScript
    {
        private delegate JsonObject Handler(Title t, Player p, JObject a);

        private static readonly Dictionary<string, Handler> Handlers = new Dictionary<string, Handler>
        {
            { "giveStars", (t, p, a) => ChestProgress(t, p, Int(a, "starCount"), "Star", "StarChestStarsRequired", "StarChest", "starCount", "starChestWaitTime") },
            { "updateKillChest", (t, p, a) => ChestProgress(t, p, Int(a, "killCount"), "Kill", "EnemyChestEnemiesRequired", "EnemyChest", "killCount", "killChestWaitTime") },
            { "startGameInResort", StartGameInResort },
            { "endGame", EndGame },
            { "startDailyChallenge", StartDailyChallenge },
            { "buyDailyChallenge", BuyDailyChallenge },
            { "unlockClub", (t, p, a) => Unlock(t, p, Str(a, "clubID"), Str(a, "shardID"), "clubInstance", UnlockShards(t), "GolfClub") },
            { "unlockWeapon", (t, p, a) => Unlock(t, p, Str(a, "weaponID"), Str(a, "shardID"), "weaponInstance", UnlockShards(t), "Weapon", "RangedWeapon") },
            { "unlockSkin", (t, p, a) => Unlock(t, p, Str(a, "skinID"), Str(a, "shardID"), "skinInstance", t.DataInt("SkinUnlockShards"), "NinjaSkin") },
            { "upgradeItem", UpgradeItem },
            { "initItemLevel", (t, p, a) => InitItemLevel(p.Instance(Str(a, "ItemInstanceId"))) },
            { "setClubViewed", (t, p, a) => SetCustomData(p.Instance(Str(a, "chestItemId")), "Viewed", "true") },
            { "checkPurchases", CheckPurchases },
            { "getAdReward", GetAdReward },
            { "useDoubleGold", (t, p, a) => { p.ReadOnlyData["DoubleGold"] = "true"; return Result(("DoubleGold", true)); } },
            { "gemSpendResetChestTimer", GemSpendResetChestTimer },
            { "startUnlockChest", StartUnlockChest },
            { "setChestSlot", (t, p, a) => SetCustomData(Chest(p, a), "Slot", Int(a, "chestSlot").ToString()) },
            { "finishUnlockChest", FinishUnlockChest }
        };

        public static JsonObject Run(Title t, Player p, string functionName, object parameter)
        {
            if (functionName == null || !Handlers.TryGetValue(functionName, out Handler handler))
            {
                throw new BackendException("CloudScript function not found: " + functionName);
            }
            try
            {
                return handler(t, p, parameter == null ? new JObject() : JObject.FromObject(parameter));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new BackendException($"Invalid parameter for {functionName}: {e.Message}");
            }
        }

        private static JsonObject Result(params (string Key, object Value)[] pairs)
        {
            var result = new JsonObject();
            foreach (var pair in pairs)
            {
                result[pair.Key] = pair.Value;
            }
            return result;
        }

        private static JToken Arg(JObject a, string key)
        {
            JToken value = a[key];
            return value == null || value.Type == JTokenType.Null ? throw new BackendException("Missing parameter: " + key) : value;
        }

        private static int Int(JObject a, string key)
        {
            return (int)Math.Round(Arg(a, key).Value<double>());
        }

        private static string Str(JObject a, string key)
        {
            return Arg(a, key).Value<string>();
        }

        private static int Level(ItemInstance item)
        {
            return item.CustomData != null && item.CustomData.TryGetValue("Level", out string level) && int.TryParse(level, out int n) ? n : 1;
        }

        private static JsonObject InitItemLevel(ItemInstance item)
        {
            return SetCustomData(item, "Level", Level(item).ToString());
        }

        private static JsonObject SetCustomData(ItemInstance item, string key, string value)
        {
            item.CustomData ??= new Dictionary<string, string>();
            item.CustomData[key] = value;
            return Result(("ItemInstanceId", item.ItemInstanceId), (key, value));
        }

        private static int Wind(Title t, JObject hole)
        {
            return t.Random.Next((int)hole["MinWindSpeed"], (int)hole["MaxWindSpeed"] + 1);
        }

        private static int SecondsUntil(long ms)
        {
            return (int)Math.Max(0, (ms - Title.NowMs) / 1000);
        }

        /// <summary>
        /// Adds stars or kills to the count; once it reaches the title's requirement and the chest's
        /// cooldown is over, grants the chest, takes the requirement off and starts the cooldown.
        /// </summary>
        private static JsonObject ChestProgress(Title t, Player p, int added, string prefix, string requiredKey, string chestId, string countName, string waitName)
        {
            if (added < 0)
            {
                throw new BackendException("A count to add must not be negative");
            }
            string countKey = prefix + "Count", timeKey = prefix + "ChestTime";
            int count = p.ReadOnlyInt(countKey) + added, required = t.DataInt(requiredKey);
            bool newChest = count >= required && p.ReadOnlyLong(timeKey) <= Title.NowMs;
            if (newChest)
            {
                t.Grant(p, chestId);
                count -= required;
                p.ReadOnlyData[timeKey] = (Title.NowMs + t.DataInt(prefix + "ChestCooldownMinutes") * 60000L).ToString();
            }
            p.ReadOnlyData[countKey] = count.ToString();
            return Result((countName, count), (waitName, SecondsUntil(p.ReadOnlyLong(timeKey))), ("newChest", newChest));
        }

        private static JsonObject StartGameInResort(Title t, Player p, JObject a)
        {
            int resortId = Int(a, "resortID");
            List<JObject> holes = t.Holes(resortId);
            if (holes.Count == 0)
            {
                throw new BackendException("Resort has no holes: " + resortId);
            }
            JObject hole = holes[t.Random.Next(holes.Count)];
            return Result(("resortID", resortId), ("holeID", (int)hole["ID"]), ("windSpeed", Wind(t, hole)), ("windDir", t.Random.Next(360)));
        }

        private static void AddStatistic(Player p, string name, int value)
        {
            p.Statistics[name] = (p.Statistics.TryGetValue(name, out int old) ? old : 0) + value;
        }

        private static void BestStatistic(Player p, string name, int value)
        {
            p.Statistics[name] = p.Statistics.TryGetValue(name, out int old) ? Math.Max(old, value) : value;
        }

        /// <summary>
        /// Records the round in the statistics, credits the coins as gold (doubled once after
        /// useDoubleGold), and for a daily challenge grants the prize its objective earns.
        /// </summary>
        private static JsonObject EndGame(Title t, Player p, JObject a)
        {
            int resortId = Int(a, "resortID"), holeId = Int(a, "holeID"), score = Int(a, "score"), strokes = Int(a, "strokes");
            int par = (int)t.Hole(resortId, holeId)["Par"];
            AddStatistic(p, "Exp", Math.Max(0, score));
            AddStatistic(p, "Strokes", strokes);
            AddStatistic(p, "EnemyKills", Int(a, "killCount"));
            AddStatistic(p, "CoinsCollected", Int(a, "coinCount"));
            AddStatistic(p, "BallDistanceTraveled", Int(a, "ballDistance"));
            AddStatistic(p, "GamesPlayed", 1);
            BestStatistic(p, $"{resortId}_{holeId}_score", score);

            int gold = Int(a, "coinCount") * (p.ReadOnlyData.Remove("DoubleGold") ? 2 : 1);
            p.Add("GC", gold);
            bool hasWon = strokes <= par;
            string reward = "";
            if (Arg(a, "isDailyChallenge").Value<bool>())
            {
                int id = Int(a, "dailyChallengeID");
                JObject challenge = t.Data("DailyChallengeData").Children<JObject>().FirstOrDefault(c => (int)c["ID"] == id)
                    ?? throw new BackendException("Unknown daily challenge: " + id);
                BestStatistic(p, "DailyChallengeScore", score);
                // Objective 0 (MakePar): under par earns the first prize, par the second.
                if ((int)challenge["ObjectiveType"] == 0 && strokes <= par)
                {
                    reward = (string)challenge[strokes < par ? "FirstRewardID" : "SecondRewardID"];
                    t.Grant(p, reward);
                }
                hasWon = reward != "";
            }
            return Result(("gold", gold), ("hasWon", hasWon), ("reward", reward));
        }

        private static JsonObject StartDailyChallenge(Title t, Player p, JObject a)
        {
            int tickets = p.ReadOnlyInt("DailyChallengeAttemptsRemaining");
            if (tickets < 1)
            {
                return Result(("ok", false));
            }
            p.ReadOnlyData["DailyChallengeAttemptsRemaining"] = (tickets - 1).ToString();
            JToken current = t.Data("CurrentDailyChallenge");
            JObject hole = t.Hole((int)current["ResortID"], (int)current["HoleID"]);
            return Result(("ok", true), ("windSpeed", Wind(t, hole)), ("windDir", t.Random.Next(360)));
        }

        private static JsonObject BuyDailyChallenge(Title t, Player p, JObject a)
        {
            p.Spend("NG", t.DataInt("DailyChallengeGemCost"));
            int tickets = p.ReadOnlyInt("DailyChallengeAttemptsRemaining") + 1;
            p.ReadOnlyData["DailyChallengeAttemptsRemaining"] = tickets.ToString();
            return Result(("ok", true), ("DailyChallengeAttemptsRemaining", tickets));
        }

        private static int UnlockShards(Title t)
        {
            return (int)t.Data("UpgradeData")[0]["Shards"];
        }

        /// <summary>The player's stack of a shard that belongs to the item, or null.</summary>
        private static ItemInstance Shards(Title t, Player p, string shardId, string itemId)
        {
            SeedItem shard = t.Item(shardId);
            if (shard.ItemClass != "Shard" || (string)shard.CustomData?["ShardItemID"] != itemId)
            {
                throw new BackendException($"{shardId} is not a shard of {itemId}");
            }
            return p.Inventory.FirstOrDefault(i => i.ItemId == shardId);
        }

        /// <summary>Spends the shards and grants the item; answers "-1" when too few shards or already owned.</summary>
        private static JsonObject Unlock(Title t, Player p, string itemId, string shardId, string key, int shardsNeeded, params string[] itemClasses)
        {
            if (!itemClasses.Contains(t.Item(itemId).ItemClass))
            {
                throw new BackendException($"{itemId} is not a {string.Join(" or ", itemClasses)}");
            }
            ItemInstance shards = Shards(t, p, shardId, itemId);
            if (p.Inventory.Any(i => i.ItemId == itemId) || (shards?.RemainingUses ?? 0) < shardsNeeded)
            {
                return Result((key, "-1"));
            }
            if (shardsNeeded > 0)
            {
                p.UseUp(shards, shardsNeeded);
            }
            return Result((key, t.Grant(p, itemId)[0].ItemInstanceId));
        }

        /// <summary>Spends UpgradeData[level]'s gold and shards and raises the owned item's level by one.</summary>
        private static JsonObject UpgradeItem(Title t, Player p, JObject a)
        {
            string itemId = Str(a, "itemId");
            ItemInstance item = p.Inventory.FirstOrDefault(i => i.ItemId == itemId) ?? throw new BackendException("Item not owned: " + itemId);
            int level = Level(item);
            JToken upgrades = t.Data("UpgradeData");
            if (level >= upgrades.Count())
            {
                throw new BackendException(itemId + " is at its highest level");
            }
            int gold = (int)upgrades[level]["Gold"], shardCost = (int)upgrades[level]["Shards"];
            ItemInstance shards = Shards(t, p, Str(a, "shardId"), itemId);
            if ((shards?.RemainingUses ?? 0) < shardCost || p.Balance("GC") < gold)
            {
                throw new BackendException($"Upgrading {itemId} needs {shardCost} shards and {gold} gold");
            }
            p.Spend("GC", gold);
            if (shardCost > 0)
            {
                p.UseUp(shards, shardCost);
            }
            return SetCustomData(item, "Level", (level + 1).ToString());
        }

        /// <summary>Credits the billing service's paid purchases not yet credited, by the title's IAP table.</summary>
        private static JsonObject CheckPurchases(Title t, Player p, JObject a)
        {
            bool credit = a["clearPurchases"]?.Value<bool>() ?? true;
            var products = t.Data("IAP").Children<JObject>().ToList();
            var results = new List<object>();
            foreach (Billing.StorePurchase purchase in Billing.Store.UncreditedPurchases)
            {
                JObject product = products.FirstOrDefault(d => (string)d["ProductID"] == purchase.ProductId);
                if (product == null)
                {
                    continue;
                }
                results.Add(Result(("CurrencyType", (string)product["CurrencyType"]), ("CurrencyAmount", (int)product["CurrencyAmount"])));
                if (credit)
                {
                    p.Add((string)product["CurrencyType"], (int)product["CurrencyAmount"]);
                    Billing.Store.MarkCredited(purchase);
                }
            }
            return Result(("Results", results));
        }

        private static JsonObject GetAdReward(Title t, Player p, JObject a)
        {
            int credits = Int(a, "credits"), left = p.ReadOnlyInt("AdRewardsRemaining");
            if (credits < 1 || left < 1)
            {
                throw new BackendException(left < 1 ? "No ad rewards remaining" : "Credits must be positive");
            }
            p.Add("NG", credits);
            p.ReadOnlyData["AdRewardsRemaining"] = (left - 1).ToString();
            return Result(("AdRewardsRemaining", left - 1), ("GemCount", p.Balance("NG")));
        }

        /// <summary>
        /// Ends the star or enemy chest's cooldown for one gem per whole minute left; refuses (OK
        /// false) when that is more than the expected cost or the gems held.
        /// </summary>
        private static JsonObject GemSpendResetChestTimer(Title t, Player p, JObject a)
        {
            string chestType = Str(a, "chestType");
            string timeKey = chestType == "star" ? "StarChestTime" : chestType == "enemy" ? "KillChestTime" : throw new BackendException("Unknown chest type: " + chestType);
            int cost = SecondsUntil(p.ReadOnlyLong(timeKey)) / 60;
            if (cost > Int(a, "expectedGemCost") || p.Balance("NG") < cost)
            {
                return Result(("OK", false), ("GemCost", cost));
            }
            p.Spend("NG", cost);
            p.ReadOnlyData[timeKey] = Title.NowMs.ToString();
            return Result(("OK", true), ("GemCost", cost));
        }

        private static ItemInstance Chest(Player p, JObject a)
        {
            ItemInstance chest = p.Instance(Str(a, "chestItemId"));
            return chest.ItemClass == "Chest" ? chest : throw new BackendException(chest.ItemInstanceId + " is not a chest");
        }

        private static JsonObject StartUnlockChest(Title t, Player p, JObject a)
        {
            ItemInstance chest = Chest(p, a);
            if (chest.CustomData != null && chest.CustomData.ContainsKey("UnlockStartTime"))
            {
                return Result(("UnlockStartTime", chest.CustomData["UnlockStartTime"]));
            }
            return SetCustomData(chest, "UnlockStartTime", Title.NowMs.ToString());
        }

        /// <summary>
        /// Finishes a chest's unlock for gemCost gems: "true" when gemCost covers the whole minutes
        /// left of its MinutesToOpen (from its unlock start, or from now) and the gems held cover gemCost.
        /// </summary>
        private static JsonObject FinishUnlockChest(Title t, Player p, JObject a)
        {
            ItemInstance chest = Chest(p, a);
            int gemCost = Int(a, "gemCost");
            int minutes = t.Item(chest.ItemId).CustomData?["MinutesToOpen"]?.Value<int>() ?? 0;
            long start = chest.CustomData != null && chest.CustomData.TryGetValue("UnlockStartTime", out string s) ? long.Parse(s) : Title.NowMs;
            int price = SecondsUntil(start + minutes * 60000L) / 60;
            bool done = gemCost >= price && p.Balance("NG") >= gemCost;
            if (done)
            {
                p.Spend("NG", gemCost);
                SetCustomData(chest, "Unlocked", "true");
            }
            return Result(("Result", done ? "true" : "false"));
        }
    }
}
