using UnityEngine;

/// <summary>
/// A window that GUIManager finds by its key. It registers on Awake and leaves the registry when
/// destroyed. While generateEvents is set, each OnEnable raises the "OnEnable" action.
/// </summary>
public class PanelBase : MBSimpleEventGenerator
{
    private const string ON_ENABLE_EVENT = "OnEnable";

    public string key;
    public bool generateEvents;

    void Awake()
    {
        GUIManager.Instance.RegisterWindow(this);
    }

    void OnEnable()
    {
        if (generateEvents)
        {
            _InvokeAction(ON_ENABLE_EVENT);
        }
    }

    void OnDestroy()
    {
        // A GUIManager that is already gone is not created again just to unregister.
        if (GUIManager.InstanceIsNotNull())
        {
            GUIManager.Instance.UnregisterWinwod(this);
        }
    }
}
