// Stand-in for NGUI's UIButton (with this game's IsReallyEnabled): clicked while enabled, it runs its onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] bool mIsReallyEnabled = true;

    public bool IsReallyEnabled { get { return mIsReallyEnabled; } set { mIsReallyEnabled = value; } }

    /// <summary>Enabled, with an enabled collider if it has one.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            var c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled || !mIsReallyEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
