using UnityEngine;

/// <summary>
/// Kicks whatever touches it during the run: the other body gets an impulse of force along the
/// boot's up axis.
/// </summary>
public class Boot : MonoBehaviour
{
	public float force = 10f;

	void OnCollisionEnter(Collision collisionInfo)
	{
		if (MovableObjectScript.timescale == 1f)
		{
			_Kick(collisionInfo.rigidbody);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (MovableObjectScript.timescale == 1f)
		{
			_Kick(other.attachedRigidbody);
		}
	}

	private void _Kick(Rigidbody body)
	{
		// A boot inside a body (the pipe's boots) never kicks that body itself.
		if (body && !body.isKinematic && !transform.IsChildOf(body.transform))
		{
			body.AddForce(transform.up * force, ForceMode.Impulse);
		}
	}
}
