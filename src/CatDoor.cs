using UnityEngine;

/// <summary>
/// The hinged door the cats walk through. During a run it raises its event once, when it swings
/// open by openAngle degrees or more; each stop closes the count again.
/// </summary>
public class CatDoor : MonoBehaviour, IBaseEventGenerator
{
	public float openAngle = 45f;

	public event BaseEventHandler ActionDoorOpen;

	private bool _opened;

	public void SubscribeEventHandler(BaseEventHandler beh)
	{
		ActionDoorOpen += beh;
	}

	public void UnsubscribeEventHandler(BaseEventHandler beh)
	{
		ActionDoorOpen -= beh;
	}

	void FixedUpdate()
	{
		if (MovableObjectScript.timescale == 1f)
		{
			if (!_opened && hingeJoint && Mathf.Abs(hingeJoint.angle) >= openAngle)
			{
				_opened = true;
				if (ActionDoorOpen != null)
				{
					ActionDoorOpen(this, null);
				}
			}
		}
		else
		{
			_opened = false;
		}
	}
}
