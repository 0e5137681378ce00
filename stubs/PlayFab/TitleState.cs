// Stand-in for the PlayFab title's stored state (catalog, title data, news, players): the in-memory server side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

#pragma warning disable CS0649 // the seed's fields are filled from its JSON

namespace PlayFab
{
    /// <summary>An error the server answers through the error callback.</summary>
    internal class BackendException : Exception
    {
        public BackendException(string message) : base(message) { }
    }

    /// <summary>Items and currencies a container or bundle holds.</summary>
    internal class SeedContents
    {
        public List<string> Items = new List<string>();
        public Dictionary<string, int> Currencies = new Dictionary<string, int>();
    }

    /// <summary>A catalog item as the seed holds it.</summary>
    internal class SeedItem
    {
        public string ItemId, ItemClass, DisplayName, Description;
        public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>();
        public JObject CustomData;
        public List<string> Tags = new List<string>();
        public int? Uses;
        public SeedContents Container, Bundle;
    }

    /// <summary>What a new account gets.</summary>
    internal class NewPlayerGrant
    {
        public List<string> Items = new List<string>();
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        public Dictionary<string, string> ReadOnlyData = new Dictionary<string, string>();
    }

    /// <summary>One account and its state.</summary>
    internal class Player
    {
        public string PlayFabId, DeviceId, SessionTicket, DisplayName;
        public List<ItemInstance> Inventory = new List<ItemInstance>();
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        public Dictionary<string, string> UserData = new Dictionary<string, string>();
        public Dictionary<string, string> ReadOnlyData = new Dictionary<string, string>();
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();

        public ItemInstance Instance(string instanceId)
        {
            return Inventory.FirstOrDefault(i => i.ItemInstanceId == instanceId)
                ?? throw new BackendException("Item instance not found: " + instanceId);
        }

        public int Balance(string currency)
        {
            return VirtualCurrency.TryGetValue(currency ?? "", out int amount) ? amount : 0;
        }

        public void Spend(string currency, int amount)
        {
            if (Balance(currency) < amount)
            {
                throw new BackendException($"Insufficient funds: {amount} {currency} needed, {Balance(currency)} held");
            }
            VirtualCurrency[currency] = Balance(currency) - amount;
        }

        public void Add(string currency, int amount)
        {
            VirtualCurrency[currency] = Balance(currency) + amount;
        }

        /// <summary>Lowers the uses of an instance, removing it at zero.</summary>
        public void UseUp(ItemInstance instance, int count)
        {
            if (instance.RemainingUses == null || count < 1 || instance.RemainingUses < count)
            {
                throw new BackendException($"Item {instance.ItemInstanceId} has {instance.RemainingUses?.ToString() ?? "no"} uses, {count} asked");
            }
            instance.RemainingUses -= count;
            if (instance.RemainingUses == 0)
            {
                Inventory.Remove(instance);
            }
        }

        public int ReadOnlyInt(string key)
        {
            return ReadOnlyData.TryGetValue(key, out string value) && long.TryParse(value, out long n) ? (int)n : 0;
        }

        public long ReadOnlyLong(string key)
        {
            return ReadOnlyData.TryGetValue(key, out string value) && long.TryParse(value, out long n) ? n : 0;
        }
    }

    /// <summary>The title: catalog, title data, news and players, loaded from the seed.</summary>
    internal class Title
    {
        public string CatalogVersion;
        public List<SeedItem> Catalog = new List<SeedItem>();
        public Dictionary<string, JToken> TitleData = new Dictionary<string, JToken>();
        public List<TitleNewsItem> News = new List<TitleNewsItem>();
        public NewPlayerGrant NewPlayer = new NewPlayerGrant();
        public List<Player> Players = new List<Player>();

        [JsonIgnore] public Player Current;
        [JsonIgnore] public readonly Random Random = new Random();
        private long nextId = 0x1000;

        public static Title Load(string path)
        {
            return JsonConvert.DeserializeObject<Title>(File.ReadAllText(path));
        }

        public static long NowMs
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        public string NewId()
        {
            return (++nextId).ToString("X16");
        }

        public Player CurrentPlayer
        {
            get { return Current ?? throw new BackendException("Must be logged in to call this method"); }
        }

        public SeedItem Item(string itemId)
        {
            return Catalog.FirstOrDefault(i => i.ItemId == itemId) ?? throw new BackendException("Item not found: " + itemId);
        }

        public void CheckCatalogVersion(string version)
        {
            if (!string.IsNullOrEmpty(version) && version != CatalogVersion)
            {
                throw new BackendException("Unknown catalog version: " + version);
            }
        }

