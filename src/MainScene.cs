/*
 * Keeps a table of three ad slots, keyed "rally", "rescue" and "reward", and updates it from the
 * MediaBrixAdEvents callbacks. InitializePlugin builds that table; it must run before any callback
 * arrives, since the handlers loop over it without a null check. Each callback logs through GUILog
 * and compares its target string with every slot's Identifier. A match can set the slot's Cached
 * flag, request a reload, or raise OnAdRewardConfirm with the slot key. Start keeps the object
 * alive across scene loads, so the table lasts for the whole session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainScene : MonoBehaviour, MediaBrixAdEvents {
	
	public static string serverURL = "http://mobile.mediabrix.com/v2/manifest";
	public static string appID = "YOUR_MEDIABRIX_APP_ID";
	public static string BUILD_DATE = "1.9.9 2022-12-01";
	
	private const string RallyIdentifier = "";
	private const string RescueIdentifier = "";
	private const string RewardsIdentifier = "";

	private string _statusText;
	private string _unaviableStatusText;
	/// <summary>
	/// Null until InitializePlugin runs. IsAdLoaded guards against null, but the callback handlers
	/// do not.
	/// </summary>
	private Dictionary<string, SubAd> _subAds;


	private bool _initCall = false;

	/// <summary>
	/// Subscribers receive the slot key, such as "reward", not the zone string the SDK reported.
	/// </summary>
	public event Action<string> OnAdRewardConfirm;
	public bool Started { get; private set;}


	public void InitializePlugin() {
		var vars = new Dictionary<string, string>() { 
			{ "optinbuttonText", "Watch to get the reward!" },
			{ "enticeText", "Watch a short message and get" },
			{ "rescueTitle", "Cannot pass this level?"  },
			{ "rescueText", "is here to help!" },
			{ "loadingText", "Watch this ad to gain hint." },
			{ "rewardText", "your hint!" },						
			{ "rewardIcon", "http://cdn.example/assets/550be444e0c2e29a72f1e7ee" },
			{ "achievementText", "Awesome! Now you can unlock the next level! Great job!" },
			
			
			{ "facebookAppId", FB.AppId },
			 
			{ "gamename", "ltci"},
			{ "uid", "developer"}
		};
		var customRallyVars = new Dictionary<string, string>() {
			{ "rewardText", "Great job! Watch the ad and get your stars to celebrate!" },
			{ "rewardIcon", "http://cdn.example/assets/550be444e0c2e29a72f1e7ee" },
			{ "achievementText", "Congratulations on the new achievement!" },
			
			
			{ "facebookAppId", FB.AppId },
			 
			{ "gamename", "ltci"},
			{ "uid", "developer"}
		};
		var customCacheVars = new Dictionary<string, string>() {
			{ "loadingText", "game is loading" },
			{ "gamename", "ltci"},
			{ "uid", "developer"}
		};
		
		
		var mbrixVars3 = new Dictionary<string, string>() { 
			{ "LogOutButton", "Log Out" },
			{ "useMBbutton", "true" },	
			{ "rescueTitle", "Cannot pass this level?" },
			{ "rescueText", "is here to help" },
			{ "enticeText", "Watch a short message and get" },
			{ "title", "Please watch this video from our sponsor" },
			{ "confirmText", "Congratulations on the new achievement!" },
			{ "iconURL", string.Empty },
			{ "showConfirmation", "true" },
			{ "rewardText", "free gift" },
			{ "rewardIcon", "http://cdn.example/assets/550be444e0c2e29a72f1e7ee" },
			{ "optinbuttonText", "Tap for a hint!" },
			{ "loadingText", "game is loading" },
			{ "allowGeo", "YES" },
			{ "allowCalendar", "YES" },
			{ "allowCamera", "YES" },
			{ "achievementText", "Awesome! Now you can unlock the next level! Great job!" },
			
			
			{ "facebookAppId", FB.AppId }
		};		
		
		
		// All three slots share one mbrixVars3 instance, so an edit through one slot's MbrixVars
		// shows in the others. Calling InitializePlugin again replaces every slot, which resets
		// Cached and UnsuccessfulLoads.
		_subAds = new Dictionary<string, SubAd>() {
			{ "rally", new SubAd(string.Empty,	mbrixVars3) },
			{ "rescue", new SubAd(string.Empty,	mbrixVars3) },
			{ "reward", new SubAd (string.Empty,	mbrixVars3)},
		};
		GUILog.AddLine("mediabrix", "try to initialize plugin");
	}
	
	#region unity methods
	public void Start() {
		GameObject.DontDestroyOnLoad(this.gameObject);
	}
	
	void OnApplicationPause(bool pauseStatus) {

	}
	
	void Update () {
	
	}
	#endregion
	
	/// <summary>
	/// Once the table exists, a key not in it throws KeyNotFoundException from the indexer.
	/// </summary>
	public bool IsAdLoaded(string subType) {
		if(_subAds != null) {
			return _subAds[subType].Cached;
		}
		return false; 
	}	
	
	public void LoadAd(string subType) {

	}	
	
	public void ShowAd(string subType) {

	}	
		
	/// <summary>
	/// Requests the slots in the order rally, reward, rescue.
	/// </summary>
	public void OnStarted(string status) {
		Started = true;
		_statusText = status;
		GUILog.AddLine("mediabrix", "OnStarted " + (!string.IsNullOrEmpty(_statusText) ? _statusText : string.Empty));	
		LoadAd("rally");
		LoadAd("reward");
		LoadAd("rescue");
	}
	
	/// <summary>
	/// There is no break, so every slot whose Identifier matches is marked as cached.
	/// </summary>
	public void OnAdReady(string target) {
		GUILog.AddLine("mediabrix", "OnAdReady " + (!string.IsNullOrEmpty(target) ? target : string.Empty));
		foreach (var item in _subAds) {
			if(target.Equals(item.Value.Identifier)) {
				item.Value.Cached = true;
			}
		}
	}
	
	/// <summary>
	/// Only the first matching slot is reported. Without subscribers, nothing is matched at all.
	/// </summary>
	public void OnAdRewardConfirmation(string zone) {
		GUILog.AddLine("mediabrix", "MediaBrixTest::OnAdRewardConfirmation " + (!string.IsNullOrEmpty(zone) ? zone : string.Empty));
		if(OnAdRewardConfirm != null) {
			foreach (var item in _subAds) {
				if(zone.Equals(item.Value.Identifier)) {
					OnAdRewardConfirm(item.Key);
					break;
				}
			}
		}
	}
	
	public void OnAdClosed(string target) {
		GUILog.AddLine("mediabrix", "MediaBrixTest::OnAdClosed " + (!string.IsNullOrEmpty(target) ? target : string.Empty));
		// Clears the ad mute before the reload is requested.
		SoundUtil.Instance.SetAdMute(false);
		foreach (var item in _subAds) {
			if(target.Equals(item.Value.Identifier)) {
				LoadAd(item.Key);
				break;
			}
		}			
	}
	
	/// <summary>
	/// Each failure adds one to the slot's counter, and a reload is requested only while the
	/// counter is at most 1. Going from 0 to 1 retries; going from 1 to 2 stops. Only
	/// InitializePlugin resets the counter.
	/// </summary>
	public void OnAdUnavailable(string target) {
		GUILog.AddLine("mediabrix", "MediaBrixTest::OnAdUnavailable " + (!string.IsNullOrEmpty(target) ? target : string.Empty));
		_unaviableStatusText = target;
		foreach (var item in _subAds) {
			if(target.Equals(item.Value.Identifier)) {
				item.Value.UnsuccessfulLoads++;
				if(item.Value.UnsuccessfulLoads <= 1) {
					LoadAd(item.Key);
				}
			}
		}		
	}
	
	#region subclasses
	/// <summary>
	/// Cached is set by OnAdReady and read by IsAdLoaded. Identifier and MbrixVars are fixed by the
	/// constructor.
	/// </summary>
	public class SubAd {
		public bool Cached {
			get;
			set;
		}
		public int UnsuccessfulLoads;
		public string Identifier {
			get;
			private set;
		}
		public Dictionary<string, string> MbrixVars {
			get;
			private set;
		}
		public SubAd(string id, Dictionary<string, string> mbrixVars) {
			Identifier = id;
			MbrixVars = mbrixVars;
		}
	}
	#endregion
}
