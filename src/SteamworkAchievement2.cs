/*
 * Maps the game's stats and tiered achievements onto Steam user stats. Each name is upper-cased
 * and inserted into a fixed API-name pattern. Readiness means only that SteamManager initialized
 * Steam.
 */
using UnityEngine;
using Steamworks;

public class SteamworkAchievement2 : IAchievementsProgress
{
	private const string ACH_STAT_API_NAME = "STAT_{0}";
	private const string ACHIEVEMENT_API_NAME = "ACHIEVEMENT_{0}_{1}";

	public bool IsReady()
	{
		return SteamManager.Initialized;
	}

	public bool SetStat(string name, int data)
	{
		return SteamUserStats.SetStat(string.Format(ACH_STAT_API_NAME, name.ToUpper()), data);
	}

	public int GetStatInt(string name)
	{
		int val;
		// A failed read returns 0, which cannot be told apart from a stored zero.
		return SteamUserStats.GetStat(string.Format(ACH_STAT_API_NAME, name.ToUpper()), out val) ? val : 0;
	}

	public bool StoreStats()
	{
		return SteamUserStats.StoreStats();
	}

	public bool SetAchievementLevel(string name, int level)
	{
		// Only tiers 1 and 2 are synced. A tier is set when it is at or below the level and
		// cleared otherwise, and Steam is touched only where the stored state differs. For
		// example, level 1 sets tier 1 and clears tier 2. The method returns true whatever Steam
		// answers.
		for (int i = 1; i < 3; i++) {
			bool oldLevelAch = IsLevelAchieved(name, i);
			bool newLevelAch = i <= level;
			if (oldLevelAch != newLevelAch) {
				if (newLevelAch) {
					SteamUserStats.SetAchievement(string.Format(ACHIEVEMENT_API_NAME, name.ToUpper(), i));
				} else {
					SteamUserStats.ClearAchievement(string.Format(ACHIEVEMENT_API_NAME, name.ToUpper(), i));
				}
			}
		}
		return true;
	}

	public bool IsLevelAchieved(string name, int level)
	{ 
		bool isAchieved;
		// Returns false both when the read fails and when the achievement is not achieved.
		return SteamUserStats.GetAchievement(string.Format(ACHIEVEMENT_API_NAME, name.ToUpper(), level), out isAchieved) && isAchieved;
	}
}
