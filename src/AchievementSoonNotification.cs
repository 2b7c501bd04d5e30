/*
 * Offers a one-time notification naming an achievement whose next reward is still locked. It
 * appears on every eleventh level-complete count while a level is loaded. The check runs once per
 * panel instance because the flag is set before any condition is tested.
 */
using System;
using UnityEngine;

public class AchievementSoonNotification: BaseNotificationPanel
{
	public UILabel label;
	public UILabel labelYes;
	public UILabel labelNo;
	
	private string _link;
	private bool _showed;

	protected override bool _NeedInstance() 
	{		
		LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;
		return curLevel != null;
	}

	protected override bool _NeedShowNotification()
	{
		if (!_showed) 
		{
			_showed = true;
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			// Counter values 22 or 33 pass the modulo test and 23 does not. A counter of 0 also
			// passes.
			if (curLevel != null && (CatBed.LevelCompleteCounter % 11 == 0))
			{
				System.Collections.Generic.List<Achievement> unreceivedAchievementList = new System.Collections.Generic.List<Achievement>();
				
				foreach (System.Collections.Generic.KeyValuePair<AchievementType,Achievement> pair in Achieving.Instance)
				{
					unreceivedAchievementList.Add(pair.Value);
				}
				// Keeps achievements below level 3 whose present for their current level cannot
				// yet be selected in the customization kit.
				unreceivedAchievementList = unreceivedAchievementList.FindAll(x => x.Level < 3 && !CatCustomizationKit.Instance.GetItemByNameKey(x.PresentsKeys[x.Level]).Selectable());
				if (unreceivedAchievementList.Count > 0)
				{
					Achievement achievementForNotification = unreceivedAchievementList[UnityEngine.Random.Range(0,unreceivedAchievementList.Count)];
				
					label.SetLocalizedText(achievementForNotification.GetLocalizedSoonNotification());
					labelYes.SetLocalizedText(Language.Get("common.yes"));				
					return true;
				}
			}
		}		
		return false;
	}
}
