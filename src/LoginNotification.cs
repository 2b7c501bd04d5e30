/*
 * Decides once per panel instance whether to show a login prompt to a logged-out player, using a
 * static level-load count.
 */
using UnityEngine;

public class LoginNotification: BaseNotificationPanel
{
	private static int _LevelLoadCounter = 0;
	
	public UILabel label;
	public UILabel labelLogin;
		
	private bool _showed;

	private static bool _IsLevelToShow(int level) 
	{
		return false;
	}
	
	protected override bool _NeedShowNotification()
	{
		if (!_showed) 
		{
			_showed = true;
			return !SocialMain.Instance.IsLoggedIn() && _IsLevelToShow(++_LevelLoadCounter);
		}		
		return false;
	}
}
