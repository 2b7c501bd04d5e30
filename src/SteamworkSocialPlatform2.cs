using System;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// The Steam build's social platform. Steam signs the player in: the game signs in to Arena with a
/// Steam session ticket, and the friends are the player's Steam friends. Steam offers this game no
/// feed, stories, app requests, invites or photo upload, so those are disabled and report failure.
/// Nothing is asked of Steam until SteamManager.Initialized, so without Steam the game goes on
/// signed out.
/// </summary>
public class SteamworkSocialPlatform2 : ISocialPlatformM
{
	/// <summary>
	/// Arena's provider name for a Steam sign-in, the one ArenaConnect.ArenaLoginSteam uses.
	/// </summary>
	private const string PROVIDER_NAME = "steam-token";
	private const int AUTH_TICKET_MAX_SIZE = 1024;

	private bool _loggedIn = false;

	/// <summary>
	/// The hex session ticket of the last sign-in, empty before it.
	/// </summary>
	private string _sessionTicket = string.Empty;

	public string GetMyName()
	{
		return SteamManager.Initialized ? SteamFriends.GetPersonaName() : string.Empty;
	}

	/// <summary>
	/// Steam needs no login dialog, so the first init signs in at once.
	/// </summary>
	public void InitFirst()
	{
		Login();
	}

	public void Login()
	{
		if (SteamManager.Initialized) {
			var arena = ArenaConnect.Instance;
			arena.ArenaLoginSteam(_GetSessionTicket(), () => {
				arena.GetLoginData(new OnLoginDataGetDelegate(_OnSuccessLogin));
			});
		}
	}

	/// <summary>
	/// Renews the Arena session with a new ticket, then calls onRelogin. A failed sign-in does not
	/// call it.
	/// </summary>
	public void Relogin(Action onRelogin)
	{
		if (SteamManager.Initialized)
			ArenaConnect.Instance.ArenaLoginSteam(_GetSessionTicket(), onRelogin);
	}

	public bool IsLoggedIn()
	{
		return _loggedIn;
	}

	public bool IsAppRequestsEnabled()
	{
		return false;
	}

	public bool IsSharingPhotosEnabled()
	{
		return false;
	}

	public bool IsUploadingPhotosEnabled()
	{
		return false;
	}

	public InvitingFriendsType GetInvitingType()
	{
		return InvitingFriendsType.Disabled;
	}

	public string GetSocialId()
	{
		return SteamManager.Initialized ? SteamUser.GetSteamID().ToString() : string.Empty;
	}

	public string GetSocialAccessToken()
	{
		return _sessionTicket;
	}

	/// <summary>
	/// The player cannot sign out of Steam from the game, so this always fails.
	/// </summary>
	public bool Logout()
	{
		return false;
	}

	public void PublishStory(OGStoryType storyType, UserProfile profile, int level, string pictureUrl)
	{
	}

	public bool IsSharingEnabled()
	{
		return false;
	}

	public void Feed(string linkName, string linkCaption, string linkDescription, string picName,
	                 string reference, OnFeedDelegate onFeed = null)
	{
		if (onFeed != null)
			onFeed(false);
	}

	public void Feed(string toId, string linkName, string linkCaption, string linkDescription, string picName,
	                 string reference, OnFeedDelegate onFeed = null)
	{
		if (onFeed != null)
			onFeed(false);
	}

	/// <summary>
	/// Nothing is uploaded, and callback gets no URL.
	/// </summary>
	public void UploadPhoto(ScreenshotData screenshot, Action<string> callback)
	{
		callback(null);
	}

	/// <summary>
	/// Steam has no friends to invite: the lists are empty.
	/// </summary>
	public void GetFriendsToInvite(OnFriendsProfilesGetDelegate onFriendsIdsGet)
	{
		onFriendsIdsGet(new List<string>(), new Dictionary<string, object>());
	}

	public void InviteFriends(string[] friendsIds, OnFeedDelegate onFeed = null)
	{
		if (onFeed != null)
			onFeed(false);
	}

	public void MakeAppRequest(string[] friendsIds, string message, AppRequestData appReqData, OnFeedDelegate onFeed = null)
	{
		if (onFeed != null)
			onFeed(false);
	}

