/*
 * Holds the global level numbers on which the invite notification may appear.
 */
using UnityEngine;

public class NotificationSettingsSO : ScriptableObject
{
	public int[] inviteLevels;
	
	public bool IsInviteLevel(int level)
	{
		foreach (int i in inviteLevels)
		{
			if (i == level)
				return true;
		}
		return false;
	}
}
