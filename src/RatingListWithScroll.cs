/*
 * Shows three leaderboard tabs, for the global top, the friends top and the player's own score,
 * each in its own RatingScrollView, with only the selected tab active. Each list is refetched at
 * Start if the leaderboard is ready, and again whenever a login event arrives. Every fetch empties
 * its view, builds RatingItem objects from the result and renders them. It may then run a second
 * asynchronous pass that fills missing account profiles or replaces star counts from per-user
 * commonData game data, and then renders again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

#region class RatingListWithScroll
//############################################################################################
//############################################################################################

public class RatingListWithScroll : MonoBehaviour
{
	public enum RatingButtonType
	{
		Refresh,
		All,
		Friend,
		Me
	};

	public RatingButtonType ratingType;
	public RatingScrollView ratingAll;
	public RatingScrollView ratingFriend;
	public RatingScrollView ratingMe;

	void Start ()
	{
		// Empty arrays give UpdateList an empty list to render before any fetch completes.
		ratingAll.ratingItems = new RatingItem[0];
		ratingFriend.ratingItems = new RatingItem[0];
		ratingMe.ratingItems = new RatingItem[0];

		ChangeType(RatingButtonType.All);

		if(ProgressUtil.Instance.Leaderboard.IsReady())
		{
			_UpdateRatingListAll();
			_UpdateRatingListFriends();
			_UpdateRatingListMy();
		}

		SocialMain.Instance.SocialAction += OnArenaConnect;
	}

	void OnEnable()
	{
		if(Current.ratingItems != null)
			Current.UpdateList();
	}

	void OnDestroy()
	{
		SocialMain.Instance.SocialAction -= OnArenaConnect;
	}

	void OnArenaConnect(object sender, SocialEventArgs e)
	{
		ExternalJS.Log("RatingListWithScroll::OnArenaConnect " + ProgressUtil.Instance.Leaderboard.IsReady() + " " + SocialMain.Instance.IsLoggedIn() + " " + e.Login);

		if(e.Login)
		{
			_UpdateRatingListAll();
			_UpdateRatingListFriends();
			_UpdateRatingListMy();
		}
	}

	private void _SetActiveRatingScrollView(RatingScrollView rsv, bool value)
	{
		NGUITools.SetActive(rsv.gameObject, value);
		rsv.spriteSelect.enabled = value;
		if(rsv.goScrollBar != null)
		{
			// The scroll bar is shown only for the active view, and only when its content needs
			// vertical scrolling.
			NGUITools.SetActive(rsv.goScrollBar, value && rsv.GetComponent<UIScrollView>().shouldMoveVertically);
		}
	}

	private void _UpdateRatingListAll()
	{
		ratingAll.DestroyRows();
		ILeaderboard leaderboardAPI = ProgressUtil.Instance.Leaderboard;
		if(leaderboardAPI.IsReady())
		{
			// Requests the global top 50; the callback fills ratingAll whether or not it is the
			// selected tab.
			leaderboardAPI.GetTotalLeaderboard(LeaderboardType.Global, 50, r =>
			{
				var ratingItemsDict = new Dictionary<string, RatingItem>();
				var ids = new List<string>();
				var emptyProfilesIds = new List<string>();
				
				foreach(var item in r)
				{
					var ratingItem = new RatingItem();
					ratingItem.id = item.ProfileId;
					ratingItem.points = item.Score;
					ratingItem.stars = item.StarsCollected;

					ids.Add(ratingItem.id);
	
					// Ids without a known profile get an empty placeholder profile, so every row
					// has one to show, and are queued for a later account lookup.
					if(!AccountsAPI.IsUserProfileExists(ratingItem.id))
					{
						AccountsAPI.AddUserProfile(new UserProfileId(ratingItem.id, AccountsAPI.LeaderboardIdType), new UserProfile(UserProfileId.EMPTY));
						emptyProfilesIds.Add(ratingItem.id);
					}

					ratingItem.profile = AccountsAPI.GetUserProfile(ratingItem.id);

					ratingItemsDict.Add(ratingItem.id, ratingItem);
				}

				ratingAll.ratingItems = new RatingItem[ratingItemsDict.Count];
				ratingItemsDict.Values.CopyTo(ratingAll.ratingItems, 0);
				ratingAll.UpdateList();

				// Missing accounts are fetched only when accounts are ready and leaderboard ids
				// are Arena ids.
				if(AccountsAPI.IsReady() && AccountsAPI.LeaderboardIdType == UserProfileIdType.Arena)
				{
					_UpdateRatingListAllEmptyProfiles(ratingItemsDict, ids, emptyProfilesIds);
				}
			});
		}
	}
	
	private void _UpdateRatingListAllNotMapped(Dictionary<string, RatingItem> ratingItemsDict, List<string> ids, List<string> emptyProfilesIds)
	{
		AccountsAPI.MapFriendsInternalIds(emptyProfilesIds, map =>
		{
			var newEmptyProfilesIds = new List<string>();
			
			foreach(var kvp in map)
			{
				var profile = AccountsAPI.GetUserProfile(kvp.Key, AccountsAPI.LeaderboardIdType);
				if(profile != null)
				{
					var userProfileId = new UserProfileId(kvp.Value, UserProfileIdType.Arena);
					AccountsAPI.AddUserProfile(userProfileId, profile);
					newEmptyProfilesIds.Add(kvp.Value);
				}
			}

			_UpdateRatingListAllEmptyProfiles(ratingItemsDict, ids, newEmptyProfilesIds);
		});
	}
	
	private void _UpdateRatingListAllEmptyProfiles(Dictionary<string, RatingItem> ratingItemsDict, List<string> ids, List<string> emptyProfilesIds)
	{
		// Once the new accounts arrive, the global list is rendered again and its stars may be
		// refreshed.
		AccountsAPI.GetNewAccounts(emptyProfilesIds.ToArray(), () =>
		{
			_UpdateRatingListAll(ratingItemsDict, ids);
		});
	}
	
	private void _UpdateRatingListAll(Dictionary<string, RatingItem> ratingItemsDict, List<string> ids)
	{
		ILeaderboard leaderboardAPI = ProgressUtil.Instance.Leaderboard;

		// With an empty global list, nothing is rendered or fetched. When the leaderboard does not
		// save detailed information, leaderboard ids are mapped to game-data ids to fetch
		// commonData, and its star counts replace the leaderboard's.
		if(ratingAll.ratingItems.Length > 0)
		{
			ratingAll.UpdateList();
			
			if(!leaderboardAPI.SavingDetailedInformation)
			{
				var gameDataIds = AccountsAPI.MapIds(ids, AccountsAPI.LeaderboardIdType, AccountsAPI.GameDataIdType);
				
				ProgressUtil.Instance.UsersGameData.GetGameDataByInternalIds<CommonGameData>(gameDataIds.ToArray(), "commonData", gameDataDict =>
				                                                                             {
					_UpdateStarsNew(ratingItemsDict, gameDataDict);
					
					ratingAll.UpdateList();
				});
			}
		}
	}
	
	private void _UpdateRatingListFriends()
	{
		ratingFriend.DestroyRows();
		ILeaderboard leaderboardAPI = ProgressUtil.Instance.Leaderboard;
		if(leaderboardAPI.IsReady())
		{
			leaderboardAPI.GetTotalLeaderboard(LeaderboardType.FriendsTop, 50, r =>
			{
				var ratingItemsDict = new Dictionary<string, RatingItem>();
				var ids = new List<string>();

				foreach(var item in r)
				{
					var ratingItem = new RatingItem();
					ratingItem.id = item.ProfileId;
					ratingItem.points = item.Score;
					ratingItem.stars = item.StarsCollected;

					// Friend rows take their profiles from the friend list, so their game-data ids
					// are read directly, and empty ones are skipped rather than mapped.
					ratingItem.profile = AccountsAPI.GetFriendProfile(ratingItem.id, AccountsAPI.LeaderboardIdType);
					ratingItemsDict.Add(ratingItem.id, ratingItem);

					
					var gameDataId = ratingItem.profile.GetIdByType(AccountsAPI.GameDataIdType);
					if(!gameDataId.IsEmpty())
					{
						ids.Add(gameDataId.value);
					}
                }

				ratingFriend.ratingItems = new RatingItem[ratingItemsDict.Count];
				ratingItemsDict.Values.CopyTo(ratingFriend.ratingItems, 0);
				ratingFriend.UpdateList();

				// Star counts are refreshed from commonData only when the leaderboard lacks
				// detailed information.
				if(!leaderboardAPI.SavingDetailedInformation)
				{
					ProgressUtil.Instance.UsersGameData.GetGameDataByInternalIds<CommonGameData>(ids.ToArray(), "commonData", gameDataDict =>
					{
						_UpdateStarsNew(ratingItemsDict, gameDataDict);

						ratingFriend.UpdateList();
					});
				}
			});
		}
	}

	private void _UpdateRatingListMy()
	{
		ratingMe.DestroyRows();
		ILeaderboard leaderboardAPI = ProgressUtil.Instance.Leaderboard;
		if(leaderboardAPI.IsReady())
		{
			leaderboardAPI.GetTotalScore(r =>
			{
				var ratingItem = new RatingItem();
				ratingItem.id = r.ProfileId;
				ratingItem.points = r.Score;
				// The player's own stars come from local progress rather than from the leaderboard
				// entry.
				ratingItem.stars = ProgressUtil.Instance.GetTotalStars();

				ratingItem.profile = AccountsAPI.GetFriendProfile(ratingItem.id);

				ratingMe.ratingItems = new RatingItem[] { ratingItem };
				ratingMe.UpdateList();
			});
		}
	}

	private void _UpdateStarsNew(Dictionary<string, RatingItem> dict, Dictionary<string, CommonGameData> gameDataDict)
	{
		// Game data is keyed by game-data id. Each entry is traced through its profile to a
		// leaderboard id and overwrites that row's stars. For example, id g1 with 12 stars, whose
		// profile has leaderboard id L1, sets the L1 row's stars to 12. Entries with no profile,
		// no leaderboard id or no matching row are ignored.
		foreach(var kvp in gameDataDict)
		{
			string id = kvp.Key;
            int stars = kvp.Value.StarsCollected;

			var profile = AccountsAPI.GetUserProfile(id, AccountsAPI.GameDataIdType);
			if(profile != null)
            {
				var userProfileId = profile.GetIdByType(AccountsAPI.LeaderboardIdType);
				if(!userProfileId.IsEmpty())
				{
					RatingItem ratingItem;
					if(dict.TryGetValue(userProfileId.value, out ratingItem))
					{
						ratingItem.stars = stars;
					}
				}
            }
        }
	}

	public RatingScrollView Current
	{
		get
		{
			// Friend and Me pick their own views; All and any other value, including Refresh, fall
			// back to ratingAll.
			switch(ratingType)
			{
				case RatingButtonType.Friend:
				{
					return ratingFriend;
				}
				case RatingButtonType.Me:
				{
					return ratingMe;
				}
			}
			return ratingAll;
		}
	}

	public void ChangeType(RatingButtonType rbt)
	{
		// Refresh only re-renders the current view and is never stored as ratingType.
		if(rbt == RatingButtonType.Refresh)
		{
			Current.UpdateList();
			return;
		}

		ratingType = rbt;
		_SetActiveRatingScrollView(ratingAll, ratingAll == Current);
		_SetActiveRatingScrollView(ratingFriend, ratingFriend == Current);
		_SetActiveRatingScrollView(ratingMe, ratingMe == Current);

		// Points this object's UIDragScrollView at the selected view, so drags here scroll the
		// visible list; the component must exist on this object.
		GetComponent<UIDragScrollView>().scrollView = Current.GetComponent<UIScrollView>();

		Current.UpdateList();
	}

	public BaseAccounts AccountsAPI
	{
		get
		{
			return ProgressUtil.Instance.Accounts;
		}
	}
}
#endregion