	/// <summary>
	/// Steam brings no app requests: the list is empty.
	/// </summary>
	public void GetAppRequests(OnAppRequestsGetDelegate onAppRequestsGet, Predicate<AppRequest> condition = null)
	{
		if (onAppRequestsGet != null)
			onAppRequestsGet(new List<AppRequest>());
	}

	public void DeleteAppRequest(string requestId, OnFeedDelegate onDelete = null)
	{
		if (onDelete != null)
			onDelete(false);
	}

	/// <summary>
	/// The user data holds the Steam id as "id" and, with Steam, the user's Steam name as "name".
	/// </summary>
	public void GetUserById(string id, OnUserGetDelegate onUserGet)
	{
		var user = new Dictionary<string, object> { {SteamworkUtil2.FIELD_STEAM_ID, id} };
		ulong steamId;
		if (SteamManager.Initialized && ulong.TryParse(id, out steamId))
			user.Add("name", SteamFriends.GetFriendPersonaName(new CSteamID(steamId)));
		onUserGet(user);
	}

	public void GetUsersById(string[] ids, OnUserGetDelegate onUserGet)
	{
		foreach (var id in ids)
			GetUserById(id, onUserGet);
	}

	public string GetCurrentProvider()
	{
		return PROVIDER_NAME;
	}

	/// <summary>
	/// Builds friends' profiles from the user data that _GetMyFriendsProfiles hands to SocialMain.
	/// Needs an initialized SteamManager.
	/// </summary>
	public IProfileCreator GetProfileCreator()
	{
		return SteamManager.Utils;
	}

	/// <summary>
	/// A new session ticket as hex, e.g. the bytes 0x14 0x00 give "1400".
	/// </summary>
	private string _GetSessionTicket()
	{
		byte[] ticket = new byte[AUTH_TICKET_MAX_SIZE];
		uint ticketSize;
		SteamUser.GetAuthSessionTicket(ticket, ticket.Length, out ticketSize);
		_sessionTicket = BitConverter.ToString(ticket, 0, (int)ticketSize).Replace("-", string.Empty);
		return _sessionTicket;
	}

	/// <summary>
	/// Runs when Arena sends the login data. My profile, which SteamManager registered under my Steam
	/// id, gets my Arena id too; then the data is processed and synced as on any sign-in, the friends
	/// are loaded and SocialMain raises the login.
	/// </summary>
	private void _OnSuccessLogin(object loginData)
	{
		var responseDict = loginData as Dictionary<string, object>;
		if (responseDict != null && responseDict.ContainsKey(ArenaConnect.FIELD_ARENA_ID)) {
			_loggedIn = true;

			BaseAccounts accounts = ProgressUtil.Instance.Accounts;
			UserProfile profile;
			UserProfileId mySteamId = SteamManager.Utils.CreateUserProfileBySteamId(SteamUser.GetSteamID(), out profile);
			var myArenaId = new UserProfileId(responseDict[ArenaConnect.FIELD_ARENA_ID].ToString(), UserProfileIdType.Arena);
			accounts.AddUserProfile(myArenaId, profile, mySteamId);

			ArenaConnect.Instance.OnGetLoginData(loginData, true);
			// OnGetLoginData sets my internal id to the Arena id, but the Steam accounts find my
			// profile by Steam id, their default id type.
			accounts.MyInternalId = mySteamId.value;

			_GetMyFriendsProfiles();
			SocialMain.Instance.OnLogin();
		}
	}

	/// <summary>
	/// Hands the Steam friends to SocialMain, which maps them to Arena accounts and adds their
	/// profiles.
	/// </summary>
	private void _GetMyFriendsProfiles()
	{
		var ids = new List<string>();
		var friends = new Dictionary<string, object>();

		int count = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
		for (int i = 0; i < count; i++) {
			string id = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate).ToString();
			ids.Add(id);
			friends.Add(id, new Dictionary<string, object> { {SteamworkUtil2.FIELD_STEAM_ID, id} });
		}

		SocialMain.Instance.OnFriendsGetCallback(ids, friends);
	}
}
