using UnityEngine;

/// <summary>
/// A level object that turns about z around rotatePoint during the run, at angularVelocity
/// degrees a second, once freezeDuration seconds of the run have passed. When the run stops it is
/// put back as it was when the run started.
/// </summary>
public abstract class RotatingObject : MonoBehaviour
{
	public Transform rotatePoint;
	public float angularVelocity;
	public float radius;
	public float freezeDuration;

	private float _runTime;
	private float _previousTimescale;
	private Vector3 _startPosition;
	private Quaternion _startRotation;

	protected virtual void FixedUpdate()
	{
		if (MovableObjectScript.timescale == 1f)
		{
			if (_previousTimescale != 1f)
			{
				_runTime = 0f;
				_startPosition = transform.localPosition;
				_startRotation = transform.localRotation;
			}

			_runTime += Time.fixedDeltaTime;
			if (_runTime > freezeDuration)
			{
				Vector3 pivot = rotatePoint ? rotatePoint.position : transform.position;
				transform.RotateAround(pivot, Vector3.forward, angularVelocity * Time.fixedDeltaTime);
			}
		}
		else if (_previousTimescale == 1f)
		{
			transform.localPosition = _startPosition;
			transform.localRotation = _startRotation;
		}

		_previousTimescale = MovableObjectScript.timescale;
	}
}
