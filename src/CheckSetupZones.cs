using UnityEngine;

/// <summary>
/// Makes an object that the player places count as overlapping unless it stands inside a setup
/// zone. It applies only in a room that has setup zones.
/// </summary>
public class CheckSetupZones : MonoBehaviour
{
	public bool IsEnabled
	{
		get
		{
			if (!enabled)
				return false;

			MovableObjectScript mos = GetComponent<MovableObjectScript>();
			if (mos != null && mos.Fixed)
				return false;

			return FindObjectsOfType(typeof(SetupZone)).Length > 0;
		}
	}
}
