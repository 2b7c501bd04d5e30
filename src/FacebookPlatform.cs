#define FB_THIRD_PARTY_IOS_SDK

using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Facebook;


public class FacebookPlatform : ISocialPlatformM
{
	public const int INVITE_FRIENDS_LIMIT = 50;

	private const string OPEN_GRAPH_NAMESPACE = "letthecatin";

	private static string _fanPage = "https://fanpage.example/game";
	
	private Dictionary<string, object> _myUserData = new Dictionary<string, object>();
	
	private bool _initCompleted = false;
	
	private string _internalId;
	
	private FacebookProfileCreator _fbProfCreator = new FacebookProfileCreator();

	private FBSettingsSO _settings;
	
	private static List<string> _fbPermissions;

	#region ISocialPlatformM

	public FacebookPlatform()
	{
		_settings = Resources.Load<FBSettingsSO>("FBSettingsSO");
		_fbPermissions = _settings.Permissions.ToList<string>();
	}
	
	public void InitFirst()
	{
		if(!_initCompleted)
		{
			FB.Init(_OnInitFirstComplete);
			
			_GetBaseUrlFromArena();	
		}
	}

	/// <summary>
	/// Do social network login
	/// </summary>
	public void Login()
	{
		GUILog.AddLine("fbapp", "FacebookPlatform::Login _initCompleted = " + _initCompleted);
			
		if(!_initCompleted)
		{
			FB.Init(_OnInitComplete);
		}
		else
		{
			_OnInitComplete();
		}

		_GetBaseUrlFromArena();
	}

	public void Relogin(Action onRelogin)
	{
	}

	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Gets true if request allowing moment
	/// </summary>
	/// <returns></returns>
	public bool IsAppRequestsEnabled()
	{
		return _fbPermissions.Contains("user_photos");
	}

	/// <summary>
	/// Gets true of social supports photo sharing
	/// </summary>
	/// <returns></returns>
	public bool IsSharingPhotosEnabled()
	{
		return _fbPermissions.Contains("user_photos");
	}

	public bool IsUploadingPhotosEnabled()
	{
		return true;
	}

	/// <summary>
	/// Gets the inviting friends type
	/// </summary>
	public InvitingFriendsType GetInvitingType()
	{
		return _settings.IsCanvasAppEnabled ? InvitingFriendsType.EnabledWithInvitableFriends : InvitingFriendsType.Enalbed;
	}
	
	/// <summary>
	/// Gets the social net id for current user
	/// </summary>
	/// <returns></returns>
	public string GetSocialId()
	{
		return FB.UserId;
	}
	
	public string GetSocialAccessToken()
	{
		return FB.AccessToken;	
	}
	
	/// <summary>
	/// Do social network logout
	/// </summary>
	public bool Logout()
	{
		FB.Logout();
		ArenaConnect.Instance.LogOut();

		if(GoogleAnalyticsWrapper.instance != null)
		{
			GoogleAnalyticsWrapper.instance.LogSocial("facebook", "logout", string.Empty);
		}
		
		return true;
	}

	/// <summary>
	/// Send social post to give player to an opportunity to tell about his achieves
	/// </summary>
	/// <param name="pictureUrl">picture url</param>
	public void PublishStory(OGStoryType storyType, UserProfile profile, int level, string pictureUrl)
	{
		var form = new WWWForm();
		
		if (storyType == OGStoryType.CompleteLevel)
		{
			string title = UserProfile.GetLocalizedTextForProfile("story.complete.title", "Social", ProgressUtil.Instance.Accounts.MyProfile);
			string desc = Language.Get("story.complete.description", "Social");
			
			var levelData = new Dictionary<string, string>()
			{
				{"title", string.Format(title, level, GetMyName())},
				{"description", desc},
				{"image", pictureUrl},
			};
			form.AddField("level", JSONUtil.Serialize(levelData));
			
			FB.API("/me/" + OPEN_GRAPH_NAMESPACE + ":complete", Facebook.HttpMethod.POST, _LogCallbackTest, form);
		}
		
		if (profile == null)
		{
			return;
		}

		if (storyType == OGStoryType.OvertakeFriend || storyType == OGStoryType.OvertakeFriendAtLevel)
		{
			string title = "Let The Cat In";
			string desc;
			
			if (storyType == OGStoryType.OvertakeFriendAtLevel)
			{
				desc = UserProfile.GetLocalizedTextForProfile("story.leaderboard.level", "Social", ProgressUtil.Instance.Accounts.MyProfile);
				desc = string.Format(desc, profile.Name, GetMyName(), level);
			}
			else
			{
				desc = UserProfile.GetLocalizedTextForProfile("story.leaderboard", "Social", ProgressUtil.Instance.Accounts.MyProfile);
				desc = string.Format(desc, profile.Name, GetMyName());
			}

			var levelDataOvertake = new Dictionary<string, string>()
			{
				{"title", title},
				{"description", desc},
				{"image", pictureUrl},
			};
			form.AddField("friend", JSONUtil.Serialize(levelDataOvertake));
			
			FB.API("/me/" + OPEN_GRAPH_NAMESPACE + ":overtake", Facebook.HttpMethod.POST, _LogCallbackTest, form);
		}
	}

