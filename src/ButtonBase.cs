/*
 * Handles clicks for menu buttons. A click must pass a routine check and an enabled check, then
 * Act runs, in order, the sound, analytics, shown panels, listeners, popup, hidden panels, level
 * load and receiver message. Four flags (enabled, enabled by FUI, FUI bypass, locked) combine into
 * one effective state, and changing any of them refreshes the image, the scale effect and the
 * label styles. Subclasses override Act or UpdateImage to change what a click does or how the
 * button looks.
 */
using UnityEngine;

public class ButtonBase : MonoBehaviour
{
    public int nLevelLoad = -1;
    public string sLevelLoad;
    public string sMethodName = "OnConfirm";
    public GameObject goEventReciever;
    public GameObject[] showObjects;
    public GameObject[] hideObjects;
    public string popupWindowName;
    public AchievementNotificationPanel achNotificationPanel;
    public GameObject notificationPanelHide;
    public BaseNotificationPanel[] notificationPanels;
    public string gaScreen;
    public string gaEventCategory;
    public string gaEventAction;
    public string gaEventLabel = string.Empty;
    public long gaEventValue;
    public string LogScreenTitle;
    public string LogScreenCat;
    public string LogScreenAction;
    public AudioClip audioClip;

    private UIButton _imageButton;
    public UIButton ImageButton
    {
        get
        {
            // The component is cached on first read, and Unity's null check makes it look up again
            // if the component has been destroyed.
            if (!_imageButton)
            {
                _imageButton = GetComponent<UIButton>();
            }
            return _imageButton;
        }
    }

    private GUIStyleM[] _labelStyles;
    public GUIStyleM[] LabelStyles
    {
        get
        {
            if (_labelStyles == null)
            {
                // Read only once, so label styles added to children afterwards are not restyled.
                _labelStyles = GetComponentsInChildren<GUIStyleM>();
            }
            return _labelStyles;
        }
    }

    private bool _isEnabledByFUI = true;
    public bool IsEnabledByFUI
    {
        get { return _isEnabledByFUI; }
        set
        {
            // Each of these setters refreshes visuals only when the value actually changes, so
            // setting the same value again does nothing.
            if (_isEnabledByFUI != value)
            {
                _isEnabledByFUI = value;
                UpdateImage();
                UpdateComponents();
            }
        }
    }

    private bool _ignoreFUIBlock;
    public bool IgnoreFUIBlock
    {
        get { return _ignoreFUIBlock; }
        set
        {
            if (_ignoreFUIBlock != value)
            {
                _ignoreFUIBlock = value;
                UpdateImage();
                UpdateComponents();
            }
        }
    }

    private bool _isLocked;
    
    public bool IsLocked
    {
        get { return _isLocked; }
        set
        {
            if (_isLocked != value)
            {
                _isLocked = value;
                UpdateImage();
                UpdateComponents();
            }
        }
    }

    private bool _isEnabled = true;
    
    public bool IsEnabled
    {
        get { return _isEnabled; }
        set
        {
            if (_isEnabled != value)
            {
                _isEnabled = value;
                UpdateImage();
                UpdateComponents();
            }
        }
    }

    protected bool _IsReallyEnabled
    {
        // The button is effectively enabled when it is enabled, not locked, and either enabled by
        // FUI or set to ignore the FUI block. For example, IsEnabledByFUI false with
        // IgnoreFUIBlock true still counts as enabled.
        get { return _isEnabled && (_ignoreFUIBlock || _isEnabledByFUI) && !_isLocked; }
    }

    public bool IsReallyEnabled()
    {
        return _IsReallyEnabled;
    }

    public event ButtonEventHandler ButtonAction;

    /// <summary>
    /// Listeners receive this button as sender, and Act raises the event with null arguments.
    /// </summary>
    public void InvokeButtonAction(ButtonEventsArgs e)
    {
        if (ButtonAction != null)
        {
            ButtonAction(this, e);
        }
    }

    public void ClearButtonAction()
    {
        ButtonAction = null;
    }

    /// <summary>
    /// Simulates a click through the same gating as OnClick, and passing true lets it run while GUI
    /// routines are active.
    /// </summary>
    public void InitClick(bool ignoreActiveRoutines = false)
    {
        ActCommon(ignoreActiveRoutines);
    }

    public virtual void PlayButtonSound()
    {
        if (audioClip)
        {
            SoundUtil.Instance.PlaySound(audioClip);
        }
        else
        {
            SoundUtil.Instance.PlayDefaultButtonSound();
        }
    }

    protected void OnClick()
    {
        ActCommon();
    }

    protected void ActCommon(bool ignoreActiveRoutines = false)
    {
        // Clicks are dropped while the GUI manager reports active routines, and are ignored when
        // the button is effectively disabled.
        if (!ignoreActiveRoutines && GUIManager.Instance.IsRoutinesActive())
        {
            return;
        }

        if (_IsReallyEnabled)
        {
            Act();
        }
    }

    protected virtual void Act()
    {
        PlayButtonSound();
        if (GoogleAnalyticsWrapper.instance)
        {
            if (!string.IsNullOrEmpty(gaScreen))
            {
                GoogleAnalyticsWrapper.instance.LogScreen(gaScreen);
            }
            if (!string.IsNullOrEmpty(gaEventCategory) && !string.IsNullOrEmpty(gaEventAction))
            {
                GoogleAnalyticsWrapper.instance.LogEvent(gaEventCategory, gaEventAction, gaEventLabel, gaEventValue);
            }
        }

        // Panels are shown before listeners run and hidden after the popup is created, and the
        // popup receives hideObjects for its button callbacks.
        if (showObjects != null)
        {
            foreach (var item in showObjects)
            {
                GUIManager.Instance.ShowPanel(item);
            }
        }
        
        InvokeButtonAction(null);

        if (!string.IsNullOrEmpty(popupWindowName))
        {
            var popup = PopupWindow.GetInstance<PopupWindow>(popupWindowName);
            popup.SetButtonsCallback(hideObjects);
            popup.Init();
        }

        if (hideObjects != null)
        {
            foreach (var item in hideObjects)
            {
                GUIManager.Instance.HidePanel(item);
            }
        }

        // A non-negative level index takes precedence over the level name, and the name branch
        // also logs the name as an analytics screen.
        if (nLevelLoad >= 0)
        {
            ApplicationUtil.Instance.LoadLevelAsync(nLevelLoad);
        }
        else if (sLevelLoad.Length > 0)
        {
            if (GoogleAnalyticsWrapper.instance)
            {
                GoogleAnalyticsWrapper.instance.LogScreen(sLevelLoad);
            }
            ApplicationUtil.Instance.LoadLevelAsync(sLevelLoad, false, true);
        }

        if (goEventReciever && !string.IsNullOrEmpty(sMethodName))
        {
            goEventReciever.SendMessage(sMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void UpdateComponents()
    {
        var tmp = GetComponent<UIButtonScale>();
        if (tmp)
        {
            tmp.enabled = _IsReallyEnabled;
        }
        // Each style receives true when the button is effectively disabled.
        foreach (var item in LabelStyles)
        {
            item.ChangeStyle(!_IsReallyEnabled);
        }
    }

    protected virtual void UpdateImage()
    {
        // Passes the effective state to the attached UIButton, if there is one.
        if (ImageButton)
        {
            ImageButton.IsReallyEnabled = _IsReallyEnabled;
        }
    }
}
