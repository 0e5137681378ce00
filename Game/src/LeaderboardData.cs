/*
 * Caches PlayFab leaderboard pages per statistic key and leaderboard type, so repeated requests
 * within two minutes skip the network. GetLeaderboardEntries checks the cache first; on a miss it
 * sends one of three PlayFab requests, and each success handler stores the page before passing it
 * to the caller's callback. ClearCache moves the whole live cache into a snapshot and starts an
 * empty one. GetSnapshotScore then reads the current player's row from that snapshot, so code can
 * compare a score from before the clear with fresh data.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class LeaderboardData : MonoBehaviour
{
	/// <summary>
	/// Live cache, keyed first by statistic name and then by leaderboard type.
	/// </summary>
	private Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>> leaderboardCacheEntries;
	private const int LeaderboardCacheExpirationMinutes = 2;

	/// <summary>
	/// Holds whatever the cache held at the last ClearCache; it stays empty until ClearCache is
	/// first called.
	/// </summary>
	private Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>> leaderboardSnapshot;

	private void Awake()
	{
		leaderboardSnapshot = new Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>>();
		leaderboardCacheEntries = new Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>>();
	}

	/// <summary>
	/// Inserts a default entry for a missing key or type. A default entry has null entries and the
	/// minimum DateTime as its expiration, so it always counts as a cache miss.
	/// </summary>
	private void CreateEntries(string key, LeaderboardType leaderboardType)
	{
		if (!leaderboardCacheEntries.ContainsKey(key))
		{
			var holder = new Dictionary<LeaderboardType, LeaderboardCacheEntry>();
			holder.Add(leaderboardType, default);
			leaderboardCacheEntries.Add(key, holder);
		}

		if (!leaderboardCacheEntries[key].ContainsKey(leaderboardType))
		{
			leaderboardCacheEntries[key].Add(leaderboardType, default);
		}
	}

	private List<PlayerLeaderboardEntry> GetLeaderboardEntriesFromCache(string key, LeaderboardType leaderboardType)
	{
		// This must run before CacheLeaderboardEntries, because that method indexes
		// leaderboardCacheEntries[key] and expects the key to exist already.
		CreateEntries(key, leaderboardType);

		LeaderboardCacheEntry leaderboardCacheEntry = leaderboardCacheEntries[key][leaderboardType];
		// A page stored at time T is returned only for calls made before T plus two minutes.
		if (leaderboardCacheEntry.expiration > DateTime.Now)
		{
			return leaderboardCacheEntry.leaderboardEntries;
		}

		return null;
	}

	private void CacheLeaderboardEntries(string key, LeaderboardType leaderboardType, List<PlayerLeaderboardEntry> leaderboardEntries)
	{
		LeaderboardCacheEntry cacheEntry = new LeaderboardCacheEntry
		{
			leaderboardEntries = leaderboardEntries,
			expiration = DateTime.Now.AddMinutes(LeaderboardCacheExpirationMinutes)
		};

		// The key is present here only because GetLeaderboardEntriesFromCache created it earlier
		// in the same request path.
		leaderboardCacheEntries[key][leaderboardType] = cacheEntry;
	}

	public void GetLeaderboardEntries(string key, LeaderboardType leaderboardType, int maxResultsCount, Action<List<PlayerLeaderboardEntry>> callback)
	{
		// A null result means a miss, either expired or never fetched. A cached page whose list is
		// null also counts as a miss.
		List<PlayerLeaderboardEntry> cacheResult = GetLeaderboardEntriesFromCache(key, leaderboardType);
		if (cacheResult != null)
		{
			callback(cacheResult);
			return;
		}

		switch (leaderboardType)
		{
			case LeaderboardType.Local:
				GetLocalLeaderboardEntries(key, maxResultsCount, callback);
				break;

			case LeaderboardType.Friend:
				GetFriendLeaderboardEntries(key, maxResultsCount, callback);
				break;

			case LeaderboardType.Global:
				GetGlobalLeaderboardEntries(key, maxResultsCount, callback);
				break;
		}
	}

	private void GetLocalLeaderboardEntries(string key, int maxResultsCount, Action<List<PlayerLeaderboardEntry>> callback)
	{
		// Fetches the entries around the current player. On failure nothing is cached and the
		// callback gets null, so the next call retries the request.
		PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest
		{
			StatisticName = key,
			MaxResultsCount = maxResultsCount
		}, result =>
		{
			CacheLeaderboardEntries(key, LeaderboardType.Local, result.Leaderboard);

			callback(result.Leaderboard);
		}, error =>
		{
			Debug.LogError($"Failed to retrieve Local leaderboard data for {key}. {error.ErrorMessage}");

			callback(null);
		});
	}

	private void GetFriendLeaderboardEntries(string key, int maxResultsCount, Action<List<PlayerLeaderboardEntry>> callback)
	{
		PlayFabClientAPI.GetFriendLeaderboard(new GetFriendLeaderboardRequest
		{
			StatisticName = key,
			MaxResultsCount = maxResultsCount
		}, result =>
		{
			CacheLeaderboardEntries(key, LeaderboardType.Friend, result.Leaderboard);

			callback(result.Leaderboard);
		}, error =>
		{
			Debug.LogError($"Failed to retrieve friend leaderboard data for {key}. {error.ErrorMessage}");

			callback(null);
		});
	}

	private void GetGlobalLeaderboardEntries(string key, int maxResultsCount, Action<List<PlayerLeaderboardEntry>> callback)
	{
		PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest
		{
			StatisticName = key,
			MaxResultsCount = maxResultsCount
		}, result =>
		{
			CacheLeaderboardEntries(key, LeaderboardType.Global, result.Leaderboard);

			callback(result.Leaderboard);
		}, error =>
		{
			Debug.LogError($"Failed to retrieve global leaderboard data for {key}. {error.ErrorMessage}");

			callback(null);
		});
	}

	/// <summary>
	/// The old dictionary is moved, not copied, into the snapshot, and any earlier snapshot is
	/// dropped.
	/// </summary>
	public void ClearCache()
	{
		leaderboardSnapshot = leaderboardCacheEntries;
		leaderboardCacheEntries = new Dictionary<string, Dictionary<LeaderboardType, LeaderboardCacheEntry>>();
	}

	/// <summary>
	/// Returns null if there is no snapshot for this key or type, if the stored page is null, or if
	/// the current player is not in the page. Otherwise it returns the first entry whose PlayFabId
	/// matches PlayFabManager.PlayFabId.
	/// </summary>
	public PlayerLeaderboardEntry GetSnapshotScore(string key, LeaderboardType leaderboardType)
	{
		if (!leaderboardSnapshot.ContainsKey(key))
		{
			return null;
		}

		if (!leaderboardSnapshot[key].ContainsKey(leaderboardType))
		{
			return null;
		}

		if (leaderboardSnapshot[key][leaderboardType].leaderboardEntries == null)
		{
			return null;
		}

		return leaderboardSnapshot[key][leaderboardType].leaderboardEntries.Find(player => player.PlayFabId == PlayFabManager.PlayFabId);
	}

	private struct LeaderboardCacheEntry
	{
		public List<PlayerLeaderboardEntry> leaderboardEntries;
		public DateTime expiration;
	}


	public enum LeaderboardType
	{
		Global,
		Local,
		Friend
	}
}