	public bool IsSharingEnabled()
	{
		return true;
	}

	/// <summary>
	/// Send social post to give player to an opportunity to tell about his achieves
	/// </summary>
	/// <param name="linkName">Text of link that appears to d</param>
	/// <param name="linkCaption">Link caption. Appears on Facebook</param>
	/// <param name="linkDescription">Link message. Appears on Facebook</param>
	/// <param name="picName">Pictures that appears in message.</param>
	/// <param name="reference">Reference</param>
	public void Feed(string linkName, string linkCaption, string linkDescription, string picName, 
						string reference, OnFeedDelegate onFeed = null)
	{
		Feed(FB.UserId, linkName, linkCaption, linkDescription, picName, reference, onFeed);
	}

	public void Feed(string toId, string linkName, string linkCaption, string linkDescription, string picUrl, 
						string reference, OnFeedDelegate onFeed = null)
	{
		string refCopy = reference;
		
		FacebookDelegate feedAndAnalStatsDelegate = (FBResult x) =>
		{
			_OnFeed(x);
			if (onFeed != null)
			{
				onFeed(x.Error == null);
			}

			if (x.Error == null && GoogleAnalyticsWrapper.instance != null)
			{
				GoogleAnalyticsWrapper.instance.LogSocial("facebook", "share", string.Empty);
			}
		};
		
		FB.Feed(toId: toId,
		        link: _fanPage,
		        linkName: linkName,
		        linkCaption: linkCaption,
		        linkDescription: linkDescription,
		        picture: picUrl,
		        mediaSource: string.Empty,
		        actionName: string.Empty,
		        actionLink: string.Empty,
		        reference: refCopy,
		        properties: null,
		        callback: feedAndAnalStatsDelegate);
	}

	public void UploadPhoto(ScreenshotData screenshot, Action<string> callback)
	{
		var form = new WWWForm();
		var fileName = screenshot.Name + Time.time + ".png";
		
		form.AddBinaryData("image", screenshot.EncodedScreenshot, fileName);
		FB.API("me/photos", Facebook.HttpMethod.POST, 
			(FBResult res) =>
			{
				callback(null);
				
				if (res.Error == null && GoogleAnalyticsWrapper.instance != null)
				{
					GoogleAnalyticsWrapper.instance.LogSocial("facebook", "upload photo", string.Empty);
				}
			}, form);
	}

	/// <summary>
	/// Gets user
	/// </summary>
	/// <param name="id">Social id of user</param>
	public void GetUserById(string id, OnUserGetDelegate onUserGet)
	{
		FB.API("/" + id + "?fields=id,name,picture", Facebook.HttpMethod.GET, 
			(FBResult result) =>
			{
				if (result.Error == null)
				{
					var friend = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;

					Debug.Log(string.Format("on user get success ( id = {0} ) {1}", id, result.Text));
					onUserGet(friend);
				}
				else
				{
					Debug.Log(string.Format("on user get error ( id = {0} ) {1}", id, result.Error));
					onUserGet(new Dictionary<string, object> { {"id", id} });
				}
			});
	}

