using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupWindow : MonoBehaviour
{
	public ButtonBase[] buttons;
	public bool getInactive;
	public bool dontDetstoyOnLoad;

	private bool _clearCBActions;
	
	//PopupWindow stores reference to instances instead of gameobjects so we don't have to call GetComponent each time we want to access a PopupWindow(prevents lots of lag). 
	//It's important to note that a PopupWindow/PopupDialog does not have to be instantiated through GetInstance, but doing this prevents the need to create multiple instances 
	//of them -thus solving the performance issue.
	private static Dictionary<string, PopupWindow> _windowInstances = new Dictionary<string, PopupWindow>();
	
	/// <summary>
	/// An empty name returns null instead of a default window. Instances are cached per path and
	/// recreated if destroyed. The prefab's own flags control creation. A cached window of another
	/// type comes back as null.
	/// </summary>
	public static T GetInstance<T>(string windowName = "") where T: PopupWindow
	{
		if (string.IsNullOrEmpty(windowName))
		{
			return null;
		}
		
		if (!_windowInstances.ContainsKey(windowName))
		{
			_windowInstances.Add(windowName, null);
		}
		
		var window = _windowInstances[windowName];
		if(window == null)
		{
			var windowPrefab = (Resources.Load(windowName) as GameObject).GetComponent<T>();
			window = GUIManager.Instance.CreateGUIFromPrefab(windowPrefab, windowPrefab.getInactive, windowPrefab.dontDetstoyOnLoad);
			_windowInstances[windowName] = window;
		}
		
		return window as T;
	}
	
	public virtual void Init(params GameObject[] showObjects)
	{
		// Once SetButtonsCallback2 has set this flag, it stays set, and each Init clears every
		// button action before showing.
		if (_clearCBActions)
        {
            foreach (var button in buttons) 
            {
                button.ClearButtonAction();
            }
		}
		
		GUIManager.Instance.ShowPanel(gameObject);
	}
	
	public void SetButtonsCallback(params GameObject[] showObjects)
	{
		foreach (var button in buttons)
		{
			button.showObjects = showObjects;
		}
	}

    public void SetButtonsCallback2(Action onCloseAction, params GameObject[] showObjects)
    {
		_clearCBActions = true;
        foreach (var button in buttons) 
        {
            button.showObjects = showObjects;
            
            if (onCloseAction != null) 
            {	
                // Each call adds one more handler per button; only the clearing in Init removes
                // them.
                button.ButtonAction += (sender, e) => onCloseAction();
            }
        }
   }
}
