/*
 * Shows a single bonus-level message once per panel instance when the current level is room 1,
 * level 21. Only the confirm label is filled in.
 */
using UnityEngine;

public class SimpleNotification: BaseNotificationPanel
{
	public UILabel label;
	public UILabel labelYes;

	private bool _showed;

	protected override bool _NeedInstance() 
	{		
		LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;
		return curLevel != null && curLevel.NumRoom == 1 && curLevel.NumLevel == 21;
	}

	protected override bool _NeedShowNotification()
	{
		if (!_showed) 
		{
			// The flag is set before the level test, so a failed check is not retried.
			_showed = true;
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			if (curLevel != null && curLevel.NumRoom == 1 && curLevel.NumLevel == 21)
			{
				label.SetLocalizedText(Language.Get("bonus_level", "FUI_2"));
				labelYes.SetLocalizedText(Language.Get("common.yes"));
				return true;
			}
		}
		return false;
	}
}
