// Stand-in for NGUI's UIToggle: a checkbox, or a radio button within a group; a click flips it, a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();

    public static UIToggle current;

    /// <summary>Toggles of the same non-zero group are radio buttons: turning one on turns the others off.</summary>
    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] bool mIsActive = true;
    [System.NonSerialized] bool mStarted;

    /// <summary>Checked or not. Before Start it only sets the starting state; after, a change runs onChange.</summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { list.RemoveAll(t => t == null); if (!list.Contains(this)) list.Add(this); }

    void OnDisable() { list.Remove(this); }

    void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (var t in list.ToArray())
                if (t != this && t != null && t.group == group) t.Set(false);
        mIsActive = state;
        if (current == null)
        {
            var before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }
}
