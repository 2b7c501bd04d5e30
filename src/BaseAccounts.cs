/*
 * Keeps the user profiles known to the client in a UserProfileCollection keyed by typed ids. It
 * also tracks the current user's internal id, a list of invitable friends and the friend ids
 * behind app requests. Lookups passing UserProfileIdType.Default are redirected to the
 * DefaultIdType given at construction. Several ids can share one profile object through the
 * mapped-id overload of AddUserProfile. New-account and id-mapping requests go to
 * ArenaConnect.Instance only while it reports a login; otherwise they do nothing, and their
 * callbacks are not invoked.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseAccounts
	: IAccounts
{
	private UserProfileCollection _profileCollection;
	private List<UserProfile> _invatableFriendsProfiles = new List<UserProfile>();
	private string[] _friendsAppReqsIds = new string[0];

	/// <summary>
	/// Leaves every id type at the enum's zero value.
	/// </summary>
	public BaseAccounts()
	{
		_profileCollection = new UserProfileCollection();
	}

	public BaseAccounts(
		UserProfileIdType defaultIdType,
		UserProfileIdType leaderboardIdType,
		UserProfileIdType appReqsIdType,
		UserProfileIdType socialIdType,
		UserProfileIdType gameDataIdType
	) : this()
	{
		this.DefaultIdType = defaultIdType;
		this.LeaderboardIdType = leaderboardIdType;
		this.AppReqsIdType = appReqsIdType;
		this.SocialIdType = socialIdType;
		this.GameDataIdType = gameDataIdType;
	}

	public UserProfileIdType DefaultIdType { get; private set; }

	public UserProfileIdType LeaderboardIdType { get; private set; }

	public UserProfileIdType AppReqsIdType { get; private set; }

	public UserProfileIdType SocialIdType { get; private set; }

	public UserProfileIdType GameDataIdType { get; private set; }

	public string MyInternalId { get; set; }

	/// <summary>
	/// Null while MyInternalId is unset; the id is looked up with the default id type.
	/// </summary>
	public UserProfile MyProfile { get { return this.MyInternalId != null ? this.GetUserProfile(this.MyInternalId) : null; } }

	/// <summary>
	/// Gives the current profile's id of LeaderboardIdType, or an empty string when there is no
	/// current profile.
	/// </summary>
	public string MyLeaderboardId { get { var p = this.MyProfile; return p != null ? this.MyProfile.GetIdByType(this.LeaderboardIdType).value : string.Empty; } }

	public bool IsReady()
	{
		return ArenaConnect.Instance.IsLoggedIn;
	}

	public void GetNewAccounts(string[] emptyProfilesIds, Action action = null)
	{
		if(ArenaConnect.Instance.IsLoggedIn)
		{
			ArenaConnect.Instance.GetNewAccounts(emptyProfilesIds, action);
		}
	}

	public void MapFriendsInternalIds(List<string> externalIds, Action<Dictionary<string, string>> action)
	{
		if(ArenaConnect.Instance.IsLoggedIn)
		{
			ArenaConnect.Instance.MapFriendsInternalIds(externalIds, action);
		}
	}

	#region IUsersProfile

	public bool IsUserProfileExists(string id, UserProfileIdType type = UserProfileIdType.Default)
	{
		return _profileCollection.IsUserProfileExists(new UserProfileId(id, type == UserProfileIdType.Default ? this.DefaultIdType : type));
	}

	public UserProfile GetUserProfile(string id, UserProfileIdType type = UserProfileIdType.Default)
	{
		return _profileCollection.GetUserProfile(new UserProfileId(id, type == UserProfileIdType.Default ? this.DefaultIdType : type));
	}

	public UserProfile GetFriendProfile(string id, UserProfileIdType type = UserProfileIdType.Default)
	{
		// Never returns null: a missing profile is replaced by the shared
		// UserProfile.EmptryFriendProfile.
		return this.GetUserProfile(id, type) ?? UserProfile.EmptryFriendProfile;
	}

	public void AddUserProfile(UserProfileId id, UserProfile profile)
	{
		_profileCollection.AddUserProfile(id, profile);
	}

	public void AddUserProfile(UserProfileId id, UserProfile profile, UserProfileId mappedId)
	{
		// If a profile already exists under mappedId, it absorbs the new data through
		// UpdateProfileData and is also registered under id. Otherwise the new profile goes under
		// id, and the object returned for it is registered under mappedId too. Either way, both
		// ids resolve to one profile object.
		var existingProfileWithMappendIdAlredyExists = _profileCollection.GetUserProfile(mappedId);
		if(existingProfileWithMappendIdAlredyExists == null)
		{
			var p = _profileCollection.AddUserProfile(id, profile);
			_profileCollection.AddUserProfile(mappedId, p);
		}
		else
		{
			existingProfileWithMappendIdAlredyExists.UpdateProfileData(profile);
			_profileCollection.AddUserProfile(id, existingProfileWithMappendIdAlredyExists);
		}
	}

	public void AddUserProfile(Dictionary<string, object> userData, IProfileCreator profCreator)
	{
		UserProfile profile;
		// The creator builds the profile from raw user data and returns the id it is stored under.
		var profileId = profCreator.Create(userData, out profile);

		AddUserProfile(profileId, profile);
	}

	public void AddUserProfile(Dictionary<string, object> userData, IProfileCreator profCreator, UserProfileId mappedId)
	{
		UserProfile profile;
		var profileId = profCreator.Create(userData, out profile);

		AddUserProfile(profileId, profile, mappedId);
	}

	#endregion

	#region IInvatableFriendsSource

	public UserProfile[] GetInvitableFriendsProfiles()
	{
		return _invatableFriendsProfiles.ToArray();
	}

	public void SetInvitableFriends(IEnumerable<UserProfile> invFriends)
	{
		this._invatableFriendsProfiles.Clear();
		this._invatableFriendsProfiles.AddRange(invFriends);
	}

	#endregion

	#region IAppRequestsReceiveData
	public string[] GetFriendsAppReqIds()
	{
		// Returns a copy, so callers cannot change the stored array.
		var result = new string[this._friendsAppReqsIds.Length];
		this._friendsAppReqsIds.CopyTo(result, 0);
		return result;
	}

	public IEnumerable<UserProfile> GetFriendsProfiles()
	{
		// Resolved with AppReqsIdType each time the sequence is enumerated; unknown ids yield the
		// empty friend profile rather than null.
		return this._friendsAppReqsIds.Select<string, UserProfile>(f => this.GetFriendProfile(f, this.AppReqsIdType));
	}

	public void SetFriendsAppReqIds(IEnumerable<string> _ids)
	{
		this._friendsAppReqsIds = _ids.ToArray();
	}

	#endregion

	/// <summary>
	/// When both types match, the input is returned as is. Otherwise each id is resolved to a
	/// friend profile and replaced by that profile's id of toType. Empty ids are dropped, so the
	/// output can be shorter than the input, and the work is deferred until enumeration.
	/// </summary>
	public IEnumerable<string> MapIds(IEnumerable<string> input, UserProfileIdType fromType, UserProfileIdType toType)
	{
		if(fromType == toType)
		{
			return input;
		}

		return input.Select<string, UserProfileId>(x => this.GetFriendProfile(x, fromType).GetIdByType(toType))
					.Where<UserProfileId>(y => !y.IsEmpty())
					.Select<UserProfileId, string>(z => z.value);
	}


	/// <summary>
	/// Resets the request ids, the invitable friends and the current user, but keeps the profile
	/// collection and the id types.
	/// </summary>
	public void Clear()
	{
		SetFriendsAppReqIds(new string[0]);
		_invatableFriendsProfiles.Clear();
		MyInternalId = null;
	}
}