	public void GetUsersById(string[] ids, OnUserGetDelegate onUserGet)
	{
		foreach (var id in ids)
		{
			GetUserById(id, onUserGet);
		}
	}

	/// <summary>
	/// Gets the friends who are not playing this game.
	/// </summary>
	/// <returns>The friends to invite.</returns>
	public void GetFriendsToInvite(OnFriendsProfilesGetDelegate onFriendsProfilesGet)
	{
		string apiPath = "YOUR_FACEBOOK_APP_ID".Equals(FB.AppId) ? 
							"/v2.1/me/invitable_friends?fields=id,name,picture" :
							"/v1.0/me/friends?fields=id,name,picture,installed";
		
		try
		{
			FB.API(apiPath, Facebook.HttpMethod.GET, 
				(FBResult result) =>
				{
					if (result.Error == null)
					{
						var friends = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;
						var data = friends["data"] as List<object>;
	
						var ids = new List<string>();
						var dictionary = new Dictionary<string, object>();
	
						foreach (var fr in data)
						{
							var friend = fr as Dictionary<string, object>;
							
							if (!friend.ContainsKey("installed"))
							{
    							ids.Add(friend["id"].ToString());
    							dictionary.Add(friend["id"].ToString(), fr);
							}
						}

						onFriendsProfilesGet(ids, dictionary);
					}
					else
					{
						_LogCallback(result);
						onFriendsProfilesGet(new List<string>(), new Dictionary<string, object>());
					}
				});
		}
		catch (Exception ex)
		{
			ExternalJS.LogError("FacebookPlatform::GetFriendsToInvite error : " + ex.Message);
		}
	}

	public void InviteFriends(string[] friendsIds, OnFeedDelegate onFeed)
	{
		string userName = _myUserData.ContainsKey("first_name") ? _myUserData["first_name"] as string : string.Empty;
		
		var message = string.Format(Language.Get("invite.request_text", "Social"), userName);
		if (friendsIds == null)
		{
			var filters = new List<object>();
			filters.Add("app_non_users");
			
			FacebookDelegate requestAndAnalyticsDelegate = delegate(FBResult res)
			{
				if(res.Error == null && GoogleAnalyticsWrapper.instance != null)
				{
					GoogleAnalyticsWrapper.instance.LogSocial("facebook", "invite friends", string.Empty);				
				}
			};
			
			FB.AppRequestM(message, null, filters, null, null, string.Empty, string.Empty, requestAndAnalyticsDelegate);
		}
		else
		{
			_AppRequest(friendsIds, 0, message, string.Empty, onFeed);
		}
	}

	public void MakeAppRequest(string[] friendsIds, string message, AppRequestData appReqData, OnFeedDelegate onFeed = null)
	{
		if (string.IsNullOrEmpty(message))
		{
			if ("make_gift".Equals(appReqData.requestType) || "ask_for_gift".Equals(appReqData.requestType))
			{
				CatItem catItem = CatCustomizationKit.Instance.GetItemByNameKey(appReqData.giftKey);
				message = Language.Get("make_gift".Equals(appReqData.requestType) ? "social.make_gift" : "social.ask_for_gift", "Gifts");
				string userName = _myUserData.ContainsKey("first_name") ? _myUserData["first_name"] as string : string.Empty;

				message = string.Format(message, userName, catItem.GetLocalizedName());
			}
			else if ("ask_for_room".Equals(appReqData.requestType))
			{
				message = string.Format(Language.Get("hall.help_me"), appReqData.roomNum);
			}
			else if ("ask_for_bonus_level".Equals(appReqData.requestType))
			{
				message = string.Format(Language.Get("hall.help_me_bonus"), appReqData.roomNum);
			}
		}

		_AppRequest(friendsIds, 0, message, appReqData.ToJSON(), onFeed);
	}

