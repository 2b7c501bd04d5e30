using UnityEngine;

/// <summary>
/// A ball. The flags say whether guns catch it and sticky wheels hold it. While a wheel holds it,
/// followPoint is set and the ball is carried along with that point.
/// </summary>
public class BallScript : MonoBehaviour
{
	public bool interactionGun = true;
	public bool interactionStick = true;

	[HideInInspector]
	public Transform followPoint;

	void FixedUpdate()
	{
		if (followPoint)
		{
			// The wheel makes the ball dynamic again when it lets it go.
			rigidbody.isKinematic = true;
			transform.position = followPoint.position;
		}
	}
}
