/*
 * Base class for in-game notification panels. A caller first asks NeedInstance whether to place
 * the panel, then calls NextNotification once the panel is on the scene. When the subclass
 * condition holds, NextNotification shows the panel and hides the listed panels. HideNotification
 * reverses that and fires the one-shot callback.
 */
using UnityEngine;

public class BaseNotificationPanel : MonoBehaviour
{
	public GameObject[] hideObjects;
	public ButtonBase buttonCallback;
	public System.Action callback;
	
	public bool NeedInstance()
	{		
		return !GUIManager.Instance.IsUIObjectOnScene(gameObject) && _NeedInstance();
	}

	protected virtual bool _NeedInstance() {
		return true;
	}
	
	protected virtual bool _NeedShowNotification() {
		return true;
	}
		
	public bool NextNotification() 
	{		
		bool isNeedNotification = GUIManager.Instance.IsUIObjectOnScene(gameObject) && _NeedShowNotification();
		if (isNeedNotification)
		{
			_ShowNotification();
		}
		return isNeedNotification;
	}

    protected virtual void _ShowNotification()
    {
		GUIManager.Instance.ShowPanel(gameObject);
		foreach (GameObject hideObject in hideObjects)
		{
			UIPanel pan = (UIPanel) hideObject.GetComponent(typeof(UIPanel));
			GUIManager.Instance.HidePanel(hideObject);
		}
    }
	
	public void HideNotification()
	{
		GUIManager.Instance.HidePanel(gameObject);
		foreach (GameObject hideObject in hideObjects)
		{
			GUIManager.Instance.ShowPanel(hideObject);
		}
		
		if (callback != null) {
			// The callback is cleared before it runs, so it fires once, and a callback that
			// assigns a new callback does not have it wiped afterwards.
			System.Action tmpCallback = callback;
			callback = null;
			tmpCallback ();
		}
	}
}