        /// <summary>Title data as the client reads it: strings; the daily challenge gets the current UTC day's window.</summary>
        public Dictionary<string, string> ServedTitleData()
        {
            var served = TitleData.ToDictionary(p => p.Key, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None));
            // PlayFab serves stored title data unchanged, but this stub rewrites the
            // CurrentDailyChallenge entry so that its startTime and endTime span the current UTC
            // day, from that day's midnight to the next midnight.
            if (TitleData.TryGetValue("CurrentDailyChallenge", out JToken challenge) && challenge is JObject current)
            {
                var window = (JObject)current.DeepClone();
                long dayStart = new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero).ToUnixTimeMilliseconds();
                window["startTime"] = dayStart;
                window["endTime"] = dayStart + (long)TimeSpan.FromDays(1).TotalMilliseconds;
                served["CurrentDailyChallenge"] = window.ToString(Formatting.None);
            }
            return served;
        }

        public JToken Data(string key)
        {
            if (!TitleData.TryGetValue(key, out JToken value))
            {
                throw new BackendException("Title data missing: " + key);
            }
            return value.Type == JTokenType.String ? JToken.Parse((string)value) : value;
        }

        public int DataInt(string key)
        {
            return (int)Data(key);
        }

        /// <summary>The hole of a resort in ResortData2.</summary>
        public JObject Hole(int resortId, int holeId)
        {
            return Holes(resortId).FirstOrDefault(h => (int)h["ID"] == holeId) ?? throw new BackendException($"Unknown hole {holeId} of resort {resortId}");
        }

        public List<JObject> Holes(int resortId)
        {
            var resort = Data("ResortData2").Children<JObject>().FirstOrDefault(r => (int)r["ID"] == resortId)
                ?? throw new BackendException("Unknown resort: " + resortId);
            return resort["Holes"].Children<JObject>().ToList();
        }

        public Player CreatePlayer(string deviceId)
        {
            var player = new Player { PlayFabId = NewId(), DeviceId = deviceId };
            Players.Add(player);
            foreach (string itemId in NewPlayer.Items)
            {
                Grant(player, itemId);
            }
            foreach (var pair in NewPlayer.VirtualCurrency)
            {
                player.Add(pair.Key, pair.Value);
            }
            foreach (var pair in NewPlayer.ReadOnlyData)
            {
                player.ReadOnlyData[pair.Key] = pair.Value;
            }
            player.ReadOnlyData["StarChestTime"] = NowMs.ToString();
            player.ReadOnlyData["KillChestTime"] = NowMs.ToString();
            return player;
        }

        /// <summary>
        /// Grants a catalog item: a bundle grants its contents (and is listed first), a consumable
        /// adds its uses to an instance already held, anything else is a new instance. Answers copies.
        /// </summary>
        public List<ItemInstance> Grant(Player player, string itemId, string unitCurrency = null, uint unitPrice = 0)
        {
            SeedItem item = Item(itemId);
            var granted = new List<ItemInstance>();
            if (item.Bundle != null)
            {
                var bundle = NewInstance(item, unitCurrency, unitPrice);
                bundle.BundleContents = new List<string>(item.Bundle.Items);
                granted.Add(bundle);
                granted.AddRange(GrantContents(player, item.Bundle));
                return granted;
            }

            ItemInstance held = item.Uses != null ? player.Inventory.FirstOrDefault(i => i.ItemId == itemId) : null;
            if (held != null)
            {
                held.RemainingUses += item.Uses;
            }
            else
            {
                held = NewInstance(item, unitCurrency, unitPrice);
                if (item.ItemClass == "GolfClub" || item.ItemClass == "Weapon" || item.ItemClass == "RangedWeapon")
                {
                    held.CustomData = new Dictionary<string, string> { { "Level", "1" } };
                }
                player.Inventory.Add(held);
            }
            granted.Add(Copy(held));
            return granted;
        }

        public List<ItemInstance> GrantContents(Player player, SeedContents contents)
        {
            foreach (var pair in contents.Currencies)
            {
                player.Add(pair.Key, pair.Value);
            }
            // A stack granted several times is listed once, with its uses after the grant.
            return contents.Items.SelectMany(id => Grant(player, id)).Reverse()
                .GroupBy(i => i.ItemInstanceId).Select(g => g.First()).Reverse().ToList();
        }

        private ItemInstance NewInstance(SeedItem item, string unitCurrency, uint unitPrice)
        {
            return new ItemInstance
            {
                ItemInstanceId = NewId(),
                ItemId = item.ItemId,
                ItemClass = item.ItemClass,
                DisplayName = item.DisplayName,
                RemainingUses = item.Uses,
                UnitCurrency = unitCurrency,
                UnitPrice = unitPrice
            };
        }

        public static ItemInstance Copy(ItemInstance i)
        {
            return new ItemInstance
            {
                ItemInstanceId = i.ItemInstanceId,
                ItemId = i.ItemId,
                ItemClass = i.ItemClass,
                DisplayName = i.DisplayName,
                RemainingUses = i.RemainingUses,
                CustomData = i.CustomData == null ? null : new Dictionary<string, string>(i.CustomData),
                UnitPrice = i.UnitPrice,
                UnitCurrency = i.UnitCurrency,
                BundleContents = i.BundleContents == null ? null : new List<string>(i.BundleContents)
            };
        }

        public CatalogItem ToCatalogItem(SeedItem item)
        {
            return new CatalogItem
            {
                CatalogVersion = CatalogVersion,
                ItemId = item.ItemId,
                ItemClass = item.ItemClass,
                DisplayName = item.DisplayName,
                Description = item.Description,
                CustomData = item.CustomData?.ToString(Formatting.None),
                Tags = new List<string>(item.Tags),
                VirtualCurrencyPrices = new Dictionary<string, uint>(item.VirtualCurrencyPrices),
                RealCurrencyPrices = new Dictionary<string, uint>()
            };
        }

        /// <summary>Players holding the statistic, best first (a tie keeps the older account first).</summary>
        public List<PlayerLeaderboardEntry> Ranking(string statisticName, bool withCurrent)
        {
            var ranked = Players.Where(p => p.Statistics.ContainsKey(statisticName))
                .OrderByDescending(p => p.Statistics[statisticName]).ToList();
            if (withCurrent && !ranked.Contains(CurrentPlayer))
            {
                ranked.Add(CurrentPlayer);
            }
            return ranked.Select((p, i) => new PlayerLeaderboardEntry
            {
                PlayFabId = p.PlayFabId,
                DisplayName = p.DisplayName,
                StatValue = p.Statistics.TryGetValue(statisticName, out int value) ? value : 0,
                Position = i
            }).ToList();
        }
    }
}
