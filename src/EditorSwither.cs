using System;
using UnityEngine;

/// <summary>
/// Switches the level screen from the editor panel to the involvement window: the shop, opened on
/// the first locked kit item that the filter picks. Closing the shop brings the editor panel back.
/// </summary>
public class EditorSwither : MonoBehaviour
{
    public void OpenInvolvementWindow(Predicate<CatItem> filter, bool ignoreFUI)
    {
        GameObject goEditor = GUIManager.Instance.GetWindow(GUIConst.EDITOR_SYSTEM).gameObject;
        GUIManager.Instance.HidePanel(goEditor);

        var shopWindow = PopupWindow.GetInstance<ShopWindow>(GUIConst.POPUP_SHOP_WINDOW_NAME);
        shopWindow.Init(ignoreFUI);
        shopWindow.SetButtonsCallback(goEditor);

        // With no locked item left, the shop stays as it opened.
        foreach (var pair in CatCustomizationKit.Instance)
        {
            if (!pair.Value.Selectable() && filter(pair.Value))
            {
                shopWindow.OpenSubWindow(pair.Value.NameKey);
                break;
            }
        }

        if (GoogleAnalyticsWrapper.instance)
        {
            GoogleAnalyticsWrapper.instance.LogScreen(ConstGA.SCREEN_INVOLVEMENT_SHOP);
        }
    }
}
