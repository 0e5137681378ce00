// Stand-in for the PlayFab client API (PlayFab.PlayFabClientAPI): calls served by the in-memory title, answered on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// The client calls the game makes. Each request is handled when it is made (as if sent at
    /// once); its answer, a copy of the state, reaches onSuccess or onError on a later frame.
    /// </summary>
    public static class PlayFabClientAPI
    {
        private static Title T
        {
            get { return PlayFabBackend.State; }
        }

        private static void Call<TResult>(string api, Func<TResult> handle, Action<TResult> onSuccess, Action<PlayFabError> onError)
        {
            TResult result = default;
            PlayFabError error = null;
            try
            {
                // A call made before login reaches onError on a later frame in this stub, whereas
                // the PlayFab SDK throws a PlayFabException from the call itself when the client
                // has no session ticket.
                if (api != "LoginWithAndroidDeviceID")
                {
                    _ = T.CurrentPlayer;
                }
                result = handle();
            }
            catch (BackendException e)
            {
                error = new PlayFabError { ApiEndpoint = "/Client/" + api, ErrorMessage = e.Message };
            }
            EngineHost.Post(() =>
            {
                if (error != null)
                {
                    onError?.Invoke(error);
                }
                else
                {
                    onSuccess?.Invoke(result);
                }
            });
        }

        private static Dictionary<string, UserDataRecord> Records(Dictionary<string, string> data, List<string> keys)
        {
            return data.Where(p => keys == null || keys.Contains(p.Key)).ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value });
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("LoginWithAndroidDeviceID", () =>
            {
                if (string.IsNullOrEmpty(request.AndroidDeviceId))
                {
                    throw new BackendException("AndroidDeviceId is required");
                }
                Player player = T.Players.FirstOrDefault(p => p.DeviceId == request.AndroidDeviceId);
                bool created = player == null;
                if (created)
                {
                    player = request.CreateAccount == true ? T.CreatePlayer(request.AndroidDeviceId) : throw new BackendException("User not found");
                }
                player.SessionTicket = player.PlayFabId + "-" + T.NewId();
                T.Current = player;
                // In this stub every title data, user data and read-only data key is answered,
                // whereas PlayFab limits them to TitleDataKeys, UserDataKeys and
                // UserReadOnlyDataKeys when those are set.
                var info = request.InfoRequestParameters;
                // AccountInfo comes back as an empty UserAccountInfo in this stub, while PlayFab
                // fills it with the account's details, such as its PlayFabId.
                return new LoginResult
                {
                    PlayFabId = player.PlayFabId,
                    SessionTicket = player.SessionTicket,
                    NewlyCreated = created,
                    InfoResultPayload = info == null ? null : new GetPlayerCombinedInfoResultPayload
                    {
                        TitleData = info.GetTitleData ? T.ServedTitleData() : null,
                        UserInventory = info.GetUserInventory ? player.Inventory.Select(Title.Copy).ToList() : null,
                        UserVirtualCurrency = info.GetUserVirtualCurrency ? new Dictionary<string, int>(player.VirtualCurrency) : null,
                        PlayerProfile = info.GetPlayerProfile ? new PlayerProfileModel { DisplayName = player.DisplayName } : null,
                        UserData = info.GetUserData ? Records(player.UserData, null) : null,
                        UserReadOnlyData = info.GetUserReadOnlyData ? Records(player.ReadOnlyData, null) : null,
                        AccountInfo = info.GetUserAccountInfo ? new UserAccountInfo() : null
                    }
                };
            }, onSuccess, onError);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> onSuccess, Action<PlayFabError> onError)
        {
            // Time here is the local machine's UTC clock, unlike PlayFab, which answers the
            // server's time.
            Call("GetTime", () => new GetTimeResult { Time = DateTime.UtcNow }, onSuccess, onError);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetCatalogItems", () =>
            {
                T.CheckCatalogVersion(request.CatalogVersion);
                return new GetCatalogItemsResult { Catalog = T.Catalog.Select(T.ToCatalogItem).ToList() };
            }, onSuccess, onError);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("UpdateUserData", () =>
            {
                Player player = T.CurrentPlayer;
                foreach (var pair in request.Data ?? new Dictionary<string, string>())
                {
                    if (pair.Value == null)
                    {
                        player.UserData.Remove(pair.Key);
                    }
                    else
                    {
                        player.UserData[pair.Key] = pair.Value;
                    }
                }
                return new UpdateUserDataResult();
            }, onSuccess, onError);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetUserData", () => new GetUserDataResult { Data = Records(T.CurrentPlayer.UserData, request.Keys) }, onSuccess, onError);
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetUserReadOnlyData", () => new GetUserDataResult { Data = Records(T.CurrentPlayer.ReadOnlyData, request.Keys) }, onSuccess, onError);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("UpdateUserTitleDisplayName", () =>
            {
                Player player = T.CurrentPlayer;
                int length = request.DisplayName?.Length ?? 0;
                if (length < 3 || length > 25)
                {
                    throw new BackendException("Invalid display name: it must be 3 to 25 characters long");
                }
                // Only the length is checked in this stub; PlayFab also rejects a display name
                // that another player of the title already holds.
                player.DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult();
            }, onSuccess, onError);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetUserInventory", () => new GetUserInventoryResult
            {
                Inventory = T.CurrentPlayer.Inventory.Select(Title.Copy).ToList(),
                VirtualCurrency = new Dictionary<string, int>(T.CurrentPlayer.VirtualCurrency)
            }, onSuccess, onError);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("PurchaseItem", () =>
            {
                Player player = T.CurrentPlayer;
                T.CheckCatalogVersion(request.CatalogVersion);
                SeedItem item = T.Item(request.ItemId);
                if (!item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency ?? "", out uint price))
                {
                    throw new BackendException($"{item.ItemId} is not sold for {request.VirtualCurrency}");
                }
                if (request.Price != price)
                {
                    throw new BackendException($"Wrong price for {item.ItemId}: {request.Price} sent, {price} asked");
                }
                player.Spend(request.VirtualCurrency, (int)price);
                return new PurchaseItemResult { Items = T.Grant(player, item.ItemId, request.VirtualCurrency, price) };
            }, onSuccess, onError);
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("ConsumeItem", () =>
            {
                Player player = T.CurrentPlayer;
                player.UseUp(player.Instance(request.ItemInstanceId), request.ConsumeCount);
                return new ConsumeItemResult();
            }, onSuccess, onError);
        }

        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("UnlockContainerInstance", () =>
            {
                Player player = T.CurrentPlayer;
                ItemInstance container = player.Instance(request.ContainerItemInstanceId);
                SeedItem item = T.Item(container.ItemId);
                if (item.Container == null)
                {
                    throw new BackendException(item.ItemId + " is not a container");
                }
                player.Inventory.Remove(container);
                return new UnlockContainerItemResult { GrantedItems = T.GrantContents(player, item.Container) };
            }, onSuccess, onError);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("ExecuteCloudScript", () => new ExecuteCloudScriptResult
            {
                FunctionName = request.FunctionName,
                FunctionResult = CloudScript.Run(T, T.CurrentPlayer, request.FunctionName, request.FunctionParameter)
            }, onSuccess, onError);
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetPlayerStatistics", () => new GetPlayerStatisticsResult
            {
                Statistics = T.CurrentPlayer.Statistics
                    .Where(p => request.StatisticNames == null || request.StatisticNames.Contains(p.Key))
                    .Select(p => new StatisticValue { StatisticName = p.Key, Value = p.Value }).ToList()
            }, onSuccess, onError);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetLeaderboard", () =>
            {
                var rows = T.Ranking(StatisticName(request.StatisticName), false);
                return new GetLeaderboardResult { Leaderboard = rows.Skip(Math.Max(0, request.StartPosition)).Take(MaxResults(request.MaxResultsCount)).ToList() };
            }, onSuccess, onError);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetLeaderboardAroundPlayer", () =>
            {
                var rows = T.Ranking(StatisticName(request.StatisticName), true);
                int count = MaxResults(request.MaxResultsCount);
                int own = rows.FindIndex(r => r.PlayFabId == T.CurrentPlayer.PlayFabId);
                int start = Math.Max(0, Math.Min(own - (count - 1) / 2, rows.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = rows.Skip(start).Take(count).ToList() };
            }, onSuccess, onError);
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetFriendLeaderboardResult> onSuccess, Action<PlayFabError> onError)
        {
            Call("GetFriendLeaderboard", () =>
            {
                // No friends are linked, so the board holds the player alone.
                var own = T.Ranking(StatisticName(request.StatisticName), true).First(r => r.PlayFabId == T.CurrentPlayer.PlayFabId);
                own.Position = 0;
                return new GetFriendLeaderboardResult { Leaderboard = new List<PlayerLeaderboardEntry> { own } };
            }, onSuccess, onError);
        }

        public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> onSuccess, Action<PlayFabError> onError)
        {
            // In this stub every news item is returned and the request's Count is not applied,
            // whereas PlayFab returns only the latest Count items, ten when Count is not set.
            Call("GetTitleNews", () => new GetTitleNewsResult
            {
                News = T.News.OrderByDescending(n => n.Timestamp)
                    .Select(n => new TitleNewsItem { Title = n.Title, Body = n.Body, Timestamp = n.Timestamp }).ToList()
            }, onSuccess, onError);
        }

        private static string StatisticName(string name)
        {
            return string.IsNullOrEmpty(name) ? throw new BackendException("StatisticName is required") : name;
        }

        private static int MaxResults(int? requested)
        {
            int count = requested ?? 10;
            return count < 1 || count > 100 ? throw new BackendException("MaxResultsCount must be 1 to 100") : count;
        }
    }
}