	public void GetAppRequests(OnAppRequestsGetDelegate onAppRequestsGet, Predicate<AppRequest> condition = null)
	{
		FB.API("me/apprequests?fields=id,from,data,message", Facebook.HttpMethod.GET, 
			(FBResult result) =>
			{
				if (result.Error == null)
				{
					var dictionary = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;
					var data = dictionary["data"] as List<object>;

					var appRequests = new List<AppRequest>();
					foreach (var req in data)
					{
						var request = req as Dictionary<string, object>;
						if (request.ContainsKey("data"))
						{
							var appRequest = new AppRequest();

							appRequest.RequestId = request["id"] as string;

							appRequest.FromId = (request["from"] as Dictionary<string, object>)["id"] as string;
							appRequest.Message = request["message"] as string;
							appRequest.Data = AppRequestData.Parse(request["data"].ToString());
						
							if (condition == null || condition(appRequest))
							{
								appRequests.Add(appRequest);
							}
						}
					}

					if (onAppRequestsGet != null)
					{
						onAppRequestsGet(appRequests);
					}
				}
			});
	}

	public void DeleteAppRequest(string requestId, OnFeedDelegate onDelete = null)
	{
		FB.API(requestId, Facebook.HttpMethod.DELETE, 
			(FBResult result) => 
				{
					if (onDelete != null)
					{
						onDelete(result.Error == null);
					}
				});
	}

	public string GetMyName()
	{
		return _myUserData.ContainsKey("name") ? _myUserData["name"] as string : string.Empty;
	}

	public string GetCurrentProvider()
	{
		return "facebook-token";
	}

	public IProfileCreator GetProfileCreator()
	{
		return _fbProfCreator;
	}
	#endregion
	
	/// <summary>
	/// Sends app requests to friends page by page
	/// </summary>
	/// <param name="friendsIds"></param>
	/// <param name="page"></param>
	/// <param name="message"></param>
	/// <param name="data"></param>
	/// <param name="onFeed"></param>
	private void _AppRequest(string[] friendsIds, int page, string message, string data, OnFeedDelegate onFeed)
	{
		var count = (page + 1) * INVITE_FRIENDS_LIMIT <= friendsIds.Length ? INVITE_FRIENDS_LIMIT : friendsIds.Length - page * INVITE_FRIENDS_LIMIT;
		var ids = new string[count];
		Array.Copy(friendsIds, page * INVITE_FRIENDS_LIMIT, ids, 0, count);
		
		var cdata = data;
		FacebookDelegate appReqDelegate = (FBResult x) => 
			{
				bool sent = _IsRequestSent(x);
				if (sent && (page + 1) * INVITE_FRIENDS_LIMIT < friendsIds.Length)
				{
					_AppRequest(friendsIds, page + 1, message, data, onFeed);
				}
				else if (onFeed != null)
				{
					onFeed(sent);
				}
			};
		
		FB.AppRequestM(message, ids, null, null, null, cdata, string.Empty, appReqDelegate);
	}

	private bool _IsRequestSent(FBResult result)
	{
		if (result.Error == null)
		{
			ExternalJS.Log("FacebookPlatform::_IsRequestSent text = " + result.Text);
			GUILog.AddLine("fbapp", "FacebookPlatform::_IsRequestSent text = " + result.Text);
			
			try
			{
				var dict = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;

				return !dict.ContainsKey("cancelled") && !dict.ContainsKey("error_code") && !dict.ContainsKey("error");
			}
			catch (Exception ex)
			{
				Debug.Log("FacebookPlatform::_IsRequestSent message : " + ex.Message);
			}
		}
		else
		{
			ExternalJS.Log("FacebookPlatform::_IsRequestSent error = " + result.Error);
			GUILog.AddLine("fbapp", "FacebookPlatform::_IsRequestSent error = " + result.Error);
		}
		
		return false;
	}

	private void _OnInitFirstComplete()
	{
		_initCompleted = true;

		GUILog.AddLine("fb", "FacebookPaltform::_OnInitFirstComplete loggedIn = " + FB.IsLoggedIn);

		if (FB.IsLoggedIn)
		{
			#if FB_THIRD_PARTY_IOS_SDK
			if(GoogleAnalyticsWrapper.instance != null)
			{
				GoogleAnalyticsWrapper.instance.LogSocial("facebook", "autologin", string.Empty);
			}
			#endif

			ExternalJS.Log("FacebookPaltform::_OnInitFirstComplete arena login");
			
			var arena = ArenaConnect.Instance;
			arena.StartCoroutine(arena.ArenaLogin(FB.AccessToken, 
				() =>
				{
					try
					{
						arena.GetLoginData(new OnLoginDataGetDelegate(_OnSuccessLogin));
					}
					catch(Exception x)
					{
						ExternalJS.LogError("FacebookPlatform::_OnInitFirstComplete error " + x.Message);
					}
				}));
		}
		else
		{
			// game continues unlogined
		}
	}
	
