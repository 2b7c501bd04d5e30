using UnityEngine;

/// <summary>
/// Blows the bodies inside its trigger zone along its right axis while it is on. A TouchTrigger
/// aimed at the machine switches it on or off during the run; every stop puts it back to isOn.
/// </summary>
public class BlowingMachine : MonoBehaviour
{
	public bool isOn;
	public float force = 10f;
	public ParticleSystem ps;

	private bool _on;

	void Start()
	{
		_SetOn(isOn);
	}

	public void ChangeStatus()
	{
		_SetOn(!_on);
	}

	void FixedUpdate()
	{
		if (MovableObjectScript.timescale == 0f && _on != isOn)
		{
			_SetOn(isOn);
		}
	}

	/// <summary>
	/// The zone may be a child collider when the machine's root has a rigidbody; the machine's own
	/// parts are never blown.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (MovableObjectScript.timescale == 1f && _on)
		{
			Rigidbody body = other.attachedRigidbody;
			if (body && !body.transform.IsChildOf(transform))
			{
				body.AddForce(transform.right * force);
			}
		}
	}

	private void _SetOn(bool on)
	{
		_on = on;
		if (ps != null)
		{
			ps.enableEmission = on;
		}
	}
}
