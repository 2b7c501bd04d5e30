using System;
using System.Text;
using Steamworks;
using UnityEngine;

/// <summary>
/// Singleton that owns the Steam API's lifetime. It initializes the API, pumps callbacks each frame
/// and shuts the API down when destroyed.
/// </summary>
[DisallowMultipleComponent]
class SteamManager : MonoBehaviour
{
	public const uint STEAM_APP_ID = 0;

	private static SteamManager s_instance;
	private bool m_bInitialized = false;
	private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
	
	private SteamworkUtil2 _utils;


	private static SteamManager Instance {
		get {
			// Reading a property creates the manager on demand. AddComponent runs Awake at once,
			// which sets s_instance.
			return s_instance ?? new GameObject("SteamManager").AddComponent<SteamManager>();
		}
	}
	/// <summary>
	/// Needs an initialized manager, because _utils is set only after SteamAPI.Init succeeds.
	/// </summary>
	public static SteamworkUtil2 Utils { get { return s_instance._utils; } }
	public static bool Initialized { get { return Instance.m_bInitialized; } }

	private static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
	{
		Debug.LogWarning(pchDebugText);
	}

	void Awake()
	{
		// Only one instance of SteamManager at a time!
		if (s_instance != null) {
			Destroy(gameObject);
			return;
		}
		s_instance = this;

		DontDestroyOnLoad(gameObject);

		if (!Packsize.Test()) {
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test()) {
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try {
			// If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
			// Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
			if (SteamAPI.RestartAppIfNecessary(new AppId_t(STEAM_APP_ID))) {
				// Steam relaunches the game itself, so this copy just exits.
				Application.Quit();
				return;
			}
		} catch (System.DllNotFoundException e) { // We catch this exception here, as it will be the first occurence of it.
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

			Application.Quit();
			return;
		}

		// Initializes the Steamworks API.
		// If this returns false then this indicates one of the following conditions:
		// [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
		// [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
		// [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
		// [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
		// [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
		// Valve's documentation for this is located here:
		// https://partner.steamgames.com/documentation/bootstrap_error
		m_bInitialized = SteamAPI.Init(); // this is required to use the steamworks API
		if (!m_bInitialized) {
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
			return;
		}
		
		// Runs only after a successful SteamAPI.Init, since the SteamUser calls need a live API.
		Init();
	}
	
	void Init()
	{
		_utils = GetComponent<SteamworkUtil2>();
		if (_utils == null) {
			_utils = gameObject.AddComponent<SteamworkUtil2>();
		}
		
		CSteamID steamId = SteamUser.GetSteamID();
		// The local player is registered under the Steam id string, the same key that leaderboard
		// entries use.
		ProgressUtil.Instance.Accounts.MyInternalId = steamId.ToString();
		
		UserProfile profile;
		UserProfileId myId = _utils.CreateUserProfileBySteamId(steamId, out profile);
		ProgressUtil.Instance.Accounts.AddUserProfile(myId, profile);
		
		// The game language follows the Steam client's language.
		Language.SwitchLanguage(Utils.GetCurrentLanguageCode());
	}

	// This should only ever get called on first load and after an Assembly reload.
	void OnEnable()
	{
		if (s_instance == null) {
			s_instance = this;
		}

		if (!m_bInitialized) {
			return;
		}
		
		if (m_SteamAPIWarningMessageHook == null) {
			// Set up our callback to recieve warning messages from Steam.
			// You must launch with "-debug_steamworks" in the launch arguments to receive warnings.
			m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
		}	
	}

	void OnDestroy()
	{
		// A duplicate destroyed in Awake returns here, so it never shuts down the live API.
		if (s_instance != this) {
			return;
		} 
			
		s_instance = null;

		if (!m_bInitialized) {
			return;
		}

		SteamAPI.Shutdown();
	}

	/// <summary>
	/// Without this pump no Steam call result is delivered, leaderboard lookups included.
	/// </summary>
	void Update()
	{
		if (!m_bInitialized) {
			return;
		}

		// Run Steam client callbacks
		SteamAPI.RunCallbacks();
	}
}
