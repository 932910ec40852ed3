// Stand-in for Steamworks.NET (namespace Steamworks) and its SteamManager: an in-memory Steam client, no network.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamUserStats
	{
		internal static Dictionary<string, int> stats;
		internal static HashSet<string> achievements;

		public static bool SetStat(string pchName, int nData)
		{
			if (!SteamManager.Initialized)
				return false;
			// Any name is stored here, unlike Steamworks, where SetStat returns false for a stat
			// the app does not define.
			stats[pchName] = nData;
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			return SteamManager.Initialized && stats.TryGetValue(pchName, out pData);
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamManager.Initialized)
				return false;
			achievements.Add(pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = SteamManager.Initialized && achievements.Contains(pchName);
			return SteamManager.Initialized;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!SteamManager.Initialized)
				return false;
			stats.Clear();
			if (bAchievementsToo)
				achievements.Clear();
			return true;
		}

		// Sends the stats to Steam's servers; in memory they are already kept
		public static bool StoreStats() => SteamManager.Initialized;
	}
}

public class SteamManager : MonoBehaviour
{
	static SteamManager instance;

	public static bool Initialized => instance != null;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		Steamworks.SteamUserStats.stats = new Dictionary<string, int>();
		Steamworks.SteamUserStats.achievements = new HashSet<string>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
