/*
 * Lazily created persistent manager that keeps a registry of windows by key, instantiates UI
 * prefabs under a UI root, and fades panels in and out. Showing activates the object and starts a
 * fade-in. Hiding starts a fade-out and deactivates the object when the fade ends. _activeRoutines
 * counts panels in the middle of a fade, so IsRoutinesActive reports whether any transition is
 * running; every scene load resets it to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	private const float FADE_TIME = 0.3f;

	public static GUIManager Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject go = new GameObject("GUIManager");
				
				DontDestroyOnLoad(go);
				
				_instance = go.AddComponent<GUIManager>();
			}
			
			return _instance;
		}
	}

	public static bool InstanceIsNotNull()
	{
		return _instance != null;
	}
	
	/// <summary>
	/// Windows with an empty key are never stored. A later window whose key is already present is
	/// ignored, so the first one stays.
	/// </summary>
	public void RegisterWindow(PanelBase window)
	{
		if(!string.IsNullOrEmpty(window.key) && !_registeredWindows.ContainsKey(window.key))
		{
			_registeredWindows.Add(window.key, window);
		}
	}
	
	/// <summary>
	/// Removes by key alone, so it also removes a different window that was registered under the
	/// same key.
	/// </summary>
	public void UnregisterWinwod(PanelBase window)
	{
		if(!string.IsNullOrEmpty(window.key))
		{
			_registeredWindows.Remove(window.key);
		}
	}
	
	public PanelBase GetWindow(string key)
	{
		return _registeredWindows.ContainsKey(key) ? _registeredWindows[key] : null;
	}
	
	public void ShowPanel(GameObject go)
	{
		_ShowPanel(go);
	}

	public void HidePanel(GameObject go)
	{
		_HidePanel(go);
	}

	public bool IsRoutinesActive()
	{
		return _activeRoutines != 0;
	}

	/// <summary>
	/// The copy goes under the persistent UI root when that is requested and available, and
	/// otherwise under a UICamera found in the scene. It keeps the prefab's exact name, without a
	/// clone suffix.
	/// </summary>
	public T CreateGUIFromPrefab<T>(T prefabComponent, bool getInactive = false, bool ddolRoot = false) where T : Component
	{
		var go = Instantiate((prefabComponent as Component).gameObject) as GameObject;
		
		if(ddolRoot && UIRootDDOL.Instance)
		{
			UIRootDDOL uiRoot = UIRootDDOL.Instance;
			go.transform.parent = uiRoot.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		else
		{
			var camera = FindObjectOfType<UICamera>();
			go.transform.parent = camera.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}

		go.name = prefabComponent.name;
		
		if(getInactive)
		{
			NGUITools.SetActive(go, false);
		}
		
		return go.GetComponent<T>();
	}

	public bool IsUIObjectOnScene(GameObject go)
	{
		return go.transform.parent != null;
	}
	
	private void _ShowPanel(GameObject go)
	{
		if(NGUITools.GetActive(go)) return;

		NGUITools.SetActive(go, true);

		UIPanel panel = go.GetComponent<UIPanel>();
		if(panel && panel.showHideState != UIPanel.PanelShowHideState.Show)
		{
			// The counter rises only when a panel leaves the idle state. Reversing a running hide
			// into a show reuses the count already taken, and only the final completion callback
			// decrements it.
			if(panel.showHideState ==  UIPanel.PanelShowHideState.None)
			{
				_activeRoutines ++;
			}
			
			panel.showHideState = UIPanel.PanelShowHideState.Show;
			// Alpha starts just above zero for the fade-in; the completion callback sets it to 1
			// and returns the panel to idle.
			panel.alpha = 0.01f;

			var animScript =  panel.GetComponent<UIPanelAnimScript>();
			if (animScript == null)
				animScript = panel.gameObject.AddComponent<UIPanelAnimScript>();
			animScript.Init(true, FADE_TIME, ()=>
			                                {
				panel.alpha = 1;
				panel.showHideState = UIPanel.PanelShowHideState.None;
				_activeRoutines --;
			}, 0.15f);
		}
	}
	
	private void _HidePanel(GameObject go)
	{
		if(!NGUITools.GetActive(go)) return;

		UIPanel panel = go.GetComponent<UIPanel>();
		if(panel && panel.showHideState != UIPanel.PanelShowHideState.Hide)
		{
			if(panel.showHideState ==  UIPanel.PanelShowHideState.None)
			{
				_activeRoutines ++;
			}

			panel.showHideState = UIPanel.PanelShowHideState.Hide;

			var animScript =  panel.GetComponent<UIPanelAnimScript>();
			if (animScript == null)
				animScript = panel.gameObject.AddComponent<UIPanelAnimScript>();
			animScript.Init(false, FADE_TIME, ()=>
				                                     {
				panel.showHideState = UIPanel.PanelShowHideState.None;
				NGUITools.SetActive(go, false);
				_activeRoutines --;
			}, 0f);
		}
		else 
		{
			// An object without a UIPanel is deactivated at once, while a panel that is already
			// hiding is left to its running fade.
			if(!panel)
			{
				NGUITools.SetActive(go, false);
			}
		}
	}
	
	private void OnLevelWasLoaded(int level)
	{
		_activeRoutines = 0;
	}

	private static GUIManager _instance = null;
	private int _activeRoutines = 0;
	private Dictionary<string, PanelBase> _registeredWindows = new Dictionary<string, PanelBase>();
}
