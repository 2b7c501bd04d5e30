/*
 * Reads and writes Steam leaderboards for a total score and for per-level scores. Every operation
 * first resolves a leaderboard name to a handle through a cache or an asynchronous find. It then
 * issues an upload or download call whose result arrives later through a SteamCallResults set.
 * Downloaded entries become LeaderboardItems, with the stars count carried as the single detail
 * value. Some paths also register a user profile for each listed player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class SteamworkLeaderboard2 : ILeaderboard
{
	private const string LB_TOTAL_SCORE = "LB_TOTAL_SCORE";
	private const string LB_LEVEL_SCORE = "LB_LEVEL_SCORE_{0}";

	/// <summary>
	/// Caches handles by leaderboard name so that each board is looked up from Steam only once
	/// after a successful find.
	/// </summary>
	private Dictionary<string, SteamLeaderboard_t> _leaderboards;
	
	private SteamCallResults<LeaderboardFindResult_t> _lbFindCallResults;
	private SteamCallResults<LeaderboardScoreUploaded_t> _lbScoreUploadCallResults;
	private SteamCallResults<LeaderboardScoresDownloaded_t> _lbScoreDownloadCallResults;

	public SteamworkLeaderboard2()
	{
		Init();	
	}

	public void Init()
	{
		// When Steam is not initialized, the dictionary and call-result sets stay null, so the
		// other methods need IsReady to have been true when the object was built.
		if (!IsReady())
			return;
		_leaderboards = new Dictionary<string, SteamLeaderboard_t>();
		_lbFindCallResults = new SteamCallResults<LeaderboardFindResult_t>();
		_lbScoreUploadCallResults = new SteamCallResults<LeaderboardScoreUploaded_t>();
		_lbScoreDownloadCallResults = new SteamCallResults<LeaderboardScoresDownloaded_t>();
	}

	public bool IsReady()
	{
		return SteamManager.Initialized;
	}

	public bool SavingDetailedInformation { get { return true; } }

	public void SaveTotalScore(int score, Action<bool> callback, int starsCollected = 0)
	{
		string key = LB_TOTAL_SCORE;
		_FindLeaderboardHandlebyName(key,
			x => {
				// KeepBest means Steam keeps the higher of the stored and new scores.
				// starsCollected goes in as one detail int, which _GetLeaderboardResult reads
				// back.
				SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(x, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score,
					new int[]{starsCollected}, 1);
				_lbScoreUploadCallResults.AddHandler(handle, (changedHandle, fail) => {
					// The callback gets true only if the call succeeded and Steam reports that the
					// stored score actually changed.
					callback(!fail && changedHandle.m_bScoreChanged != 0);
				});
			});
	}

	public void SaveLevelScore(Level level, int score, Action<bool> onSuccess, Action<int> syncAction, int starsCollected = 0)
	{
		string key = String.Format(LB_LEVEL_SCORE, level.ID.ToUpper());
		// Passing true lets Steam create a per-level board (descending, numeric) the first time it
		// is used. The total board is only looked up.
		_FindLeaderboardHandlebyName(key,
			x => {
				SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(x, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score,
					new int[]{starsCollected}, 1);				
				_lbScoreUploadCallResults.AddHandler(handle, (changedHandle, fail) => {
					onSuccess(!fail && changedHandle.m_bScoreChanged != 0);
				});
			}, true);
	}	

	public void GetTotalScore(Action<LeaderboardItem> callback)
	{	
		string key = LB_TOTAL_SCORE;
		_FindLeaderboardHandlebyName(key,
			x => {
				// A range of 0 to 0 around the user asks for just the user's own entry.
				SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(x, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0);
				
				_lbScoreDownloadCallResults.AddHandler(handle, (params1, fail) => {
					LeaderboardResult lbResult = _GetLeaderboardResult(params1);
					// If the user has no entry, a zero-rank, zero-score item for the local Steam
					// id is returned instead.
					callback(lbResult.Length > 0 ? lbResult[0] : new LeaderboardItem(0, 0, SteamUser.GetSteamID().ToString(), 0));
				});
			});
	}
	
	public void GetLevelScore(Level level, Action<LeaderboardItem> callback)
	{	
		string key = String.Format(LB_LEVEL_SCORE, level.ID.ToUpper());
		_FindLeaderboardHandlebyName(key,
			x => {
				SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(x, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0);
				
				_lbScoreDownloadCallResults.AddHandler(handle, (params1, fail) => {
					LeaderboardResult lbResult = _GetLeaderboardResult(params1);
					callback(lbResult.Length > 0 ? lbResult[0] : new LeaderboardItem(0, 0, SteamUser.GetSteamID().ToString(), 0));
				});
			}, true);
	}
	
	public void GetTotalLeaderboard(LeaderboardType type, int limit, Action<LeaderboardResult> callback)
	{
		_GetLeaderboard(LB_TOTAL_SCORE, type, limit, callback);
	}

	public void GetLevelLeaderboard(Level level, LeaderboardType type, int limit, Action<LeaderboardResult> callback)
	{		
		string key = String.Format(LB_LEVEL_SCORE, level.ID.ToUpper());
		_GetLeaderboard(key, type, limit, callback, true);
	}

	private void _GetLeaderboard(string key, LeaderboardType type, int limit, Action<LeaderboardResult> callback, bool create = false)
	{
		_FindLeaderboardHandlebyName(key, x => {
			SteamAPICall_t? steamApiCall = null;
			// Here is an example with limit 10. Global and friends requests fetch ranks 1 to 10.
			// LevelRange fetches from 10 above to 10 below the user, which can be up to 21
			// entries. For any other type no request is made and the callback is not called.
			if (type == LeaderboardType.Global || type == LeaderboardType.LevelTop) {
				steamApiCall = SteamUserStats.DownloadLeaderboardEntries(x, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, limit);
			} else if (type == LeaderboardType.FriendsTop || type == LeaderboardType.FriendsRange) {
				steamApiCall = SteamUserStats.DownloadLeaderboardEntries(x, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 1, limit);
			} else if (type == LeaderboardType.LevelRange) {
				steamApiCall = SteamUserStats.DownloadLeaderboardEntries(x, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -limit, limit);
			}
				
			if (steamApiCall != null) {
				_lbScoreDownloadCallResults.AddHandler(steamApiCall.Value, (params1, fail) => {
					bool isUserLevelInfoReady = false;
					// LevelRange passes limit 0, so all of its entries are kept. Because the flag
					// is always false, profile registration is on for every type here.
					callback(_GetLeaderboardResult(params1, type != LeaderboardType.LevelRange ? limit : 0, !isUserLevelInfoReady));
				});
			}
		}, create);
	}

	private void _FindLeaderboardHandlebyName(string key, Action<SteamLeaderboard_t> callback, bool create = false)
	{
		// A cached handle answers at once, in the same call. Otherwise the callback runs later,
		// when Steam replies.
		if (_leaderboards.ContainsKey(key)) {
			callback(_leaderboards[key]);
		} else {
			SteamAPICall_t handle = create
				? SteamUserStats.FindOrCreateLeaderboard(key, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric)
				: SteamUserStats.FindLeaderboard(key);
			
			_lbFindCallResults.AddHandler(handle, (lbHandle, fail1) => {
				// Nothing is cached on failure, yet the callback still gets the returned handle,
				// and the next call asks Steam again. The ContainsKey guard stops a second
				// in-flight lookup for the same name from throwing on Add.
				if (!fail1 && !_leaderboards.ContainsKey(key))
					_leaderboards.Add(key, lbHandle.m_hSteamLeaderboard);
				
				callback(lbHandle.m_hSteamLeaderboard);
			});
		}		
	}
	
	private LeaderboardResult _GetLeaderboardResult(LeaderboardScoresDownloaded_t lsScoresDownloaded, int limit = 0, bool shouldAddNewProfiles = false)
	{
		List<LeaderboardItem> items = new List<LeaderboardItem>();
		
		// A positive limit trims the entry count. For example, 25 entries with limit 10 give 10,
		// and limit 0 keeps all 25.
		int count = limit > 0 ? Math.Min(lsScoresDownloaded.m_cEntryCount, limit) : lsScoresDownloaded.m_cEntryCount;
		
		for (var i = 0; i < count; i++) {
			LeaderboardEntry_t leaderboardEntry = new LeaderboardEntry_t();
			int[] details = new int[1];
			
			// Entries that fail to read are skipped, so the result can be shorter than the count.
			if (SteamUserStats.GetDownloadedLeaderboardEntry(lsScoresDownloaded.m_hSteamLeaderboardEntries, i, out leaderboardEntry, details, 1)) {
				items.Add(new LeaderboardItem(leaderboardEntry.m_nGlobalRank, leaderboardEntry.m_nScore, leaderboardEntry.m_steamIDUser.ToString(), details[0]));
				if (shouldAddNewProfiles) {
					_AddNewUserProfileIfAbsent(leaderboardEntry.m_steamIDUser);
				}
			}
		}		
		return new LeaderboardResult(items.ToArray());
	}
	
	private void _AddNewUserProfileIfAbsent(CSteamID steamId)
	{
		BaseAccounts accounts = ProgressUtil.Instance.Accounts;
		string userIdInternal = steamId.ToString();
		
		// Profiles are keyed by the Steam id string, so players already known are not added again.
		if (!accounts.IsUserProfileExists(userIdInternal, UserProfileIdType.Steam)) {
			UserProfile profile;
			UserProfileId profileId = SteamManager.Utils.CreateUserProfileBySteamId(steamId, out profile);
			accounts.AddUserProfile(profileId, profile);
		}
	}

}
