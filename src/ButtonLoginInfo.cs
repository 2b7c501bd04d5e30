/*
 * After the base click handling, opens the connect-to-Facebook popup dialog with a localized
 * message, no callback and no price.
 */
using UnityEngine;

public class ButtonLoginInfo : ButtonBase
{
    protected override void Act()
    {
        base.Act();

        PopupDialog popup = PopupDialog.GetInstance(GUIConst.CONNECT_TO_FB_POPUP);
		popup.Init(null, Language.Get("menu.login_info.facebook"), string.Empty, string.Empty, string.Empty, 0, hideObjects, 
            string.Empty, 
            string.Empty);
    }
}
