using UnityEngine;

/// <summary>
/// A balloon lifts its body while the game runs. A cutter bursts it: the balloon hides its model
/// and stops lifting until the game stops.
/// </summary>
public class Balloon : MonoBehaviour
{
	/// <summary>
	/// Upward force each physics step; 12 lifts a body of mass 1 against gravity.
	/// </summary>
	public float liftForce = 12f;
	public GameObject model;
	public AudioClip breakSound;

	private bool _broken;

	public bool isBroken()
	{
		return _broken;
	}

	public void Break()
	{
		_broken = true;
		if (model)
		{
			model.SetActive(false);
		}
		if (breakSound)
		{
			SoundUtil.Instance.PlaySound(breakSound, 1f);
		}
	}

	void FixedUpdate()
	{
		if (MovableObjectScript.timescale == 1f)
		{
			if (!_broken && rigidbody)
			{
				rigidbody.AddForce(Vector3.up * liftForce);
			}
		}
		else if (_broken)
		{
			_broken = false;
			if (model)
			{
				model.SetActive(true);
			}
		}
	}
}
