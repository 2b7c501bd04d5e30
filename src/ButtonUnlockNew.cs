/*
 * Opens a buy dialog for unlocking a room's bonus level, priced from the internal cost table, and
 * hands the dialog the stored confirmation callback and objects. SetCallbackAction must run before
 * the click; otherwise the room is 0 and the callback is null.
 */
using UnityEngine;
using System;

public class ButtonUnlockNew : ButtonBase
{
	int _nRoom;
    Action<bool> _confirmAction;
    GameObject[] _showObjects2;

    public void SetCallbackAction(int nRoom, Action<bool> confrimAction, GameObject[] showObjects2)
    {
        _nRoom = nRoom;
        _confirmAction = confrimAction;
        _showObjects2 = showObjects2;
    }

	protected override void Act()
	{
		base.Act();
		PopupDialog popup = PopupDialog.GetInstance(GUIConst.BUY_POPUP_DIALOG);
        int stars = InternalCosts.instance.GetBonusLevelCost(new Level(_nRoom, 1, true));
        // The room number is appended to the dialog's id string, so each room's unlock gets its
        // own id.
        popup.Init(_confirmAction, Language.Get("hall.buy_bonus_level"), string.Empty, string.Empty,
            string.Empty, stars, _showObjects2,
            "unlock_bonus_level_" + _nRoom,
            string.Empty);
        
	}

}
