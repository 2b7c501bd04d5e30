using UnityEngine;

/// <summary>
/// An area of the room, given by its collider, where the player's objects may be set up.
/// </summary>
public class SetupZone : MonoBehaviour
{
	/// <summary>
	/// True when every solid collider of the checked object lies inside the zone (on the room
	/// plane).
	/// </summary>
	public bool IsInZone(CheckSetupZones checker)
	{
		if (!collider)
			return false;

		Vector2[] zone = PhysicsUtil.Instance.GetVerts(collider);
		foreach (Collider col in checker.GetComponentsInChildren<Collider>())
		{
			if (!col.isTrigger && !PhysicsUtil.Instance.IsInside(PhysicsUtil.Instance.GetVerts(col), zone))
				return false;
		}
		return true;
	}
}
