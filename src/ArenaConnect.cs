/*
 * Gives the game a single persistent client for a remote web service reached with Unity's WWW
 * under BaseURL, with most paths carrying the game key. It logs in with a Facebook access token or
 * a Steam session ticket and keeps the session cookie. It moves per-player game data between
 * locally stored data objects and server keys, and it also reads and writes leaderboards,
 * inventory, gifts, account profiles and app-wide settings. Most public methods build a relative
 * URL and an optional JSON body and hand them to an _AsyncRequest overload. That overload starts
 * _AsyncRequestCoroutine, which sends the request with headers from _headersCache, logs the reply,
 * starts a relogin on a 403 error and then calls the callback with the response text and error.
 * _cookies, _providerName and _friendsAccountIdsJoined are shared state written by login, LogOut
 * and MapFriendsInternalIds, so reach Instance first, log in before cookie-header calls, and map
 * friends before friend-scoped calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;


/// <summary>
/// Implements IProfileCreator through Create, which _GetAccounts also uses to turn each account
/// record from the server into a UserProfile.
/// </summary>
public class ArenaConnect : MBSimpleEventGenerator, IProfileCreator
{
    public delegate void ArenaConnectEventHandler(string _event, string[] _args);

    public event ArenaConnectEventHandler ConnectAction;

    /// <summary>
    /// Raised by OnGetLoginData with the raw login data, after the internal id and provider name
    /// are stored and before any game data sync starts.
    /// </summary>
    public event OnLoginDataGetDelegate GetLoginDataAction;

    /// <summary>
    /// Key of the external id in each entry of the map response read by _GetInternalIdsByExternal.
    /// </summary>
    private const string FIELD_EXTERNAL_ID = "external_id";
    /// <summary>
    /// Holds the same string as the public FIELD_ACCOUNT_ID; this one reads the internal id from
    /// map entries, while the public one reads leaderboard rows.
    /// </summary>
    private const string FIELD_INTERNAL_ID = "account_id";
    public const string FIELD_ACCOUNT_ID = "account_id";
    /// <summary>
    /// Leaderboard rows carry score and position; both are read through ToString and int.Parse, so
    /// they may arrive as JSON numbers or numeric strings.
    /// </summary>
    public const string FIELD_SCORE = "score";
    public const string FIELD_POSITION = "position";
    /// <summary>
    /// "id" is read as the account id in login data and in Create, and as the numeric item id in
    /// inventory item responses.
    /// </summary>
    public const string FIELD_ARENA_ID = "id";
    public const string FIELD_ARENA_NICKNAME = "nickname";
    public const string FIELD_ARENA_PICTURE = "picture";

    public static string MORE_GAMES_URL = "https://moregames.example/";

    /// <summary>
    /// Backing field for the lazily created singleton; only the Instance getter assigns it.
    /// </summary>
    private static ArenaConnect _instance;
    /// <summary>
    /// Read once in _Init; most request paths end with or contain it, and the header cache receives
    /// it with every cookie change.
    /// </summary>
    private string _gameKey;
    /// <summary>
    /// Holds only the first segment of the SET-COOKIE header, such as "sid=abc"; an empty string
    /// means no session, and LogOut and a 403 reply reset it to empty.
    /// </summary>
    private string _cookies = string.Empty;
    /// <summary>
    /// This class only ever assigns false to this flag, in LogOut, so IsLoggedIn in practice
    /// depends on whether _cookies is empty.
    /// </summary>
    private bool _cookiesExists;

    /// <summary>
    /// Built in _Init and refreshed on every cookie change, so requests pick up the current cookie
    /// without rebuilding headers per call.
    /// </summary>
    private ArenaHeaders _headersCache;

    /// <summary>
    /// Comma-joined internal account ids of friends, such as "12,34". Null or empty turns off
    /// friend leaderboards and every friend game data fetch. MapFriendsInternalIds sets it and
    /// LogOut clears it.
    /// </summary>
    private string _friendsAccountIdsJoined;
    /// <summary>
    /// Set from the login data's social.provider or to "steam-token" on Steam login. It chooses the
    /// external-id mapping URL, and while it is empty MapFriendsInternalIds takes the given ids as
    /// internal ids.
    /// </summary>
    private string _providerName;

    /// <summary>
    /// The first access creates a GameObject kept across scene loads, adds this component and runs
    /// _Init before returning. The == null test uses Unity's overloaded equality, so a destroyed
    /// component also counts as null and a fresh object is built.
    /// </summary>
    public static ArenaConnect Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("Arena RT9kh4hjadFF348j34h3sadta6st823U");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<ArenaConnect>();
                _instance._Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Lets callers test for the singleton without the side effect of creating it through Instance.
    /// </summary>
    public static bool InstanceIsNull()
    {
        return _instance == null;
    }

    /// <summary>
    /// The game key and base URL must be set before the headers are built, since UpdateHeaders
    /// takes the key; the cookie is still empty at this point.
    /// </summary>
    private void _Init()
    {
        _gameKey = ApplicationUtil.Instance.PlatformSettings.GetArenaGameKey();
        BaseURL = ApplicationUtil.Instance.PlatformSettings.GetDefaultArenaBaseURL();
        _headersCache = new ArenaHeaders();
        _headersCache.UpdateHeaders(_gameKey, _cookies);
    }

    /// <summary>
    /// True once a login reply has stored a cookie; LogOut or a 403 reply makes it false again.
    /// </summary>
    public bool IsLoggedIn
    {
        get
        {
            return _cookiesExists || !string.IsNullOrEmpty(_cookies);
        }
    }

    /// <summary>
    /// A null cookie is stored as an empty string so IsLoggedIn and header building see a string.
    /// The header cache is rebuilt on every call, including when the cookie is cleared.
    /// </summary>
    private void _SetCookiesString(string pCookies)
    {
        _cookies = pCookies ?? string.Empty;
        _headersCache.UpdateHeaders(_gameKey, _cookies);
    }

    /// <summary>
    /// Account data is held by ProgressUtil; this property only forwards to it, so profiles added
    /// here are visible through ProgressUtil as well.
    /// </summary>
    public BaseAccounts AccountsAPI
    {
        get
        {
            return ProgressUtil.Instance.Accounts;
        }
    }

    public string BaseURL { get; set; }

    /// <summary>
    /// POSTs {"accessToken": ...} to auth/facebook-token/&lt;gameKey&gt; with only a Content-Type
    /// header, since no cookie exists yet. Callers must run it with StartCoroutine themselves,
    /// unlike ArenaLoginSteam, which wraps its own coroutine.
    /// </summary>
    public IEnumerator ArenaLogin(string accessToken, Action onSuccess = null)
    {
        var headers = new Dictionary<string, string>
            {
                {"Content-Type", "application/json"}
            };
        ExternalJS.Log("ArenaConnect::ArenaLogin");
        string jsonString = "{ \"accessToken\" : \"" + accessToken + "\"}";
        var body = Encoding.UTF8.GetBytes(jsonString);
        string url = "auth/facebook-token/" + _gameKey;
        ExternalJS.Log("ArenaConnect::_CreateWWW url = " + BaseURL + url);
        var www = _CreateWWW(BaseURL + url, body, headers);
        // Yielding the WWW suspends the coroutine until the request finishes, so every line below
        // sees a completed response.
        yield return www;


        _LogWWWResponse(www);
        // Passing false writes the full response text to the GUI log too, not just errors.
        _LogGUIWWWResponse(www, false);
        // The exception is reported only when the analytics wrapper object exists; the test uses
        // Unity's implicit bool on the instance.
        if (www.error != null && GoogleAnalyticsWrapper.instance)
        {
            GoogleAnalyticsWrapper.instance.LogException("arena connection error", www.error, 0, false);
        }
        Debug.Log("response headers = " + string.Join(", ", www.responseHeaders.Keys.ToArray()));
        Debug.Log("response headers = SET-COOKIE " + (www.responseHeaders.ContainsKey("SET-COOKIE") ? "present" : "missing"));
        if (www.responseHeaders.ContainsKey("SET-COOKIE"))
        {
            _SetCookiesString(www.responseHeaders["SET-COOKIE"].Split(new char[] { ';' })[0]);
        }
        // onSuccess runs only when the error is null or empty; failures are logged and reported
        // but not signalled to the caller.
        if (String.IsNullOrEmpty(www.error) && onSuccess != null)
        {
            onSuccess();
        }
    }

    /// <summary>
    /// Public entry for fetching the current account; the result goes to onSuccess and is meant to
    /// be passed on to OnGetLoginData.
    /// </summary>
    public void GetLoginData(OnLoginDataGetDelegate onSuccess)
    {
        _GetLoginData(onSuccess);
    }

    /// <summary>
    /// Acts only when loginData is a dictionary with an "id" key; any other shape is ignored
    /// without a callback. It stores the internal id and provider, raises GetLoginDataAction, and
    /// then, when asked, rekeys the local player and syncs.
    /// </summary>
    public void OnGetLoginData(object loginData, bool syncGameData)
    {
        var loginDict = loginData as Dictionary<string, object>;
        if (loginDict != null && loginDict.ContainsKey(FIELD_ARENA_ID))
        {
            AccountsAPI.MyInternalId = loginDict[FIELD_ARENA_ID].ToString();
            // The provider comes from the nested "social" object's "provider"; without "social" it
            // becomes empty, which makes MapFriendsInternalIds treat ids as internal.
            _providerName = loginDict.ContainsKey("social") ? (loginDict["social"] as Dictionary<string, object>)["provider"].ToString() : string.Empty;
            if (GetLoginDataAction != null)
            {
                GetLoginDataAction(loginData);
            }
            // The local user id becomes "a" plus the account id, e.g. id 123 gives "a123". Scores
            // sync first, stars are uploaded only if their total changed, and the full data sync
            // passes false so it goes through the last-connect check.
            if (syncGameData)
            {
                GUILog.AddLine("fb", "change user id");
                ProgressUtil.Instance.CurrentPlayer.ChangeUserId("a" + loginDict[FIELD_ARENA_ID]);
                ProgressUtil.Instance.SyncAllScores();
                if (ProgressUtil.Instance.IsTotalStarsCountChanged())
                {
                    SaveStarsCollected();
                }
                ProgressUtil.Instance.SyncAllGameData(false);
            }
        }
    }

    /// <summary>
    /// Starts the Steam login coroutine on this component, so callers need not own a MonoBehaviour.
    /// </summary>
    public void ArenaLoginSteam(string steamSessionTicket, Action onSuccess = null)
    {
        StartCoroutine(_ArenaLoginSteam(steamSessionTicket, onSuccess));
    }

    /// <summary>
    /// Clearing the cookie through _SetCookiesString also refreshes the header cache, and clearing
    /// the friend list stops friend-scoped requests until friends are mapped again.
    /// </summary>
    public void LogOut()
    {
        _cookiesExists = false;
        _SetCookiesString(string.Empty);
        _friendsAccountIdsJoined = null;
    }

    /// <summary>
    /// Sends a bodiless GET with Full headers to finalize the given order; onSuccess receives true
    /// when the reply carries no error text, and it is called on both outcomes.
    /// </summary>
    public void SendSteamMicroTxnRequest(ulong orderId, bool auth, Action<bool> onSuccess)
    {
        string url = "v1/my/steam/finalize_transactions/" + orderId;
        _AsyncRequest(url, HeadersType.Full, (text, error) =>
                                                 {
                                                     onSuccess(string.IsNullOrEmpty(error));
                                                 });
    }

    /// <summary>
    /// Sends the ticket in the query string with a null body, so WWW issues a GET. The provider
    /// name is set to "steam-token" whatever the reply, before the cookie is read.
    /// </summary>
    private IEnumerator _ArenaLoginSteam(string steamSessionTicket, Action onSuccess = null)
    {
        var headers = new Dictionary<string, string>
            {
                {"Content-Type", "application/json"}
            };
        // Example: key K and ticket T give "auth/steam-token/K?token=T" appended to BaseURL.
        string url = "auth/steam-token/" + _gameKey + "?token=" + steamSessionTicket;
        var www = _CreateWWW(BaseURL + url, null, headers);
        yield return www;

        _LogWWWResponse(www);
        _LogGUIWWWResponse(www);
        _providerName = "steam-token";
        if (www.responseHeaders.ContainsKey("SET-COOKIE"))
        {
            _SetCookiesString(www.responseHeaders["SET-COOKIE"].Split(new char[] { ';' })[0]);
        }
        if (www.error != null && GoogleAnalyticsWrapper.instance)
        {
            GoogleAnalyticsWrapper.instance.LogException("arena connection error", www.error, 0, false);
        }
        if (String.IsNullOrEmpty(www.error) && onSuccess != null)
        {
            onSuccess();
        }
    }

    /// <summary>
    /// GETs "me" with cookie headers and passes the deserialized JSON on as a plain object; on an
    /// error nothing is called, so callers get no failure signal.
    /// </summary>
    private void _GetLoginData(OnLoginDataGetDelegate onSuccess)
    {
        var url = "me";
        ExternalJS.Log("ArenaConnect::GetLoginData - " + BaseURL + url);
        _AsyncRequest(url, HeadersType.Cookies, (text, error) =>
                                                    {
                                                        if (String.IsNullOrEmpty(error))
                                                        {
                                                            ExternalJS.Log("ArenaConnect::GetLoginData No error");
                                                            var loginData = JSONUtil.Deserialize(text);
                                                            if (onSuccess != null)
                                                            {
                                                                onSuccess(loginData);
                                                            }
                                                        }
                                                    });
    }

    #region game data synchro

    /// <summary>
    /// With rewriteAll the last-connect check is skipped and local data is pushed at once;
    /// otherwise _CheckLastConnect compares markers first. The callback given to it is skipped on
    /// conflict, because the dialog path runs its own full sync.
    /// </summary>
    public void SyncAllGameData(bool rewriteAll = false)
    {
        ExternalJS.Log("ArenaConnect::SyncAllGameData");
        if (rewriteAll)
        {
            _SyncAllGameData(true);
        }
        else
        {
            _CheckLastConnect(() => _SyncAllGameData(true));
        }
    }

    /// <summary>
    /// Uploads three keys straight from local prefs without reading the server copy first, so the
    /// server values for them are overwritten.
    /// </summary>
    public void SaveMainGameData()
    {
        ExternalJS.Log("ArenaConnct::SaveMainGameData = ");
        this.SaveArenaData<RoomsData>("rooms");
        this.SaveArenaData<CommonGameData>("commonData");
        this.SaveArenaData<CustomizationData>("customizationData");
    }

    /// <summary>
    /// Syncs a single key, but only after the last-connect check; on conflict the dialog's full
    /// sync replaces it.
    /// </summary>
    public void SyncArenaData<T>(string key) where T : BaseGameData
    {
        _CheckLastConnect(() => _SyncArenaData<T>(key, true));
    }

    /// <summary>
    /// T must have a public constructor taking one object; null here means no server data, and
    /// SynchroWithPrefs(true) is the same mode the sync methods use when copyFromPrefs is set,
    /// before the result is uploaded under key.
    /// </summary>
    public void SaveArenaData<T>(string key) where T : BaseGameData
    {
        var data = Activator.CreateInstance(typeof(T), new object[] { null }) as T;
        data.SynchroWithPrefs(true);
        _SaveGameData(key, data.ObjectToSerialize());
    }


    /// <summary>
    /// Passes false for ignoreCallbackIfSyncAll, so on a conflict where the player answers no, the
    /// rooms sync with the callback runs before the full sync; answering yes runs only the full
    /// sync.
    /// </summary>
    public void SyncRoomData(Action<RoomsData> roomDataAction = null)
    {
        _CheckLastConnect(() => _SyncRoomData(true, roomDataAction), false);
    }

    /// <summary>
    /// Level 0 stands for the total score. A new score is uploaded only when the server score is 0
    /// or lower than it; for example server 500 and new 400 skip the upload, while server 0 uploads
    /// even a new score of 0.
    /// </summary>
    public void SaveTotalScore(int score, Action<bool> onSuccess)
    {
        GetMyScore(0, curScore =>
                          {
                              ExternalJS.Log("ArenaConnect::SaveTotalScore curScore = " + curScore + " ; totalPoints = " +
                                             score);
                              if (curScore > 0 && curScore >= score)
                              {
                              }
                              else
                              {
                                  _SaveScore(0, score, () =>
                                                           {
                                                               if (onSuccess != null)
                                                               {
                                                                   onSuccess(true);
                                                               }
                                                           });
                              }
                          });
    }

    /// <summary>
    /// Uses the level's global number as the leaderboard level. If the server score is at least the
    /// new one, e.g. 300 against 300, the server value goes to syncAction and onSuccess gets false;
    /// otherwise the new score is saved and onSuccess gets true.
    /// </summary>
    public void SaveLevelScore(Level lvl, int score, Action<bool> onSuccess = null, Action<int> syncAction = null)
    {
        int levelGlobalId = lvl.GetGlobalNum();
        GetMyScore(levelGlobalId, curScore =>
                                      {
                                          if (curScore >= score)
                                          {
                                              if (syncAction != null)
                                              {
                                                  syncAction(curScore);
                                              }
                                              if (onSuccess != null)
                                              {
                                                  onSuccess(false);
                                              }
                                          }
                                          else
                                          {
                                              _SaveScore(lvl.GetGlobalNum(), score, () =>
                                                                                        {
                                                                                            if (onSuccess != null)
                                                                                            {
                                                                                                onSuccess(true);
                                                                                            }
                                                                                        });
                                          }
                                      });
    }

    /// <summary>
    /// The changed-stars flag is cleared only after a successful save, so a failed upload leaves it
    /// set and a later login sync sends the stars again.
    /// </summary>
    public void SaveStarsCollected()
    {
        string key = "starsCollected";
        var starsCollected = new Dictionary<string, object>
                                 {
                                     {"starsCollected", ProgressUtil.Instance.GetTotalStars()},
                                 };
        _SaveGameData(key, starsCollected, () => ProgressUtil.Instance.SetTotalStarsCountChanged(false));
    }

    /// <summary>
    /// Keeps a record per sender under "accReqsToUser" plus the sender's internal id. The current
    /// record is read, the room is added, and the record is written back. A non-numeric roomNum or
    /// an unknown request type changes nothing.
    /// </summary>
    public void SaveAcceptedRequest(AppRequest appRequest, Action onSuccess = null)
    {
        GetMyData("accReqsToUser" + appRequest.Data.fromInternalId, result =>
                                                                        {
                                                                            var accReqsToUser = new AcceptedAppRequestsData(result);
                                                                            var roomNum = 0;
                                                                            if (!int.TryParse(appRequest.Data.roomNum, out roomNum))
                                                                            {
                                                                                return;
                                                                            }
                                                                            if (appRequest.Data.requestType == "ask_for_room")
                                                                            {
                                                                                // When the add method returns false nothing is saved
                                                                                // and the app request is kept; otherwise the request
                                                                                // is deleted only after the server confirms the
                                                                                // save.
                                                                                if (accReqsToUser.AddAcceptedRequestForUnlockRoom(roomNum))
                                                                                {
                                                                                    _SaveGameData("accReqsToUser" + appRequest.Data.fromInternalId, accReqsToUser.ObjectToSerialize(), () =>
                                                                                                                                                                                           {
                                                                                                                                                                                               Debug.Log("SaveAcceptedRequest::data saved");
                                                                                                                                                                                               if (onSuccess != null)
                                                                                                                                                                                               {
                                                                                                                                                                                                   onSuccess();
                                                                                                                                                                                               }
                                                                                                                                                                                               ProgressUtil.Instance.AppRequests.DeleteRequest(appRequest.RequestId);
                                                                                                                                                                                           });
                                                                                }
                                                                            }
                                                                            else if (appRequest.Data.requestType == "ask_for_bonus_level")
                                                                            {
                                                                                if (accReqsToUser.AddAcceptedRequestForUnlockBonusLevel(roomNum))
                                                                                {
                                                                                    _SaveGameData("accReqsToUser" + appRequest.Data.fromInternalId, accReqsToUser.ObjectToSerialize(), () =>
                                                                                                                                                                                           {
                                                                                                                                                                                               Debug.Log("SaveAcceptedRequest::data saved bonus level !");
                                                                                                                                                                                               if (onSuccess != null)
                                                                                                                                                                                               {
                                                                                                                                                                                                   onSuccess();
                                                                                                                                                                                               }
                                                                                                                                                                                               ProgressUtil.Instance.AppRequests.DeleteRequest(appRequest.RequestId);
                                                                                                                                                                                           });
                                                                                }
                                                                            }
                                                                        });
    }

    /// <summary>
    /// Does nothing without a mapped friend list. It reads every friend's record keyed by my Arena
    /// id and adds each friend as a helper for each bonus-level id found.
    /// </summary>
    public void UpdateAcceptedRequests(Action<RoomsData> onUpdate)
    {
        if (!String.IsNullOrEmpty(_friendsAccountIdsJoined))
        {
            var data = new RoomsData(null);
            data.SynchroWithPrefs();
            // The key names my own Arena id, so each friend's copy of this key holds the requests
            // that friend accepted from me; the result dictionary is keyed by friend account id.
            GetArenaDataForFriends<AcceptedAppRequestsData>("accReqsToUser" + AccountsAPI.MyProfile.GetIdByType(UserProfileIdType.Arena).value, x =>
                                                                                                                                                {
                                                                                                                                                    foreach (var pair in x)
                                                                                                                                                    {
                                                                                                                                                        var fromUser = pair.Key;
                                                                                                                                                        var accReqsToUser = pair.Value;
                                                                                                                                                        var unlockedRoomsIds = accReqsToUser.GetAccepterRequestsForUnlockBonusLevel();
                                                                                                                                                        foreach (var id in unlockedRoomsIds)
                                                                                                                                                        {
                                                                                                                                                            ExternalJS.Log("ArenaConnect::SyncRoomData add helper - " + id + " " + fromUser);
                                                                                                                                                            data.AddHelper(id, fromUser);
                                                                                                                                                        }
                                                                                                                                                    }
                                                                                                                                                    // Writes the merged helpers back to local prefs
                                                                                                                                                    // before handing the rooms data to onUpdate.
                                                                                                                                                    data.SynchroWithPrefs(false);
                                                                                                                                                    if (onUpdate != null)
                                                                                                                                                    {
                                                                                                                                                        onUpdate(data);
                                                                                                                                                    }
                                                                                                                                                });
        }
    }

    /// <summary>
    /// Starts five independent requests, one per key, so they run concurrently and their completion
    /// order is not fixed. copyFromPrefs is forwarded unchanged to each key.
    /// </summary>
    private void _SyncAllGameData(bool copyFromPrefs)
    {
        ExternalJS.Log("ArenaConnct::SyncWithArena copyFromPrefs = " + copyFromPrefs);
        GUILog.AddLine("app2", "ArenaConnct::SyncWithArena copyFromPrefs = " + copyFromPrefs);
        _SyncRoomData(copyFromPrefs);
        // The hook runs GenerateLastConnectValue on commonData before it is uploaded, which is how
        // the server gets the marker that _CheckLastConnect later compares.
        _SyncArenaData<CommonGameData>("commonData", copyFromPrefs, x => x.GenerateLastConnectValue());
        _SyncArenaData<AchievingData>("achievingData", copyFromPrefs);
        _SyncArenaData<CustomizationData>("customizationData", copyFromPrefs);
        _SyncArenaData<LevelGameDataNew>("levels", copyFromPrefs);
    }

    /// <summary>
    /// Reads "rooms", merges it with local prefs in the chosen direction, optionally adds friend
    /// helpers, calls roomDataAction, uploads the result and raises the "rooms" event.
    /// </summary>
    private void _SyncRoomData(bool copyFromPrefs, Action<RoomsData> roomDataAction = null)
    {
        GetMyData("rooms", result =>
                               {
                                   var roomsData = new RoomsData(result);
                                   roomsData.SynchroWithPrefs(copyFromPrefs);
                                   // Both branches hand over, upload and raise the event; the
                                   // friend branch also requests friends' accepted-request records
                                   // and adds their helpers to the same roomsData object when that
                                   // reply arrives.
                                   if (!String.IsNullOrEmpty(_friendsAccountIdsJoined))
                                   {
                                       GetArenaDataForFriends<AcceptedAppRequestsData>("accReqsToUser" + AccountsAPI.MyProfile.GetIdByType(UserProfileIdType.Arena).value, x =>
                                                                                                                                                                           {
                                                                                                                                                                               foreach (var pair in x)
                                                                                                                                                                               {
                                                                                                                                                                                   var fromUser = pair.Key;
                                                                                                                                                                                   var accReqsToUser = pair.Value;
                                                                                                                                                                                   var unlockedRoomsIds = accReqsToUser.GetAccepterRequestsForUnlockBonusLevel();
                                                                                                                                                                                   foreach (var id in unlockedRoomsIds)
                                                                                                                                                                                   {
                                                                                                                                                                                       ExternalJS.Log("ArenaConnect::SyncRoomData add helper - " + id + " " + fromUser);
                                                                                                                                                                                       roomsData.AddHelper(id, fromUser);
                                                                                                                                                                                   }
                                                                                                                                                                               }
                                                                                                                                                                           });
                                       if (roomDataAction != null)
                                       {
                                           roomDataAction(roomsData);
                                       }
                                       _SaveGameData("rooms", roomsData.ObjectToSerialize());
                                       _InvokeAction("rooms");
                                   }
                                   else
                                   {
                                       if (roomDataAction != null)
                                       {
                                           roomDataAction(roomsData);
                                       }
                                       _SaveGameData("rooms", roomsData.ObjectToSerialize());
                                       _InvokeAction("rooms");
                                   }
                               });
    }

    /// <summary>
    /// Read, merge with prefs, optional hook, write back, then raise an event named by the key, all
    /// inside one response callback. For example "levels" is fetched, synced, re-uploaded under
    /// "levels", and "levels" is invoked.
    /// </summary>
    private void _SyncArenaData<T>(string key, bool copyFromPrefs, Action<T> arenaDataAction = null) where T : BaseGameData
    {
        _GetMyArenaData<T>(key, arenaData =>
                                    {
                                        arenaData.SynchroWithPrefs(copyFromPrefs);
                                        if (arenaDataAction != null)
                                        {
                                            arenaDataAction(arenaData);
                                        }
                                        _SaveGameData(key, arenaData.ObjectToSerialize());
                                        _InvokeAction(key);
                                    });
    }

    /// <summary>
    /// The unwrapped "data" value, or null when the server has none, is passed to T's one-argument
    /// constructor, so every T used here needs that constructor.
    /// </summary>
    private void _GetMyArenaData<T>(string key, Action<T> arenaDataAction) where T : BaseGameData
    {
        GetMyData(key, result =>
                           {
                               var parsedData = Activator.CreateInstance(typeof(T), new object[] { result }) as T;
                               arenaDataAction(parsedData);
                           });
    }

    /// <summary>
    /// Reads the server's commonData and runs cb when it has no LastConnect or the marker equals
    /// the local one. On a mismatch a dialog shows the server's level and star counts; the chosen
    /// button decides the direction of a full sync.
    /// </summary>
    private void _CheckLastConnect(Action cb, bool ignoreCallbackIfSyncAll = true)
    {
        _GetMyArenaData<CommonGameData>("commonData", x =>
                                                          {
                                                              if (x.LastConnect == null || x.LastConnect.Equals(ProgressUtil.Instance.GetLastConnect()))
                                                              {
                                                                  if (cb != null)
                                                                  {
                                                                      cb();
                                                                  }
                                                              }
                                                              else
                                                              {
                                                                  var title = Language.Get("progress.title");
                                                                  var message = string.Format(Language.Get("progress.msg.2"),
                                                                      x.LevelsCompleted, x.StarsBalance);
                                                                  var yes = Language.Get("progress.yes");
                                                                  var no = Language.Get("progress.no");
                                                                  // The dialog's boolean decides the sync direction:
                                                                  // true syncs with copyFromPrefs false, false syncs
                                                                  // with copyFromPrefs true and may run cb first when
                                                                  // ignoreCallbackIfSyncAll is false.
                                                                  UniversalDialog.instance.ShowNativeDialog(title, message, yes, no, useLocalizer =>
                                                                                                      {
                                                                                                          if (!useLocalizer && !ignoreCallbackIfSyncAll && cb != null)
                                                                                                          {
                                                                                                              cb();
                                                                                                          }
                                                                                                          _SyncAllGameData(!useLocalizer);
                                                                                                      }, UniversalDialogPriority.High);
                                                              }
                                                          });
    }

    /// <summary>
    /// Wraps the serialized value as {"dataKey": "&lt;key&gt;", "data": &lt;json&gt;}; for example
    /// key "rooms" with data {"a":1} gives { "dataKey" : "rooms", "data" : {"a":1}}. It POSTs to
    /// my/gamedata/&lt;gameKey&gt; with cookie headers.
    /// </summary>
    private void _SaveGameData(string dataKey, object data, Action onSuccess = null, bool validation = false)
    {
        var dataJSON = JSONUtil.Serialize(data);
        var sb = new System.Text.StringBuilder(64);
        sb.Append("{ \"dataKey\" : \"");
        sb.Append(dataKey);
        sb.Append("\", \"data\" : ");
        sb.Append(dataJSON);

        sb.Append("}");
        var postData = sb.ToString();
        string url = "my/gamedata/" + _gameKey;
        // onSuccess fires only on a reply without error; failed saves are only logged by the
        // request coroutine.
        _AsyncRequest(url, sb.ToString(), HeadersType.Cookies, (text, error) =>
                                                                   {
                                                                       if ((string.IsNullOrEmpty(error)) && onSuccess != null)
                                                                       {
                                                                           onSuccess();
                                                                       }
                                                                   });
    }

    /// <summary>
    /// Example: level 5 and score 1200 post { "score" : 1200, "level" : 5} to
    /// my/leaderboard/&lt;gameKey&gt; with cookie headers.
    /// </summary>
    private void _SaveScore(int level, int score, Action onSuccess = null)
    {
        string jsonString = "{ \"score\" : " + score + ", \"level\" : " + level + "}";
        string url = "my/leaderboard/" + _gameKey;
        _AsyncRequest(url, jsonString, HeadersType.Cookies, (text, error) =>
                                                                {
                                                                    ExternalJS.Log("ArenaConnect::_SaveScore url = " + (BaseURL + url) + " json = " + jsonString + " response = " + text);
                                                                    if ((string.IsNullOrEmpty(error)) && onSuccess != null)
                                                                    {
                                                                        onSuccess();
                                                                    }
                                                                });
    }

    /// <summary>
    /// The bracketed id list is the friend ids when friends is true and a list exists, else my own
    /// Arena id. Example: friends "12,34", level 3, range 5 gives
    /// "my/leaderboard/[12,34]/&lt;key&gt;?level=3&amp;range=5"; range or bestOf of 0 or below is
    /// left out.
    /// </summary>
    private void _GetMyLeaderboard(int level, int range, int bestOf, OnLeaderboardGetDelegate onSuccess, bool friends = false)
    {
        var myId = AccountsAPI.MyProfile.GetIdByType(UserProfileIdType.Arena).value;
        string url = "my/leaderboard/[" + (friends && !string.IsNullOrEmpty(_friendsAccountIdsJoined) ? _friendsAccountIdsJoined : myId) + "]/" + _gameKey + "?level=" + level;
        if (range > 0)
        {
            url += "&range=" + range;
        }
        if (bestOf > 0)
        {
            url += "&bestof=" + bestOf;
        }
        ExternalJS.Log("ArenaConnect::_GetMyLeaderboard url = " + url);
        _AsyncRequest(url, HeadersType.Cookies, (text, error) =>
                                                    {
                                                        if (string.IsNullOrEmpty(error) && onSuccess != null)
                                                        {
                                                            onSuccess(text);
                                                        }
                                                    });
    }

    /// <summary>
    /// Example: level 2 and limit 50 give "leaderboard/&lt;key&gt;/all/game?level=2&amp;limit=50";
    /// the reply text goes to onSuccess unparsed, and nothing is called on error.
    /// </summary>
    private void _GetAllLeaderboard(int level, int limit, OnLeaderboardGetDelegate onSuccess)
    {
        string url = "leaderboard/" + _gameKey + "/all/game";
        url += "?level=" + level + "&limit=" + limit;
        _AsyncRequest(url, HeadersType.Cookies, (text, error) =>
                                                    {
                                                        if (string.IsNullOrEmpty(error) && onSuccess != null)
                                                        {
                                                            onSuccess(text);
                                                        }
                                                    });
    }

    /// <summary>
    /// Turns a JSON array of rows into LeaderboardItems. A row missing a field or holding a
    /// non-numeric score or position is logged and skipped while the rest are kept. For example
    /// {"score":"150","position":2,"account_id":"77"} becomes item (2, 150, "77", 0).
    /// </summary>
    private LeaderboardResult _GetLeaderboardResult(string value)
    {
        var list = JSONUtil.Deserialize(value) as List<object>;
        var items = new List<LeaderboardItem>();
        foreach (var item in list)
        {
            try
            {
                var dict = item as Dictionary<string, object>;
                int score = int.Parse(dict[FIELD_SCORE].ToString());
                int position = int.Parse(dict[FIELD_POSITION].ToString());
                string accountId = dict[FIELD_ACCOUNT_ID].ToString();
                items.Add(new LeaderboardItem(position, score, accountId, 0));
            }
            catch (Exception e)
            {
                ExternalJS.LogError("ArenaConnect::_GetLeaderboardResult error = " + e.Message);
            }
        }
        return new LeaderboardResult(items.ToArray());
    }

    /// <summary>
    /// An empty or null key leaves the path at my/gamedata/&lt;gameKey&gt;; otherwise the key is
    /// appended as one more segment. Only successful replies reach onSuccess.
    /// </summary>
    private void _GetMyDataXXX(string dataKey, Action<string> onSuccess)
    {
        string url = "my/gamedata/" + _gameKey;
        if (!string.IsNullOrEmpty(dataKey))
        {
            url += "/" + dataKey;
        }
        _AsyncRequest(url, HeadersType.Cookies, (text, error) =>
                                                    {
                                                        if (string.IsNullOrEmpty(error) && onSuccess != null)
                                                        {
                                                            onSuccess(text);
                                                        }
                                                    });
    }

    #endregion game data synchro

    /// <summary>
    /// Parses the all-players board for a level into a LeaderboardResult before calling back.
    /// </summary>
    public void GetAllLeaderboard(int level, int limit, Action<LeaderboardResult> onSuccess)
    {
        _GetAllLeaderboard(level, limit, x =>
                                             {
                                                 onSuccess(_GetLeaderboardResult(x));
                                             });
    }

    /// <summary>
    /// Friend-scoped board limited by bestOf with no range; without a friend list it falls back to
    /// my own id.
    /// </summary>
    public void GetTopLeaderboard(int level, int bestOf, Action<LeaderboardResult> onSuccess)
    {
        _GetMyLeaderboard(level, 0, bestOf, x =>
                                                {
                                                    onSuccess(_GetLeaderboardResult(x));
                                                }, true);
    }

    /// <summary>
    /// Friend-scoped board around a range with no bestOf; parsing matches GetTopLeaderboard.
    /// </summary>
    public void GetRangeLeaderboard(int level, int range, Action<LeaderboardResult> onSuccess)
    {
        _GetMyLeaderboard(level, range, 0, x =>
                                               {
                                                   onSuccess(_GetLeaderboardResult(x));
                                               }, true);
    }

    /// <summary>
    /// Only the first row's score is read, and an empty array yields 0. The item's position is
    /// fixed at 1 and its id comes from the account data rather than the reply.
    /// </summary>
    public void GetMyLeaderboard(int level, Action<LeaderboardItem> onSuccess)
    {
        _GetMyLeaderboard(level, 0, 0, x =>
                                           {
                                               var ar = JSONUtil.Deserialize(x) as List<object>;
                                               int score = 0;
                                               if (ar.Count > 0)
                                               {
                                                   var dict = ar[0] as Dictionary<string, object>;
                                                   score = int.Parse(dict[FIELD_SCORE].ToString());
                                               }
                                               onSuccess(new LeaderboardItem(1, score, AccountsAPI.MyLeaderboardId, 0));
                                           }, false);
    }

    /// <summary>
    /// Same query as GetMyLeaderboard but returns just the score; the score-saving methods rely on
    /// the 0 returned for an empty result to decide whether to upload.
    /// </summary>
    public void GetMyScore(int level, Action<int> onSuccess)
    {
        _GetMyLeaderboard(level, 0, 0, x =>
                                           {
                                               var ar = JSONUtil.Deserialize(x) as List<object>;
                                               int score = 0;
                                               if (ar.Count > 0)
                                               {
                                                   var dict = ar[0] as Dictionary<string, object>;
                                                   score = int.Parse(dict[FIELD_SCORE].ToString());
                                               }
                                               onSuccess(score);
                                           }, false);
    }

    /// <summary>
    /// Unwraps the reply's "data" field; a reply without it passes null, which the data-class
    /// constructors receive as no server data.
    /// </summary>
    public void GetMyData(string dataKey, OnGameDataGetDelegate onSuccess)
    {
        _GetMyDataXXX(dataKey, x =>
                                   {
                                       var dict = JSONUtil.Deserialize(x) as Dictionary<string, object>;
                                       if (dict.ContainsKey("data"))
                                       {
                                           ExternalJS.Log("ArenaConnect::GetMyData (" + dataKey + ") : " + x);
                                           onSuccess(dict["data"]);
                                       }
                                       else
                                       {
                                           ExternalJS.Log("ArenaConnect::GetMyData (" + dataKey + ") : null");
                                           onSuccess(null);
                                       }
                                   });
    }
    /// <summary>
    /// Fetches profiles for the given account ids; action runs once the reply is handled, or at
    /// once when the array is empty.
    /// </summary>
    public void GetNewAccounts(string[] emptyProfilesIds, Action action = null)
    {
        _GetAccounts(emptyProfilesIds, action);
    }

    /// <summary>
    /// Without a provider the given ids are stored as friend ids and action gets null. Otherwise
    /// they are mapped through the server, the internal ids become the friend list, and action gets
    /// the external-to-internal map, which may be empty.
    /// </summary>
    public void MapFriendsInternalIds(List<string> externalIds, Action<Dictionary<string, string>> action)
    {
        if (String.IsNullOrEmpty(_providerName))
        {
            _SetFriendsAccountJoined(externalIds);
            if (action != null)
            {
                action(null);
            }
        }
        else
        {
            _GetInternalIdsByExternal(externalIds, x =>
                                                       {
                                                           var internalIds = new List<string>();
                                                           foreach (var id in x.Values)
                                                           {
                                                               internalIds.Add(id);
                                                           }
                                                           _SetFriendsAccountJoined(internalIds);
                                                           if (action != null)
                                                           {
                                                               action(x);
                                                           }
                                                       });
        }
    }

    /// <summary>
    /// userData must hold "id", or the dictionary indexer throws. Nickname and picture are
    /// optional, and a non-string value for either becomes null through the as cast.
    /// </summary>
    public UserProfileId Create(Dictionary<string, object> userData, out UserProfile profile)
    {
        var pId = new UserProfileId(userData[FIELD_ARENA_ID].ToString(), UserProfileIdType.Arena);
        profile = new UserProfile(pId);
        if (userData.ContainsKey(FIELD_ARENA_NICKNAME))
        {
            profile.Name = userData[FIELD_ARENA_NICKNAME] as string;
        }
        if (userData.ContainsKey(FIELD_ARENA_PICTURE))
        {
            profile.UserImageHandle = new UserImageHandle(userData[FIELD_ARENA_PICTURE] as string);
        }
        return pId;
    }

    /// <summary>
    /// Quietly does nothing without a mapped friend list, so onSuccess may never run.
    /// </summary>
    public void GetArenaDataForFriends<T>(string dataKey, UsersGameDataGetDelegate<T> onSuccess) where T : BaseGameData
    {
        if (!String.IsNullOrEmpty(_friendsAccountIdsJoined))
        {
            _GetArenaDataByInternalIds(_friendsAccountIdsJoined, dataKey, onSuccess);
        }
    }

    /// <summary>
    /// Joins the ids with commas; an empty array sends nothing and onSuccess is not called.
    /// </summary>
    public void GetArenaDataByInternalIds<T>(string[] internalIds, string dataKey, UsersGameDataGetDelegate<T> onSuccess) where T : BaseGameData
    {
        if (internalIds.Length > 0)
        {
            _GetArenaDataByInternalIds(TextUtil.instance.Join(",", internalIds), dataKey, onSuccess);
        }
    }

    /// <summary>
    /// One purchase is sent as a bare JSON object and several as an array; an empty list leaves the
    /// body as an empty string. The request uses Full headers, and cb receives the raw reply.
    /// </summary>
    public void BuyInventoryItem(List<InventoryItemPurchase> IIPList, ArenaCallback cb)
    {
        string url = "my/inventory/" + _gameKey + "/transactions";

        string[] IIPStringList = IIPList.Select(x => x.ToJSON(false)).ToArray();
        string IIPListJSONString = string.Empty;
        if (IIPStringList.Length > 1)
        {
            IIPListJSONString = "[" + string.Join(",", IIPStringList) + "]";
        }
        else if (IIPStringList.Length == 1)
        {
            IIPListJSONString = IIPStringList[0];
        }
        _AsyncRequest(url, IIPListJSONString, HeadersType.Full, cb);
    }

    /// <summary>
    /// Same body shape as BuyInventoryItem but built with ToJSON(true) and posted to the inventory
    /// root instead of its transactions path.
    /// </summary>
    public void AddInventoryItem(List<InventoryItemPurchase> IIPList, ArenaCallback cb)
    {
        string url = "my/inventory/" + _gameKey;

        string[] IIPStringList = IIPList.Select(x => x.ToJSON(true)).ToArray();
        string IIPListJSONString = string.Empty;
        if (IIPStringList.Length > 1)
        {
            IIPListJSONString = "[" + string.Join(",", IIPStringList) + "]";
        }
        else if (IIPStringList.Length == 1)
        {
            IIPListJSONString = IIPStringList[0];
        }
        _AsyncRequest(url, IIPListJSONString, HeadersType.Full, cb);
    }

    /// <summary>
    /// The reply is an object of item key to count. A missing key gives (0, true), so a zero count
    /// and an absent item look the same; an error gives (0, false).
    /// </summary>
    public void GetInventoryItem(string itemKey, Action<int, bool> cb)
    {
        string url = "my/inventory/" + _gameKey + "/" + itemKey;
        _AsyncRequest(url, HeadersType.Full, (text, error) =>
                                                 {
                                                     bool success = string.IsNullOrEmpty(error);
                                                     if (success)
                                                     {
                                                         Dictionary<string, object> inv = JSONUtil.Deserialize(text) as Dictionary<string, object>;
                                                         cb(inv != null && inv.ContainsKey(itemKey) ? int.Parse(inv[itemKey].ToString()) : 0, true);
                                                     }
                                                     else
                                                     {
                                                         cb(0, false);
                                                     }
                                                 });
    }

    /// <summary>
    /// Converts every value to int. An error reply yields an empty dictionary, while a parse
    /// failure on any value is caught and logged and cb is not called.
    /// </summary>
    public void GetInventory(Action<Dictionary<string, int>> cb)
    {
        string url = "my/inventory/" + _gameKey;
        _AsyncRequest(url, HeadersType.Full, (text, error) =>
                                                 {
                                                     try
                                                     {
                                                         Dictionary<string, int> res = new Dictionary<string, int>();
                                                         if (string.IsNullOrEmpty(error))
                                                         {
                                                             var inv = JSONUtil.Deserialize(text) as Dictionary<string, object>;
                                                             if (inv != null)
                                                             {
                                                                 res = inv.ToDictionary(x => x.Key, y => int.Parse(y.Value.ToString()));
                                                             }
                                                         }
                                                         cb(res);
                                                     }
                                                     catch (Exception e)
                                                     {
                                                         ExternalJS.LogError("ArenaAPI::GetInventory error = " + e.Message);
                                                         ExternalJS.LogError("ArenaAPI::GetInventory stackTrace = " + e.StackTrace);
                                                     }
                                                 });
    }

    /// <summary>
    /// Passes the price list reply straight to cb without parsing.
    /// </summary>
    public void GetInventoryPrices(ArenaCallback cb)
    {
        string url = "inventory/" + _gameKey + "/currency";
        _AsyncRequest(url, HeadersType.Full, cb);
    }

    public void GetInventoryExternalPrices(ArenaCallback cb)
    {
        string url = "inventory/" + _gameKey + "/external_currency";
        _AsyncRequest(url, HeadersType.Full, cb);
    }

    /// <summary>
    /// Each array element becomes an InventoryItemPack; an error reply yields an empty list rather
    /// than no call.
    /// </summary>
    public void GetInventoryItemPacks(Action<List<InventoryItemPack>> cb)
    {
        string url = "v1/inventory_item_packs";
        _AsyncRequest(url, HeadersType.Full, (text, error) =>
                                                 {
                                                     List<InventoryItemPack> res = new List<InventoryItemPack>();
                                                     if (string.IsNullOrEmpty(error))
                                                     {
                                                         List<object> packs = JSONUtil.Deserialize(text) as List<object>;
                                                         foreach (object pack in packs)
                                                         {
                                                             res.Add(new InventoryItemPack(pack as Dictionary<string, object>));
                                                         }
                                                     }
                                                     cb(res);
                                                 });
    }
    /// <summary>
    /// Returns the item's "ukey", or null when it is missing or the request failed.
    /// </summary>
    public void GetInventoryItemKeyById(int id, Action<string> cb)
    {
        string url = "v1/inventory_items/" + id;
        _AsyncRequest(url, HeadersType.Full, (text, error) =>
                                                 {
                                                     if (string.IsNullOrEmpty(error))
                                                     {
                                                         Dictionary<string, object> invitem = JSONUtil.Deserialize(text) as Dictionary<string, object>;
                                                         cb(invitem != null && invitem.ContainsKey("ukey") ? invitem["ukey"].ToString() : null);
                                                     }
                                                     else
                                                     {
                                                         cb(null);
                                                     }
                                                 });
    }

    /// <summary>
    /// Takes the "id" of the first matching item; -1 stands for no match, an empty list or a failed
    /// request.
    /// </summary>
    public void GetInventoryItemIdByKey(string ukey, Action<int> cb)
    {
        string url = "v1/inventory_items/?ukey=" + ukey;
        _AsyncRequest(url, HeadersType.Full, (text, error) =>
                                                 {
                                                     if (string.IsNullOrEmpty(error))
                                                     {
                                                         List<object> invItemList = JSONUtil.Deserialize(text) as List<object>;
                                                         Dictionary<string, object> invitemD = invItemList != null && invItemList.Count > 0 ? invItemList[0] as Dictionary<string, object> : null;
                                                         cb(invitemD != null && invitemD.ContainsKey(FIELD_ARENA_ID) ? int.Parse(invitemD[FIELD_ARENA_ID].ToString()) : -1);
                                                     }
                                                     else
                                                     {
                                                         cb(-1);
                                                     }
                                                 });
    }

    /// <summary>
    /// Fetches up to 1000 items in one request and maps id to ukey. A repeated id would make
    /// Dictionary.Add throw inside the callback, and an error reply yields an empty map.
    /// </summary>
    public void GetInventoryItems(Action<Dictionary<int, string>> cb)
    {
        string url = "v1/inventory_items?limit=1000";
        _AsyncRequest(url, HeadersType.Full, (text, error) =>
                                                 {
                                                     var ids = new Dictionary<int, string>();
                                                     if (string.IsNullOrEmpty(error))
                                                     {
                                                         List<object> invItemList = JSONUtil.Deserialize(text) as List<object>;
                                                         foreach (var it in invItemList)
                                                         {
                                                             Dictionary<string, object> invitem = it as Dictionary<string, object>;
                                                             ids.Add(int.Parse(invitem[FIELD_ARENA_ID].ToString()), invitem["ukey"].ToString());
                                                         }
                                                     }
                                                     cb(ids);
                                                 });
    }

    /// <summary>
    /// Posts the pack id, name, provider and the current Steam user id, so the Steam API must be
    /// initialized first. cb gets the reply's "orderid" as a string, or null on error or when the
    /// field is absent.
    /// </summary>
    public void CreateSteamMicroTxn(int id, string name, Action<string> cb)
    {
        string url = "v1/my/inventory_item_pack_transactions";
        var json = new Dictionary<string, object>
                       {
                           {"inventory_item_pack_id", id}, 
                           {"inventory_item_pack_name", name}, 
                           {"provider", "steam"},
                           {"steamId", SteamUser.GetSteamID().ToString()}
                       };
        var postDataJSON = JSONUtil.Serialize(json);

        _AsyncRequest(url, postDataJSON, HeadersType.Full, (text, error) =>
                                                 {
                                                     Debug.Log("CreateSteamMicroTxn post data = " + postDataJSON);
                                                     if (string.IsNullOrEmpty(error))
                                                     {
                                                         Dictionary<string, object> res = JSONUtil.Deserialize(text) as Dictionary<string, object>;
                                                         cb(res != null && res.ContainsKey("orderid") ? res["orderid"].ToString() : null);
                                                     }
                                                     else
                                                     {
                                                         cb(null);
                                                     }
                                                 });
    }

    /// <summary>
    /// Recipient ids are inserted without quotes, one id as a bare value and several as an array,
    /// so each must already be valid JSON such as a number; for example ["12","34"] gives
    /// "recipient_id":[12,34]. An empty array sends nothing and cb is not called.
    /// </summary>
    public void SendGift(InventoryItemPurchase iip, string[] recepientIds, ArenaCallback cb)
    {
        string url = "my/gift/" + _gameKey + "/send";

        if (recepientIds.Length > 0)
        {
            StringBuilder jsonString = new StringBuilder();
            jsonString.Append("{\"recipient_id\":");
            jsonString.Append(recepientIds.Length > 1 ? "[" + String.Join(",", recepientIds) + "]" : recepientIds[0]);
            jsonString.Append(", \"ukey\": \"");
            jsonString.Append(iip.id);
            jsonString.Append("\"}");
            _AsyncRequest(url, jsonString.ToString(), HeadersType.Full, cb);
        }
    }
    /// <summary>
    /// Open and Ask add a status filter; any other status value requests gifts without one.
    /// </summary>
    public void GetMyGifts(GiftStatus status, ArenaCallback cb)
    {
        string url = "my/gift/" + _gameKey;

        switch (status)
        {
            case GiftStatus.Open:
                url += "?status=OPEN";
                break;
            case GiftStatus.Ask:
                url += "?status=ASK";
                break;
        }
        _AsyncRequest(url, HeadersType.Full, cb);
    }

    /// <summary>
    /// Builds the same body as SendGift but posts to the ask path; an empty recipient array again
    /// sends nothing.
    /// </summary>
    public void AskForGift(InventoryItemPurchase iip, string[] recepientIds, ArenaCallback cb)
    {
        string url = "my/gift/" + _gameKey + "/ask";

        if (recepientIds.Length > 0)
        {
            StringBuilder jsonString = new StringBuilder();
            jsonString.Append("{\"recipient_id\":");

            jsonString.Append(recepientIds.Length > 1 ? "[" + String.Join(",", recepientIds) + "]" : recepientIds[0]);
            jsonString.Append(", \"ukey\": \"");
            jsonString.Append(iip.id);
            jsonString.Append("\"}");
            _AsyncRequest(url, jsonString.ToString(), HeadersType.Full, cb);
        }
    }

    /// <summary>
    /// Example: gift "g1" posts { "gift_id": "g1" } to the close path with Full headers.
    /// </summary>
    public void CloseGift(string giftId, ArenaCallback cb)
    {
        string url = "my/gift/" + _gameKey + "/close";
        string jsonString = "{ \"gift_id\": \"" + giftId + "\" }";
        _AsyncRequest(url, jsonString, HeadersType.Full, cb);
    }

    /// <summary>
    /// Uses the Empty header type, so no cookie is sent. The raw text reaches onSuccess only on
    /// success; errors are dropped.
    /// </summary>
    public void GetAdsConfig(OnAdsConfigGetDelegate onSuccess)
    {
        Debug.Log("ArenaConnect::GetAdsConfig");
        string url = "gamedata/" + _gameKey + "/advertisement";
        _AsyncRequest(url, (text, error) =>
                               {
                                   if (string.IsNullOrEmpty(error))
                                   {
                                       if (onSuccess != null)
                                       {
                                           onSuccess(text);
                                       }
                                   }
                               });
    }

    /// <summary>
    /// Reuses the ads-config delegate type to deliver the raw prices text, with the same no-cookie
    /// request and error handling.
    /// </summary>
    public void GetPrices(OnAdsConfigGetDelegate onSuccess)
    {
        string url = "gamedata/" + _gameKey + "/prices";
        _AsyncRequest(url, (text, error) =>
                               {
                                   if (string.IsNullOrEmpty(error))
                                   {
                                       if (onSuccess != null)
                                       {
                                           onSuccess(text);
                                       }
                                   }
                               });
    }

    /// <summary>
    /// Deserializes the named app-wide data entry and passes the resulting object on, without
    /// cookie headers; errors are dropped.
    /// </summary>
    public void GetAppGameData(string gameDataKey, System.Action<object> onSuccees)
    {
        string url = "gamedata/" + _gameKey + "/" + gameDataKey;
        _AsyncRequest(url, (text, error) =>
                               {
                                   if (string.IsNullOrEmpty(error))
                                   {
                                       if (onSuccees != null)
                                       {
                                           Debug.Log("get app game data");
                                           onSuccees(JSONUtil.Deserialize(text));
                                       }
                                   }
                               });
    }

    /// <summary>
    /// Posts the token to the iOS notification path without headers or a callback, so the result is
    /// only seen in the logs.
    /// </summary>
    public void SendDeviceToken(string deviceToken)
    {
        string postData = "{ \"device_token\" : \"" + deviceToken + "\"}";
        string url = "notification_device/ios/" + _gameKey;
        _AsyncRequest(url, postData, null);
    }

    #region login utils

    /// <summary>
    /// Stores the ids comma-joined, which is the form that the leaderboard and friend data URLs
    /// insert inside brackets.
    /// </summary>
    private void _SetFriendsAccountJoined(List<string> ids)
    {
        _friendsAccountIdsJoined = TextUtil.instance.Join(",", ids);
    }

    /// <summary>
    /// Used only by the login coroutines, which pass their own headers; a non-null body makes WWW
    /// send a POST and a null one a GET.
    /// </summary>
    private WWW _CreateWWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
        return new WWW(url, postData, headers);
    }

    /// <summary>
    /// Requests every id in one call. A list reply adds one profile per entry. A single-object
    /// reply is accepted only when exactly one id was asked for, i.e. the joined string has no
    /// comma. action runs after any reply, success or not.
    /// </summary>
    private void _GetAccounts(string[] emptyProfilesIds, Action action)
    {
        if (emptyProfilesIds.Length > 0)
        {
            string emptyProfilesJointed = TextUtil.instance.Join(",", emptyProfilesIds);
            string url = "accounts/" + emptyProfilesJointed;
            _AsyncRequest(url, HeadersType.Cookies, (text, error) =>
            {
                if (error == null)
                {
                    List<object> multiplyUsersData = JSONUtil.Deserialize(text) as List<object>;
                    if (multiplyUsersData != null)
                    {
                        foreach (var multiplyUserData in multiplyUsersData)
                        {
                            var singleUserData = multiplyUserData as Dictionary<string, object>;
                            UserProfile profile;
                            var pId = Create(singleUserData, out profile);
                            AccountsAPI.AddUserProfile(pId, profile);
                        }
                    }
                    else if(!emptyProfilesJointed.Contains(","))
                    {
                        var singleUserData = JSONUtil.Deserialize(text) as Dictionary<string, object>;
                        if (singleUserData != null)
                        {
                            UserProfile profile;
                            var pId = Create(singleUserData, out profile);
                            AccountsAPI.AddUserProfile(pId, profile);
                        }
                    }
                }
                if (action != null)
                    action();
            });
        }
        else
        {
            if (action != null)
                action();
        }
    }

    /// <summary>
    /// Facebook ids are mapped under the app's Facebook app id, other providers under their
    /// provider name. For example provider "steam-token" with ids a and b gives
    /// "external_accounts/steam-token/a,b/map". A repeated external id is logged and its first
    /// mapping kept. action gets the map, possibly empty, in every case.
    /// </summary>
    private void _GetInternalIdsByExternal(List<string> externalIds, Action<Dictionary<string, string>> action)
    {
        ExternalJS.Log("ArenaConnect::_GetInternalIdsByExternal enter externalIds.Count = " + externalIds.Count);
        Dictionary<string, string> res = new Dictionary<string, string>();
        string externalIdsJoined = TextUtil.instance.Join(",", externalIds);
        if (!String.IsNullOrEmpty(externalIdsJoined))
        {
            string url;
            if("facebook-token".Equals(_providerName))
            {
                url = "external_accounts/facebook/" + FB.AppId + "/" + externalIdsJoined + "/map";
            }
            else
            {
                url = "external_accounts/" + _providerName + "/" + externalIdsJoined + "/map";
            }
            _AsyncRequest(url, HeadersType.Cookies, (text, error) =>
                                                        {
                                                            if (error == null)
                                                            {
                                                                object jsonRes = JSONUtil.Deserialize(text);
                                                                var p = jsonRes as List<object>;
                                                                if (p != null)
                                                                {
                                                                    foreach (var obj in p)
                                                                    {
                                                                        var user = obj as Dictionary<string, object>;
                                                                        string external_id = user[FIELD_EXTERNAL_ID].ToString();
                                                                        string account_id = user[FIELD_INTERNAL_ID].ToString();
                                                                        if (res.ContainsKey(external_id))
                                                                        {
                                                                            ExternalJS.LogError("ArenaConnect::_GetInternalIdsByExternal duplicate external_id = " + external_id);
                                                                        }
                                                                        else
                                                                        {
                                                                            res.Add(external_id, account_id);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            if (action != null) action(res);
                                                        });
        }
        else
        {
            if (action != null) action(res);
        }
    }

    /// <summary>
    /// Each reply element must look like {"account_id": ..., "data": {"data": value}}. The inner
    /// value goes to T's constructor, and the result is keyed by account id. Malformed elements are
    /// logged and skipped, and nothing is called on an error.
    /// </summary>
    private void _GetArenaDataByInternalIds<T>(string joinedIds, string dataKey, UsersGameDataGetDelegate<T> onSuccess) where T : BaseGameData
    {
        if (joinedIds.Length > 0)
        {
            string url = "accounts/[" + joinedIds + "]/gamedata/" + _gameKey;
            if (!string.IsNullOrEmpty(dataKey))
            {
                url += "/" + dataKey;
            }
            _AsyncRequest(url, HeadersType.Cookies, (text, error) =>
                                                        {
                                                            if (string.IsNullOrEmpty(error) && onSuccess != null)
                                                            {
                                                                var res = new Dictionary<string, T>();
                                                                var data = JSONUtil.Deserialize(text) as List<object>;
                                                                foreach (var item in data)
                                                                {
                                                                    try
                                                                    {
                                                                        var itemDictionary = (item as Dictionary<string, object>);
                                                                        var accountId = itemDictionary["account_id"].ToString();
                                                                        var accountData = itemDictionary["data"] as Dictionary<string, object>;
                                                                        var value = accountData["data"];
                                                                        var friendsDataParsed = Activator.CreateInstance(typeof(T), new object[] { value }) as T;
                                                                        res.Add(accountId, friendsDataParsed);
                                                                    }
                                                                    catch (Exception e)
                                                                    {
                                                                        Debug.LogError("ArenaConnect::GetArenaDataForFriends error = " + e.Message);
                                                                        ExternalJS.LogError("ArenaConnect::GetArenaDataForFriends error = " + e.Message);
                                                                    }
                                                                }
                                                                onSuccess(res);
                                                            }
                                                        });
        }
    }

    #endregion login utils

    #region HTTP Requests

    /// <summary>
    /// Takes headers from the cache, so this overload sends whatever cookie is stored at the moment
    /// the request is built.
    /// </summary>
    private WWW _CreateWWW(string url, byte[] postData, HeadersType headersType)
    {
        var headers = _headersCache.GetCachedHeaders(headersType);
        return new WWW(url, postData, headers);
    }

    /// <summary>
    /// Writes the response text and the error separately to the external log, so a reply that has
    /// both produces two lines.
    /// </summary>
    private void _LogWWWResponse(WWW www)
    {
        if (www.text != null)
        {
            ExternalJS.Log(www.url + " response : " + www.text);
        }
        if (www.error != null)
        {
            ExternalJS.LogError(www.url + " error : " + www.error);
        }
    }
    /// <summary>
    /// errorOnly defaults to true, so most requests write only errors to the GUI log; the Facebook
    /// login passes false to show the full reply.
    /// </summary>
    private void _LogGUIWWWResponse(WWW www, bool errorOnly = true)
    {
        if(!errorOnly && www.text != null)
        {
            GUILog.AddLine("fb", www.url + " response : " + www.text);
        }
        if (www.error != null)
        {
            GUILog.AddLine("fb", www.url + " error : " + www.error);
        }
    }

    /// <summary>
    /// Requests without an explicit header type go out with HeadersType.Empty, so no cookie is
    /// attached.
    /// </summary>
    private void _AsyncRequest(string url, ArenaCallback callback)
    {
        _AsyncRequest(url, HeadersType.Empty, callback);
    }
    
    /// <summary>
    /// A null body makes the coroutine send a GET.
    /// </summary>
    private void _AsyncRequest(string url, HeadersType headersType, ArenaCallback callback)
    {
        StartCoroutine(_AsyncRequestCoroutine(url, null, headersType, callback));
    }

    /// <summary>
    /// Posts a body with empty headers, as SendDeviceToken does.
    /// </summary>
    private void _AsyncRequest(string url, string postDataJSON, ArenaCallback callback)
    {
        _AsyncRequest(url, postDataJSON, HeadersType.Empty, callback);
    }

    private void _AsyncRequest(string url, string postDataJSON, HeadersType headersType, ArenaCallback callback)
    {
        StartCoroutine(_AsyncRequestCoroutine(url, postDataJSON, headersType, callback));
    }

    /// <summary>
    /// Shared path for every _AsyncRequest overload: encode the body, send, log, handle auth loss,
    /// then call back. The body is encoded as ASCII, so characters outside ASCII are replaced with
    /// '?' by Encoding.ASCII.
    /// </summary>
    private IEnumerator _AsyncRequestCoroutine(string url, string postDataJSON, HeadersType headersType, ArenaCallback callback)
    {

        var postData = postDataJSON != null ? Encoding.ASCII.GetBytes(postDataJSON) : null;
        bool isAuthRequired = (headersType & HeadersType.Cookies) != 0;
        var www = _CreateWWW(BaseURL + url, postData, headersType);
        yield return www;

        _LogWWWResponse(www);
        _LogGUIWWWResponse(www);

        // An error starting with "403", such as "403 Forbidden", clears the cookie and asks
        // SocialMain to log in again. The caller's callback still runs afterwards with the
        // original error.
        if (!string.IsNullOrEmpty(www.error) && _regexResponseAuthError.IsMatch(www.error))
        {
            _SetCookiesString(string.Empty);
            SocialMain.Instance.Relogin(null);
        }

        if (callback != null)
        {
            callback(www.text, www.error);
        }
    }

    /// <summary>
    /// Anchored at the start, so only errors whose text begins with the status code 403 match; a
    /// 403 later in the message does not.
    /// </summary>
    private static Regex _regexResponseAuthError = new Regex("^403");

    #endregion HTTP Requests
}
