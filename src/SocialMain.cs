/*
 * Lazily created singleton that owns the one ISocialPlatformM object and forwards login, sharing,
 * app requests, invites and user lookups to it. Init or Login creates the platform; several query
 * methods use it without a null check, so one of those must run first. Login and logout both raise
 * SocialAction and the same LOGIN_EVENT_KEY event, and logout swaps in a fresh platform and clears
 * the accounts. Successful level, room and achievement shares each add one to the Friendly
 * achievement. OnFriendsGetCallback takes friend data from the platform and registers each
 * friend's profile under a mapped internal id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class SocialMain : SimpleEventGenerator
{
    /// <summary>
    /// The same key is raised on login and on logout, so listeners must check IsLoggedIn to tell
    /// them apart.
    /// </summary>
    public const string LOGIN_EVENT_KEY           = "Login";
    public const string DELETE_APP_REQUEST_EVENT_KEY = "DeleteAppRequest";

    private static SocialMain _instance;

    private ISocialPlatformM _socialPlatform;

    public SocialEventHandler SocialAction;
    public SocialEventHandler GetFriendProfileAction;
    #region Singleton

    private SocialMain() { }

    public static SocialMain Instance 
    {
        get 
        {
            // Created on first access; no locking, so the first access is expected on one thread.
            if (_instance == null) 
            {
                _instance = new SocialMain();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Checks for the instance without creating it, which reading Instance would do.
    /// </summary>
    public static bool InstanceIsNull()
    {
        return _instance == null;
    }

    #endregion

	public string GetMyExternalId()
	{
        // Null-guarded twin of GetSocialId: gives an empty string when no platform exists instead
        // of throwing.
        return _socialPlatform != null ? _socialPlatform.GetSocialId() : string.Empty;
	}

    public string GetSocialAccessToken()
    {
        return _socialPlatform != null ? _socialPlatform.GetSocialAccessToken() : string.Empty;
    }

    /// <summary>
    /// File names are appended by plain concatenation, so this base must end with a slash.
    /// </summary>
    private static string _pictureBaseUrl = "https://studio.example/social/cat/";
    private static string _defaultPicture = "ico_all.jpg";
	
    /// <summary>
    /// Create socialPlatform object and connect to platform
    /// </summary>
    public void Init()
    {
        // Repeated calls do nothing once a platform exists; only this path calls InitFirst on the
        // platform.
        if (_socialPlatform == null)
        {
            _socialPlatform = new SteamworkSocialPlatform2();
            _socialPlatform.InitFirst();
            GUILog.AddLine("fb", "fb app id = " + FB.AppId);
        }
    }

    /// <summary>
	/// Login or logout the local user
	/// </summary>
	public void Login(SocialPlatformType type)
    {
        // Logout runs only with an existing platform and only if the platform reports success; on
        // failure no event is raised and the accounts are kept.
        if (_socialPlatform != null && type == SocialPlatformType.Logout)
        {
            ExternalJS.Log("SocialMain::Login try logout !");
            GUILog.AddLine("fbapp", "SocialMain::Login try logout !");
            if(_socialPlatform.Logout())
            {
                if (SocialMain.Instance.SocialAction != null)
                {
                    // Handlers run before the accounts are cleared below, so they can still read
                    // the outgoing user's data.
                    SocialMain.Instance.SocialAction(this, new SocialEventArgs(false));
                }

                // For external players
                _InvokeAction(SocialMain.LOGIN_EVENT_KEY);

                // A fresh platform replaces the old one so later calls still find a non-null
                // platform.
                _socialPlatform = new SteamworkSocialPlatform2();

                ProgressUtil.Instance.Accounts.Clear();
            }
        }

        if (type == SocialPlatformType.Login)
        {
            if (_socialPlatform == null)
            {
                // A platform created here skips the InitFirst call made by Init.
                _socialPlatform = new SteamworkSocialPlatform2();
            }

            if (_socialPlatform != null)
            {
                ExternalJS.Log("SocialMain::Login try login !");
                GUILog.AddLine("fbapp", "SocialMain::Login try login !");
                _socialPlatform.Login();
            }
        }
    }

    public void Relogin(Action onRelogin)
    {
        // When not logged in, onRelogin is never called.
        if (IsLoggedIn())
        {
            _socialPlatform.Relogin(onRelogin);
        }
    }

    public void OnLogin()
    {
        if(SocialMain.Instance.SocialAction != null)
        {
            // Raised with Login set to true, mirroring the false sent on logout.
            SocialMain.Instance.SocialAction(this, new SocialEventArgs(true));
        }

        // For external players
        _InvokeAction(SocialMain.LOGIN_EVENT_KEY);
    }

    public void OnLogin(object sender, EventArgs e)
    {
    }

    /// <summary>
	/// Without connection to social network, get local myname if it is saved
	/// </summary>
	/// <returns> local myname or emptystring</returns>
	public string GetMyName()
	{
        return _socialPlatform != null ? _socialPlatform.GetMyName() : string.Empty;
	}

	

	#region Dialogs

    public bool IsSharingEnabled()
    {
        // No null check: calling this before Init or Login throws NullReferenceException.
        return _socialPlatform.IsSharingEnabled();
    }

	public void ShareLevelCompleted(LevelCompleteEvent lce, OnFeedDelegate onFeed)
	{
        if (IsLoggedIn())
        {
            // Shares with the default picture; a successful result first adds to the Friendly
            // achievement, then reaches onFeed, which may be null.
            _socialPlatform.Feed(lce.GetShareTitle(), string.Empty, lce.GetShareText(),
                                 (_pictureBaseUrl + _defaultPicture), "level,complete", (x) => 
            { 
                if (x)      OnFeedSuccessAchievement(); 
                if (onFeed != null) onFeed(x); 
            });
        }
	}

    public void ShareRoomUnlocked(UnlockRoomEvent ure, OnFeedDelegate onFeed)
    {
        if (IsLoggedIn())
        {
			_socialPlatform.Feed(ure.GetShareTitle(), string.Empty, ure.GetShareText(), 
                                 (_pictureBaseUrl + _defaultPicture), "room,unlock", (x) => 
			{ 
				if (x)      OnFeedSuccessAchievement(); 
				if (onFeed != null) onFeed(x); 
			});
        }
    }

	public void ShareAchievement(AchievementReached achievementReached, OnFeedDelegate onFeed)
	{
        if (IsLoggedIn())
        {
			// The tag carries a cleaned achievement name, e.g. "First Win!" gives
			// "achievement,FirstWin".
			string tag = "achievement," + _ToReferenceItem(achievementReached.AchievementR.Name);
			_socialPlatform.Feed(achievementReached.AchievementR.GetLocalizedLinkName(), 
                                 string.Empty,
                                 achievementReached.AchievementR.GetLocalizedLinkDescription(),
                                 _pictureBaseUrl + achievementReached.AchievementR.SharePicName,
                                 tag, 
                                 (x) => 
            { 
                if (x) OnFeedSuccessAchievement(); 
                if (onFeed != null) onFeed(x); 
            });
        }
    }

    public void ShareScreenshot(string imageURl, OnFeedDelegate onFeed = null)
    {
        if (IsLoggedIn())
        {
            // Unlike the other shares, a successful screenshot share gives no Friendly achievement
            // progress.
            _socialPlatform.Feed(Language.Get("share_screenshot", "Social"),
                                 string.Empty,
                                 Language.Get("share_screenshot.text", "Social"),
                                 imageURl,
                                 "screenshot",
                                 (x) => 
            {
                if (onFeed != null) 
                    onFeed(x); 
            });
        }
    }

    public void UploadPhoto(ScreenshotData screenshot, Action<string> callback)
    {
        if (IsLoggedIn())
        {
            // When not logged in, callback is never called.
            _socialPlatform.UploadPhoto(screenshot, callback);
        }
    }

    #endregion

    #region AppRequests
    public bool IsAppRequestEnabled()
    {
        return _socialPlatform.IsAppRequestsEnabled();
    }

    public bool IsUploadingPhotosEnabled()
    {
        return _socialPlatform.IsUploadingPhotosEnabled();
    }

    public bool IsSharingPhotosEnabled()
    {
        return _socialPlatform.IsSharingPhotosEnabled();
    }

    public void MakeAppRequest(string[] friendsIds, string message, AppRequestData appReqData, OnFeedDelegate onFeed = null)
    {
        if (_socialPlatform != null)
        {
            // Only null triggers the expansion to every app-request friend plus every invitable
            // friend; an empty array is passed on as it is, reaching no one.
            if (friendsIds == null)
            {
                List<string> ids = new List<string>(ProgressUtil.Instance.Accounts.GetFriendsAppReqIds());
                // Invitable friends are addressed by their social id type, while installed friends
                // come as ready app-request ids.
                ids.AddRange(from f in ProgressUtil.Instance.Accounts.GetInvitableFriendsProfiles() select f.GetIdByType(ProgressUtil.Instance.Accounts.SocialIdType).value);
                friendsIds = ids.ToArray();
            }
            _socialPlatform.MakeAppRequest(friendsIds, message, appReqData, onFeed);
        }
    }

    public void GetAppRequests(OnAppRequestsGetDelegate onAppRequestsGet, Predicate<AppRequest> condition = null)
    {
        if (_socialPlatform != null)
        {
            _socialPlatform.GetAppRequests(onAppRequestsGet, condition);
        }
    }

    public void DeleteRequest(string requestId, OnFeedDelegate onDelete = null)
    {
        if (_socialPlatform != null)
        {
            _socialPlatform.DeleteAppRequest(requestId, (deleted) =>
            {
                if (onDelete != null)
                    onDelete(deleted);
            });
        }
    }
    #endregion

	/// <summary>
	/// Without connection to social network, get local myid if it is saved
	/// </summary>
	/// <returns> my id or emptystring</returns>
	public string GetSocialId()
	{
        // No null check, unlike GetMyExternalId, which returns the same value but gives an empty
        // string when there is no platform.
        return _socialPlatform.GetSocialId();
	}
	
    public string GetCurrentProvider()
	{
        return _socialPlatform != null ? _socialPlatform.GetCurrentProvider() : string.Empty;
    }

    public bool IsLoggedIn()
    {
        // False while no platform exists, so gated methods do nothing before Init or Login.
        return _socialPlatform != null && _socialPlatform.IsLoggedIn();
    }

    public void OnFeedSuccessAchievement()
    {
        // Adds one first, then checks for a level up so the new value is counted.
        ProgressUtil.Instance.AddAchievementValue(Achieving.Instance[AchievementType.Friendly].Name, 1);
        Achieving.Instance.CheckLevelUp(AchievementType.Friendly);
    }

    public void GetFriendsToInvite(OnFriendsIdsGetDelegate onFriendsIdsGet)
	{
        if (_socialPlatform != null)
        {
            _socialPlatform.GetFriendsToInvite((x, y) =>
            {
                // Only the first callback argument is passed on; the second is dropped.
                onFriendsIdsGet(x);
            });
        }
	}

    public bool IsInvitingEnabled()
    {
        // Any inviting type except Disabled counts as enabled; no null check on the platform.
        return (_socialPlatform.GetInvitingType() != InvitingFriendsType.Disabled);
    }

    public InvitingFriendsType GetInvitingType()
    {
        return _socialPlatform.GetInvitingType();
    }

	public void InviteFriends(string[] friendsIds, OnFeedDelegate onFeed = null)
	{
        if (_socialPlatform != null)
        {
            _socialPlatform.InviteFriends(friendsIds, onFeed);
        }
	}

    public void GetUserById(string id, OnUserGetDelegate onUserGet)
    {
        if (_socialPlatform != null)
        {
            _socialPlatform.GetUserById(id, onUserGet);
        }
    }

    public void GetUsersById(string[] ids, OnUserGetDelegate onUserGet)
    {
        if (_socialPlatform != null)
        {
            _socialPlatform.GetUsersById(ids, onUserGet);
        }
    }

    public void PublishStory(OGStoryType storyType, UserProfile profile, int level)
    {
        if (_socialPlatform != null)
        {
            UnityEngine.Debug.Log("TRY TO PUBLISH STORY " + level);
            _socialPlatform.PublishStory(storyType, profile, level, (_pictureBaseUrl + _defaultPicture));
        }
    }

    /// <summary>
    /// Stores the friends' app-request ids, then asks the accounts object to map those ids to
    /// internal ids; each friend profile is registered once that mapping arrives.
    /// </summary>
    public void OnFriendsGetCallback(List<string> ids, Dictionary<string, object> friendsList)
    {
        BaseAccounts accountsAPI = ProgressUtil.Instance.Accounts;

        accountsAPI.SetFriendsAppReqIds(ids);

        GUILog.AddLine("fb", "FacebookPlatform::_OnSuccessLogin GetMyFriendsProfiles ids.Count = " + ids.Count);
        ExternalJS.Log("FacebookPlatform::_OnSuccessLogin GetMyFriendsProfiles ids.Count = " + ids.Count);
        accountsAPI.MapFriendsInternalIds(ids,
        (map) =>
        {
            GUILog.AddLine("fb", "FacebookPlatform::_OnSuccessLogin InitFriendsAccountIds");
            ExternalJS.Log("FacebookPlatform::_OnSuccessLogin InitFriendsAccountIds");
            foreach (KeyValuePair<string, object> pair in friendsList)
            {
                // With no map at all, each friend key is used directly as the arena id.
                if(map == null)
                {
                    UserProfileId id = new UserProfileId(pair.Key, UserProfileIdType.Arena);
                    accountsAPI.AddUserProfile(pair.Value as Dictionary<string, object>, _socialPlatform.GetProfileCreator(), id);
                }
                else if (map.ContainsKey(pair.Key))
                {
                    // A mapped friend is registered under the internal id from the map, e.g. key
                    // "123" mapped to "a9" gives an arena id of "a9".
                    UserProfileId id = new UserProfileId(map[pair.Key], UserProfileIdType.Arena);
                    accountsAPI.AddUserProfile(pair.Value as Dictionary<string, object>, _socialPlatform.GetProfileCreator(), id);
                }
                else
                {
                    // Friends missing from a non-null map are added without an internal id.
                    accountsAPI.AddUserProfile(pair.Value as Dictionary<string, object>, _socialPlatform.GetProfileCreator());
                }
            }
        });
    }

    /// <summary>
    /// Turns a name into a short tag: characters outside letters, digits and underscore are
    /// dropped, then the result is cut to 15 characters, e.g. "Master-Chef Level 10" becomes
    /// "MasterChefLevel10" and then "MasterChefLevel".
    /// </summary>
    private string _ToReferenceItem(string str)
    {
        // Replace invalid characters with empty strings.
        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(@"[^a-zA-Z0-9_]");
        string newStr = rgx.Replace(str, string.Empty);
        if (newStr.Length > 15)
        {
            newStr = newStr.Remove(15);
        }
        return newStr;
    }
}
