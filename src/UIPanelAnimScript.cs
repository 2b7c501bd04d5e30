/*
 * Fades a UIPanel's alpha in or out after an optional delay. Init enables the component, and
 * Update sets alpha each frame until the duration passes, then disables itself and invokes the
 * callback once. Loading a level cancels the callback and hides the object.
 */
using UnityEngine;

public class UIPanelAnimScript : MonoBehaviour
{
	public bool show;
	public float duration;
	private float _startTime;

	private UIPanel _cachedPanel;
	private System.Action callback;

	private float _startAlpha = 1.0f;

	public void Init (bool show, float duration, System.Action callback, float startDelay = 0)
	{
		this.duration = duration;
		this.show = show;
		this.callback = callback;
        enabled = true;
        _startTime = Time.time + startDelay;
        
		_cachedPanel = GetComponent<UIPanel>();
		// The starting alpha caps a fade-out, so it never brightens the panel first.
		_startAlpha = _cachedPanel.alpha;
	}
	void Update ()
	{
		if (_cachedPanel && (Time.time > _startTime))
		{
			// Showing goes 0 to 1 and hiding 1 to 0 over the duration. Halfway through a 0.5 s
			// fade-in, alpha is 0.5.
			float alpha = show ? Mathf.InverseLerp(_startTime, _startTime + duration, Time.time) : Mathf.InverseLerp(_startTime + duration, _startTime, Time.time);
			// Alpha never drops below 0.01.
			_cachedPanel.alpha = Mathf.Max(alpha, 0.01f);
		    if (!show)
		    {
		        _cachedPanel.alpha = Mathf.Min(_cachedPanel.alpha, _startAlpha);
		    }
		}

		// Runs even while the delay is pending, so with zero duration the callback fires on the
		// first Update after the start time.
		if (Time.time > _startTime + duration)
		{
			this.enabled = false;
			if(callback != null)
			{
				callback();
			}
		}
		
	}

    private void OnLevelWasLoaded(int level)
    {
        _Reset();
    }

    /// <summary>
    /// Drops the callback so it cannot run after the scene change, then disables the component and
    /// deactivates the object.
    /// </summary>
    private void _Reset()
    {
        callback = null;

        if(_cachedPanel)
        {
            _cachedPanel.showHideState = UIPanel.PanelShowHideState.None;
        }

        enabled = false;

        NGUITools.SetActive(gameObject, false);
    }
}
