using UnityEngine;

/// <summary>
/// Puts an object that moves while the game runs (a rope link, a harpoon arrow, a swing) back in
/// its pose when the game stops.
/// </summary>
public class refresingObject : MonoBehaviour
{
	/// <summary>
	/// True keeps the pose the object had at Start. False takes the pose again each time the game
	/// starts, for an object that is moved or turned before the run.
	/// </summary>
	public bool Fixed = true;

	private Vector3 _localPosition;
	private Quaternion _localRotation;
	private float _previousTimescale;

	void Start()
	{
		_KeepPose();
		_previousTimescale = MovableObjectScript.timescale;
	}

	void FixedUpdate()
	{
		// Scripts run before the bodies move in a step, so the pose is still the one of the stopped
		// game at the first step of a run.
		if (MovableObjectScript.timescale == 1f && _previousTimescale == 0f)
		{
			if (!Fixed)
			{
				_KeepPose();
			}
			if (rigidbody)
			{
				rigidbody.WakeUp();
			}
		}
		else if (MovableObjectScript.timescale == 0f && _previousTimescale == 1f)
		{
			OnGameStopMain();
		}
		// Between runs the object holds still.
		if (MovableObjectScript.timescale == 0f && rigidbody)
		{
			rigidbody.Sleep();
		}
		_previousTimescale = MovableObjectScript.timescale;
	}

	public void OnGameStopMain()
	{
		transform.localPosition = _localPosition;
		transform.localRotation = _localRotation;
		if (rigidbody)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}

	private void _KeepPose()
	{
		_localPosition = transform.localPosition;
		_localRotation = transform.localRotation;
	}
}
