/*
 * Lazily creates one persistent application object that drives scene loading, screenshots and
 * level recovery. Scene loads go through LoadLevel or LoadLevelAsync, and both are refused while
 * an asynchronous load is pending. The async path runs a coroutine that clears the pending flag
 * when the load ends and then offers to restore an interrupted level. LoadLevel(Level, ...) builds
 * the current level container and derives the room scene name from its data. OnLevelWasLoaded then
 * swaps a persistent room prefab whenever the room number changes, and CameraComparer orders
 * cameras by depth for the screenshot render.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ApplicationUtil : MonoBehaviour
{
	public const string MENU_LEVEL = "Menu";
	public const string HALL_LEVEL = "Hall";
	private const string INTERMEDIATE_SCENE	= "intermediate_scene";

	public static event EventHandler OpenUrlHandler;

	public List<UIPanel> panelsShowHide = new List<UIPanel>();

	private static ApplicationUtil _instance = null;
	
	/// <summary>
	/// Created on first access. A new GameObject that survives scene loads gets this component,
	/// records the scene active at that moment as the last loaded one, and gets its platform
	/// settings object.
	/// </summary>
	public static ApplicationUtil Instance
	{
		get
		{
			if(_instance == null)
			{
				var go = new GameObject("app");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent(typeof(ApplicationUtil)) as ApplicationUtil;
				_instance._levelLoaded = Application.loadedLevelName;
				
				_instance.PlatformSettings = new SteamPlatformSettings();
			}
			return _instance;
		}
	}

	//level loading flag
	private bool     	_waitForLevelLoad = false;

	private GameObject _roomPrefab  = null;
	/// <summary>
	/// Room number of the prefab instance currently kept alive, or -1 when there is none;
	/// OnLevelWasLoaded compares it with the new scene's room.
	/// </summary>
	private int        _roomLoaded  = -1;
	private string     _levelLoaded = null;
	private Camera[]   _cameras     = null;

	private bool       _isLevelSimulating = false;

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
	
	/// <summary>
	/// Walks up the parents, prepending each name and a " / " separator. For Door under Room under
	/// World, the text goes "Door", "Room / Door", then "World / Room / Door".
	/// </summary>
	public static string GetGameObjectFullHierarchyName(GameObject go)
	{
		StringBuilder sb = new StringBuilder(go.name);
		
		for(Transform parent = go.transform.parent; parent; parent = parent.parent)
		{
			sb.Insert(0, " / ");
			sb.Insert(0, parent.name);
		}
		
		return sb.ToString();
	}

	public AsyncOperation Async { get; private set; }
	public Texture2D PrevSceneScreenshot { get; private set; }
	public string NextSceneName { get; private set; }
	public IPlatformSettings PlatformSettings { get; private set; }
	public Dictionary<string, string> CrossPromo { get; set; }

	/// <summary>
	/// Synchronous loads are dropped silently while an asynchronous load is pending, and they never
	/// set the flag themselves.
	/// </summary>
	public void LoadLevel(int index)
	{
		if(_waitForLevelLoad)
		{
			return;
		}
		
		Application.LoadLevel(index);
	}
	
	public void LoadLevel(string name)
	{
		if(_waitForLevelLoad)
		{
			return;
		}
		
		Application.LoadLevel(name);
	}
	//-------------------------------------------

	public LevelContainer CurrentLevelContainer { get; private set; }
	public LevelContainer SimulateLevelContainer { get; private set; }
	public Level? LevelFreeze { get; set; }
	public Level? LevelCompletedFirst { get; set; }
	public Level? NewLevelOpened { get; set; }

	/// <summary>
	/// Only one async load runs at a time. A second call before the coroutine finishes returns
	/// without showing the loader, because the flag is set here and cleared only when the load
	/// completes.
	/// </summary>
	public void LoadLevelAsync(int index, bool showLoader = true)
	{
		if(_waitForLevelLoad)
		{
			return;
		}

		if(showLoader)
		{
			GUILoader.CreateGUILoader();
		}

		_waitForLevelLoad = true;
		StartCoroutine(_WaitForLoadLevel(index));
	}
	
	public void LoadLevelAsync(string name, bool loadDirectly = false, bool showLoader = true)
	{
		if(_waitForLevelLoad)
		{
			return;
		}
		
		if(showLoader)
		{
			GUILoader.CreateGUILoader();
		}
		
		_waitForLevelLoad = true;
		StartCoroutine(_WaitForLoadLevel(name));
	}
	
	public bool CheckNetworkConnection()
	{
		return !(Application.internetReachability == NetworkReachability.NotReachable);
	}
	
	/// <summary>
	/// Renders a full-screen capture and returns it as Base64 PNG text. Any exception is logged
	/// with its stack trace, and null is returned instead.
	/// </summary>
	public string GetEncodedScreenshot()
	{
		try
		{
			var tex = Instance.GetScreenshot(Screen.width, Screen.height);
			
			return Convert.ToBase64String(tex.EncodeToPNG());
		}
		catch(Exception e)
		{
			ExternalJS.LogError("ApplicationUtil::GetEncodedScreenshot error = " + e.Message);
			ExternalJS.LogError("ApplicationUtil::GetEncodedScreenshot stack trace = " + e.StackTrace);
		}

		return null;
	}
	
	//nasty, but works!
	public Texture2D GetScreenshot(int a_Width, int a_Height)
	{
		// Cameras are sorted by ascending depth so that later ones draw over earlier ones, as on
		// screen. The sort is not stable, so equal depths keep no set order.
		var cameras = new List<Camera>(Camera.allCameras);
		cameras.Sort(new CameraComparer());
		
		// We should only read the screen buffer after rendering is complete
		
		// Create a render texture
		RenderTexture _renderTexture = RenderTexture.GetTemporary(a_Width, a_Height, 24);
		
		// Make the render texture active and upload the texture to it
		RenderTexture.active = _renderTexture;

		// Each enabled camera renders in turn into the shared temporary texture, so the result is
		// layered as on screen. Resetting targetTexture afterwards makes the camera draw to the
		// screen again, and the field of view is saved before rendering and written back after it.
		foreach(var camera in cameras)
		{
			if(camera.enabled)
			{
				float fov = camera.fov;
				camera.targetTexture = _renderTexture;
				camera.Render();
				camera.targetTexture = null;
				camera.fov = fov;
			}
		}
		
		// Create a new texture and read the pixels from the current render texture to the new texture
		Texture2D _newTexture = new Texture2D(a_Width, a_Height, TextureFormat.ARGB32, false);
		// ReadPixels reads from RenderTexture.active, which is still the temporary texture at this
		// point; Apply then uploads the read pixels.
		_newTexture.ReadPixels(new Rect(0, 0, a_Width, a_Height), 0, 0, false);
		_newTexture.Apply();
		
		// reset active camera texture and render texture
		RenderTexture.active = null;
		// The temporary texture goes back to the pool only after the read. The returned Texture2D
		// is a new object that the caller now holds.
		RenderTexture.ReleaseTemporary(_renderTexture);
		
		return _newTexture;
	}
	
	/// <summary>
	/// Handles a low-memory message by forcing a garbage collection and then unloading assets that
	/// are no longer referenced.
	/// </summary>
	public void IOSMemoryWarningReceiver(string msg)
	{
		GUILog.AddLine("app", "IOS Memory Warning Recieved !");
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// CurrentLevelContainer is set before the scene load starts, so _GetRoomPrefab sees the new
	/// room number once the scene has loaded. recoveryData is applied only when it is not null.
	/// </summary>
	public void LoadLevel(Level lvl, bool helpMode = false, string recoveryData = null)
	{
		CurrentLevelContainer = LevelStorage.GetInstance().CreateLevelContainer(lvl);
		CurrentLevelContainer.HelpMode = helpMode;
		
		CurrentLevelContainer.FileName = "noname";
		
		if(recoveryData != null)
		{
			CurrentLevelContainer.RecoveryData = recoveryData;
		}

		string roomPresetName = LevelSerializer.GetRoomPresetName(CurrentLevelContainer.StrData);

		// Movable objects are frozen even when no room preset name is found and no load starts.
		MovableObjectScript.timescale = 0f;	
		if(roomPresetName != null)
		{
			// Rewrites the preset for this level's room by replacing every "1_" with the room
			// number and an underscore; with NumRoom 3, "1_preset" becomes "3_preset".
			roomPresetName = roomPresetName.Replace("1_", lvl.NumRoom + "_");

			if(GoogleAnalyticsWrapper.instance)
			{
				GoogleAnalyticsWrapper.instance.LogScreen("level " + lvl.ID);
			}

			LoadLevelAsync(roomPresetName, false, true);
		}
	}

	/// <summary>
	/// Builds a separate container from raw level data with a fixed Level(1, 0, false). The scene
	/// then loads synchronously through LoadLevel, which does nothing while an async load is
	/// pending.
	/// </summary>
	public void LoadLevelSimulate(string strData, bool helpMode = false)
	{
		SimulateLevelContainer = new LevelContainer(new Level(1, 0, false), strData);
		SimulateLevelContainer.HelpMode = helpMode;
		
		SimulateLevelContainer.FileName = "file name";

		string roomPresetName = LevelSerializer.GetRoomPresetName(SimulateLevelContainer.StrData);
		
		MovableObjectScript.timescale = 0f;
		if(roomPresetName != null)
		{
			GUILoader.CreateGUILoader();
			Instance.LoadLevel(roomPresetName);
		}
	}
	
	/// <summary>
	/// Runs after each async load. It offers recovery only when _levelLoaded names the menu and
	/// saved recovery data exists, and the player's answer arrives later through _OnLevelRecovery.
	/// </summary>
	public void TryRecoverLevel()
	{
		string levelId;
		string recovery;
		bool abandoned;
		if(MENU_LEVEL.Equals(_levelLoaded) && ProgressUtil.Instance.GetLevelRecovery(out levelId, out recovery, out abandoned))
		{
			string title = Language.Get("continue_after_restrart.title");
			string txt = Language.Get("continue_after_restrart");
			string yes = Language.Get("progress.yes");
			string no = Language.Get("progress.no");
			
			UniversalDialog.instance.ShowNativeDialog(title, txt, yes, no, _OnLevelRecovery, UniversalDialogPriority.Low);
		}
	}
	
	/// <summary>
	/// Stores the level that follows the current one; CurrentLevelContainer must already be set.
	/// </summary>
	public void UpdateLevelFreeze()
	{
		if(LevelStorage.GetInstance() != null)
			LevelFreeze = LevelStorage.GetInstance().GetNextLevel(CurrentLevelContainer.Lvl);
	}
	
	/// <summary>
	/// Recovery data is read again here and cleared before loading, so it is consumed once whether
	/// the player accepts or declines. The level loads only if it exists and is opened, and the
	/// abandoned flag becomes help mode.
	/// </summary>
	private void _OnLevelRecovery(bool res)
	{
		if(res)
		{
			string levelId;
			string recovery;
			bool abandoned;
			if(ProgressUtil.Instance.GetLevelRecovery(out levelId, out recovery, out abandoned))
			{
				ProgressUtil.Instance.ClearLevelRecovery();

				Level level = LevelStorage.GetInstance().GetLevelById(levelId);
				if(!level.IsEmpty && ProgressUtil.Instance.IsLevelOpened(level))
				{
					LoadLevel(level, abandoned, recovery);
				}
			}
		}
		else
		{
			ProgressUtil.Instance.ClearLevelRecovery();
		}
	}
	
	private IEnumerator _WaitForLoadLevel(int index)
	{
		// Async exposes the running operation while it lasts and is set back to null once the load
		// finishes.
		Async = Application.LoadLevelAsync(index);
		yield return Async;
		Async = null;
		
		_waitForLevelLoad = false;
		TryRecoverLevel();
	}
	
	private IEnumerator _WaitForLoadLevel(string name)
	{
		Async = Application.LoadLevelAsync(name);
		yield return Async;
		Async = null;
		
		_waitForLevelLoad = false;
		TryRecoverLevel();
	}

	//Hook level loading -----------------------------------------
	private void OnLevelWasLoaded(int level)
	{
		// Pending social and payment callbacks are cleared on every scene change.
		SocialMain.Instance.SocialAction = null;
		PaymentMain.Instance.PurchaseReadyAction = null;
		
		string currLevel = Application.loadedLevelName;
		
		// Menu and Hall map to -1 (no room prefab). The room last loaded is compared with the current
		// one, so the prefab is swapped whenever the room number changes.
		int prevPrefab = _roomLoaded;
		int currPrefab = _GetRoomPrefab(currLevel);
		if(prevPrefab != currPrefab)
		{
			Destroy(_roomPrefab);
			
			if(currPrefab > 0)
			{
				// Loads the prefab named from the room number, for example prefab_room_3 for room
				// 3, only for rooms above 0. Its instance survives scene loads until the room
				// changes.
				_roomPrefab =  Instantiate(Resources.Load("prefab_room_" + currPrefab)) as GameObject;
				DontDestroyOnLoad(_roomPrefab);
			}
		}

		_levelLoaded = currLevel;
		_roomLoaded = currPrefab;
	}

	/// <summary>
	/// Menu and Hall never have a room. Other scenes use the room of the current level container,
	/// or -1 when there is none.
	/// </summary>
	private int _GetRoomPrefab(string levelName)
	{
		if(MENU_LEVEL.Equals(levelName) || HALL_LEVEL.Equals(levelName))
		{
			return -1;
		}
		else
		{
			return CurrentLevelContainer != null ? CurrentLevelContainer.NumRoom : -1;
		}
	}
}

/// <summary>
/// Sorts cameras by ascending depth, so the lowest depth comes first.
/// </summary>
public class CameraComparer : IComparer<Camera>
{
	public int Compare(Camera x, Camera y)
	{
		return x.depth.CompareTo(y.depth);
	}
}
