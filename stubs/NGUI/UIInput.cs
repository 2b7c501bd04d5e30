// Stand-in for NGUI's UIInput: a text field whose label shows the typed value, or the default text when it is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;

    [SerializeField] string mValue = "";
    [SerializeField] string mDefaultText;

    /// <summary>The text shown while the field is empty; at first, the label's own text.</summary>
    public string defaultText
    {
        get { Init(); return mDefaultText; }
        set { Init(); mDefaultText = value ?? ""; UpdateLabel(); }
    }

    /// <summary>The typed text; setting it shows it in the label.</summary>
    public string value
    {
        get { return mValue; }
        set { Init(); mValue = value ?? ""; UpdateLabel(); }
    }

    void Awake() { Init(); }

    void Init()
    {
        if (mDefaultText == null && label != null) mDefaultText = label.text;
    }

    void UpdateLabel()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }
}