	private void _OnInitComplete()
	{
		_initCompleted = true;

		Debug.Log("on init complete " + FB.IsLoggedIn);
		GUILog.AddLine("fbapp", "FacebookPaltform::_OnInitComplete loggedIn = " + FB.IsLoggedIn);
		FB.Login(string.Join(",", _fbPermissions.ToArray()), _OnLogin);
	}

	private void _GetBaseUrlFromArena()
	{
		ArenaConnect.Instance.GetAdsConfig(
			(string result) => 
			{
				var dict = JSONUtil.Deserialize(result) as Dictionary<string, object>;
				if (dict.ContainsKey("baseUrl"))
				{
					_fanPage = dict["baseUrl"].ToString().Replace(" ", string.Empty);
				}
			});
	}
	private void _OnLogin (FBResult result)
	{
		if (GoogleAnalyticsWrapper.instance != null)
		{
			GoogleAnalyticsWrapper.instance.LogSocial("facebook", 
				result.Error == null ? 
					"login success" : "login fail", string.Empty);
		}

		Debug.Log("on login " + result.Text);
		GUILog.AddLine("fb", "FacebookPaltform::_OnLogin loggedIn = " + FB.IsLoggedIn);

		if (FB.IsLoggedIn)
		{
			var arena = ArenaConnect.Instance;
			arena.StartCoroutine(arena.ArenaLogin(FB.AccessToken, 
				() =>
				{
					arena.GetLoginData(new OnLoginDataGetDelegate(_OnSuccessLogin));
				}));
		}
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			GUILog.AddLine("fb", "onlogin result error = " + result.Error);
		}
	}

	private void _OnSuccessLogin(object loginData)
	{
		GUILog.AddLine("fb", "FacebookPaltform::_OnSuccessLogin !!!");
		ExternalJS.Log("FacebookPlatform::_OnsuccessLogin");

		var responseDict = loginData as Dictionary<string, object>;
		if (responseDict != null && responseDict.ContainsKey("id"))
		{
			_internalId = responseDict["id"].ToString();
			var nickname = responseDict["nickname"].ToString();
			var picture = responseDict["picture"].ToString();

			var arenaId = new UserProfileId(_internalId, UserProfileIdType.Arena);
			var extId = new UserProfileId(FB.UserId, UserProfileIdType.SocialExternal);

			ProgressUtil.Instance.Accounts.AddUserProfile(arenaId, 
				new UserProfile(arenaId, nickname, new UserImageHandle(picture), UserProfile.ProfileGender.Undefined), extId);
			GUILog.AddLine("fb", "add my user profile to accounts");
		}


		ArenaConnect.Instance.OnGetLoginData(loginData, true);
		GUILog.AddLine("fb", "arena process login data is success");

		FB.API("/me?fields=id,name,picture,first_name,locale,gender", Facebook.HttpMethod.GET, 
			(FBResult result) =>
			{
				_OnMyUserGet(result);
				_GetMyFriendsProfiles();
			});
	}
	
	private void _GetMyFriendsProfiles()
	{
		_GetMyFriendsProfiles(
			(List<string> ids, Dictionary<string, object> dictionary) => 
			{
				SocialMain.Instance.OnFriendsGetCallback(ids, dictionary);
			
				ExternalJS.Log("FacebookPlatform::_OnSuccessLogin invoke friends to invite");
				GetFriendsToInvite(
					(List<string> invIds, Dictionary<string, object> invDictionary) => 
					{
						try
						{
							ExternalJS.Log("FacebookPlatform::_OnSuccessLogin iids count = " + invIds.Count);
							
							var profiles = new List<UserProfile>();
							
							foreach(var pair in invDictionary)
							{
								UserProfile invitedFriend;
								var invFriendUserId = _fbProfCreator.Create(pair.Value as Dictionary<string, object>, 
									out invitedFriend, true);
								invitedFriend.AddNewUserId(new UserProfileId(pair.Key, UserProfileIdType.SocialExternal));
								profiles.Add(invitedFriend);
							}

							ProgressUtil.Instance.Accounts.SetInvitableFriends(profiles);

							SocialMain.Instance.OnLogin();
						}
						catch(Exception x)
						{
							ExternalJS.LogError("FacebookPlatform::_OnSuccessLogin error : " + x.Message);
						}
					});
			});
	}

	private void _GetMyFriendsProfiles(OnFriendsProfilesGetDelegate onFriendsProfilesGet)
	{
		Debug.Log("FacebookPlatform::_GetMyFriendsProfiles");
		FB.API("/v2.1/me/friends?fields=id,name,picture,installed,gender",
		       Facebook.HttpMethod.GET, 
			   (FBResult x) =>
			   {
				   List<string> ids = new List<string>();
				   Dictionary<string, object> dictionary = new Dictionary<string, object>();

					_LogCallback(x);
					if (x.Error == null)
					{
						var apiFriends = JSONUtil.Deserialize(x.Text) as Dictionary<string, object>;
						var dataFriends = apiFriends["data"] as List<object>;
					
						Debug.Log("FacebookPlatform::_GetMyFriendsProfiles count = " + dataFriends.Count);
						
						foreach (var obj in dataFriends)
						{
							var profile = obj as Dictionary<string, object>;
							if (profile.ContainsKey("installed"))
							{
								ids.Add(profile["id"].ToString());
								dictionary.Add(profile["id"].ToString(), obj);
							}
						}
					}
				   
				   	if (onFriendsProfilesGet != null)
				   	{
					   	onFriendsProfilesGet(ids, dictionary);
				   	}
			   });
	}

	private void _OnMyUserGet(FBResult result)
	{
		if (result.Error == null)
		{
			Debug.Log("access token received");
			
			GUILog.AddLine("fb", "on user get success " + result.Text);
			var dictionary = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;
			_myUserData = dictionary;
			
			var arenaId = new UserProfileId(_internalId, UserProfileIdType.Arena);
			
			ProgressUtil.Instance.Accounts.AddUserProfile(_myUserData, _fbProfCreator, arenaId);
		}
		else
		{
			GUILog.AddLine("fb", "on user get error " + result.Error);
		}
	}
	
	private void _OnFriendsListGet(FBResult result) 
	{
		if (result.Error == null)
		{
			Debug.Log(result.Text);
			
			var deserialised = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;
			var data = deserialised["data"] as List<object>;

			var friend = data[0] as Dictionary<string, object>;
			
			long id = long.Parse(friend["id"] as string);
            string name = friend["name"] as string;
			string avaPicUrl = ((friend["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>)["url"] as string;
			Debug.Log("on friends get success " + result.Text);
		}
		else
		{
			Debug.Log("on friends get error " + result.Error);
		}
	}

	private void _OnFeed(FBResult result)
	{
		_LogCallback(result);
		
		// if error is empty then request is succeeded
		if(string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Feed Success");
		}
		else
		{
			Debug.Log("Feed error: " + result.Error.ToString());
		}
	}

	private bool _CheckForPermissions(FBResult result)
	{
		if (result.Error == null)
		{
			var deserialized = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;
			var data = deserialized["data"] as List<object>;

			List<string> currentPermissions = new List<string>();
			foreach (var per in data)
			{
				var permission = per as Dictionary<string, object>;
				
				if ("granted".Equals(permission["status"]))
				{
					currentPermissions.Add(permission["permission"] as string);
				}
			}

			return _fbPermissions.TrueForAll(x => currentPermissions.Contains(x));
		}
		
		return false;
	}
	
	private void _LogCallbackTest(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Text))
		{
			GUILog.AddLine("og", "result text = " + result.Text);
		}
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			GUILog.AddLine("og", "result error = " + result.Error);
		}	
	}
	
	private void _LogCallback(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Text))
		{
			ExternalJS.Log("result text = " + result.Text);
		}
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			ExternalJS.LogError("result error = " + result.Error);
		}				
	}
}
