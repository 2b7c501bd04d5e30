/*
 * Shows icons linking to this game on other platforms, then lays the visible ones out in a centred
 * row with a background sprite stretched across them. The icon for the current platform is hidden,
 * and so is any platform without a URL. URLs come from a cross-promo dictionary cached on
 * ApplicationUtil. An instance that wakes with no cache requests the data and fills it in the
 * callback; OnEnable reuses the cache once it exists. A charity label is localized on wake and on
 * every enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossPlatformIcons : MonoBehaviour
{

    public UIWidget iconSteam;
    public UIWidget iconAppStore;
    public UIWidget iconGooglePlay;
    public UIWidget iconFBCanvas;
    public UIWidget spriteBack;
    public UILabel labelCharity;
    public Animation animCrossPromo;
    public float offset;
    private List<UIWidget> _icons;

    void Awake()
    {
        if (ApplicationUtil.Instance.CrossPromo == null)
        {
            // The fetch is asynchronous; icons are shown from _OnCrossPromoDataGet when it
            // returns.
            ArenaConnect.Instance.GetAppGameData("cross_promo", _OnCrossPromoDataGet);
        }

        labelCharity.SetLocalizedText(Language.Get(ApplicationUtil.Instance.PlatformSettings.GetCharityTextKey()));
    }

    void OnEnable()
    {
        if (ApplicationUtil.Instance.CrossPromo != null)
        {
            _ShowCrossPlatformIcons();
        }
        labelCharity.SetLocalizedText(Language.Get(ApplicationUtil.Instance.PlatformSettings.GetCharityTextKey()));
    }

    void _OnCrossPromoDataGet(object data)
    {
        Dictionary<string, object> dataDict = data as Dictionary<string, object>;
        Dictionary<string, string> ret = new Dictionary<string, string>();
        // A response that is not a dictionary still stores an empty dictionary, so later Awake
        // calls do not fetch again and every icon stays hidden.
        if (dataDict != null)
        {
            foreach (KeyValuePair<string, object> pair in dataDict)
            {
                ret.Add(pair.Key, pair.Value.ToString());
            }
        }
        ApplicationUtil.Instance.CrossPromo = ret;
        _ShowCrossPlatformIcons();
    }

    void _SetActiveIcon(UIWidget widget, string id)
    {
        string platformId = ApplicationUtil.Instance.PlatformSettings.GetPlatformId();
        string id_url = string.Empty;
        ApplicationUtil.Instance.CrossPromo.TryGetValue(id, out id_url);
        // An icon shows only when its id differs from the current platform id and has a non-empty
        // URL; that URL then goes to the icon's ButtonOpenURL.
        bool active = !id.Equals(platformId) && !string.IsNullOrEmpty(id_url);
        NGUITools.SetActive(widget.gameObject, active);
        if (active)
        {
            widget.GetComponent<ButtonOpenURL>().url = id_url;
        }
    }

    void _ShowCrossPlatformIcons()
    {
        _SetActiveIcon(iconSteam, "steam");
        _SetActiveIcon(iconAppStore, "ios");
        _SetActiveIcon(iconGooglePlay, "android");
        _SetActiveIcon(iconFBCanvas, "facebook");
        // Only icons left active above are laid out, in the fixed order Steam, App Store, Google
        // Play, Facebook canvas.
        _icons =  new List<UIWidget>(new UIWidget[]{ iconSteam, iconAppStore, iconGooglePlay, iconFBCanvas}).FindAll(x => NGUITools.GetActive(x.gameObject));

        if (_icons.Count == 0)
        {
            return;
        }

        try
        {
            float totalDimension = 0;
            foreach (UIWidget widget in _icons)
            {
                totalDimension += widget.width + offset;
            }
            // X starts at one offset minus half the total width, and each icon advances by its
            // width plus offset; e.g. two 100-wide icons with offset 10 give total 220, so x =
            // -100 and then 10.
            int currentPosition = Mathf.RoundToInt(offset - totalDimension * .5f);
            foreach (UIWidget widget in _icons)
            {
                Vector3 pos = widget.GetComponent<Transform>().localPosition;
                pos.x = currentPosition;
                widget.GetComponent<Transform>().localPosition = pos;
                currentPosition += Mathf.RoundToInt(widget.width + offset);
            }
            // The background's left anchor goes to the first icon and its right anchor to the
            // last, so it spans the row; resetting and updating the anchors applies the change
            // now.
            spriteBack.leftAnchor.target = _icons[0].GetComponent<Transform>();
            spriteBack.rightAnchor.target = _icons[_icons.Count - 1].GetComponent<Transform>();
            spriteBack.ResetAnchors();
            spriteBack.UpdateAnchors();
        }
        catch (System.Exception e)
        {
            // Layout errors are logged and swallowed, so the promo animation below still plays.
            GUILog.AddLine("cross_promo", "error = " + e.Message);
            GUILog.AddLine("cross_promo", "stack trace = " + e.StackTrace);
        }
        
        animCrossPromo.enabled = true;
        animCrossPromo.Play();
    }
}
