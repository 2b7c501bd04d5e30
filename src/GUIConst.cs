/*
 * Holds resource paths and names for GUI popups and windows, grouped as popup panels, dialogs,
 * social dialogs and a toaster, plus a few names without a path. GetGiftWindowName picks between
 * the two gift window variants by whether gifting to invitable friends is enabled.
 */
using UnityEngine;

public class GUIConst : MonoBehaviour
{

    //панели попапа
    public const string POPUP_BANK_NAME = "GUI/Popups/PopupBank";
    /// <summary>
    /// These paths are passed to the popup GetInstance calls, as ButtonOpenBank does with
    /// POPUP_BANK_NAME.
    /// </summary>
    public const string POPUP_APP_REQ_WINDOW_NAME = "GUI/Popups/AppReqWindow";
    public const string POPUP_GIFT_WINDOW_NAME = "GUI/Popups/GiftWindow";
    public const string POPUP_GIFT_WINDOW_NAME_NO_FILTERS = "GUI/Popups/GiftWindow_NoFilters";
    public static string GetGiftWindowName(bool isGiftingEnabledForInvitableFriends)
    {
        return isGiftingEnabledForInvitableFriends ? POPUP_GIFT_WINDOW_NAME : POPUP_GIFT_WINDOW_NAME_NO_FILTERS;
    }
    public const string POPUP_ACHIEVING_WINDOW_NAME = "GUI/Popups/AchievingWindow";
    public const string POPUP_SHOP_WINDOW_NAME = "GUI/Popups/ShopWindow";
    public const string POPUP_HELP_WINDOW = "GUI/Popups/PopupHelp";
    public const string POPUP_LICENSE_WINDOW = "GUI/Popups/PopupLicense";
    public const string POPUP_OPTIONS_WINDOW = "GUI/Popups/PopupOptions";
    public const string POPUP_WAITING = "GUI/Popups/WaitingPopup";

    //диалоговые окна
    public const string DEFAULT_POPUP_DIALOG = "GUI/Popups/DefaultPopupDialog";
    /// <summary>
    /// This is the dialog that ButtonUnlockNew opens to confirm a bonus level purchase.
    /// </summary>
    public const string BUY_POPUP_DIALOG = "GUI/Popups/BuyPopupDialog";
    public const string SIMPLE_POPUP_DIALOG = "GUI/Popups/SimplePopupDialog";
    public const string OVERLAY_POPUP_DIALOG = "GUI/Popups/OverlayPopupDialog";
    public const string DAILY_BONUS_POPUP_DIALOG = "GUI/Popups/DailyBonusPopupDialog";

    //диалоговые окна для social факторов
    public const string CONNECT_TO_FB_POPUP = "GUI/Popups/ConnectToFB";
    /// <summary>
    /// CONNECT_TO_FB_POPUP above is the one that ButtonLoginInfo opens.
    /// </summary>
    public const string NEED_LOGIN_POPUP = "GUI/Popups/PopupNeedLogin";

    //toaster
    public const string SALES_POPUP_DIALOG = "GUI/Popups/SalesPopupDialog";

    /// <summary>
    /// Unlike the popup constants above, these names carry no folder path.
    /// </summary>
    public const string EDITOR_SYSTEM = "EditorSystem";

    public const string MAIN_MENU = "MainMenu";

	public const string INVOLVEMENT_WINDOW = "InvolvementWindow";

    public const string DANCING_CATS_WINDOW = "DancingCats";
}
