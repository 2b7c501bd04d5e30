/*
 * On room 1, level 10, when the platform settings provide a rate-page URL, shows a once-per-panel
 * prompt to rate the game. The URL is stored when the prompt is filled in. OpenURL closes the
 * panel before opening that stored URL.
 */
using UnityEngine;

public class LikeNotification: BaseNotificationPanel
{
    public static string FanPage = "https://facebook.com/ExampleFanPage";
	public UILabel label;
	public UILabel labelYes;
	public UILabel labelNo;
	
	private bool _showed = false;
	private string _link;

	protected override bool _NeedInstance() 
	{		
		LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;
		return curLevel != null && curLevel.NumRoom == 1 && ApplicationUtil.Instance.PlatformSettings.GetRatePageURL() != null && curLevel.NumLevel == 10;
	}
	
	protected override bool _NeedShowNotification()
	{
		if (!_showed) 
		{
			_showed = true;
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			if (curLevel != null && curLevel.NumRoom == 1 && ApplicationUtil.Instance.PlatformSettings.GetRatePageURL() != null && curLevel.NumLevel == 10)
			{
				// Stored so that OpenURL does not have to query the platform settings again.
				_link = ApplicationUtil.Instance.PlatformSettings.GetRatePageURL();
				label.SetLocalizedText(Language.Get("rate_the_game", "Social"));
				labelYes.SetLocalizedText(Language.Get("rate", "Social"));
				labelNo.SetLocalizedText(Language.Get("later", "Social"));
				return true;
			}
		}
		
		return false;
	}
	
	
	private void OpenURL() 
	{		
		HideNotification();		
		ApplicationUtil.OpenURL(_link);
		
	}
}
