/*
 * Holds a swing still until enough torque builds up, then lets it move on its hinge. While the
 * game runs, the rigidbody stays kinematic and torque from AddTorque is summed. When the sum
 * reaches maxTorqueAllowed, the swing is activated and becomes dynamic. Stopping the game clears
 * the activation and the sum.
 */
using UnityEngine;

public class Swing : MonoBehaviour
{
    public Transform rotationPoint;
    public bool activated = false;
	
	private float previoustime = 0.0f;
	private float torqueSum = 0.0f;
	public float maxTorqueAllowed = 2.0f;
	private int counter = 0;
	
	void Start()
	{
		if (GetComponent<refresingObject>())
			GetComponent<refresingObject>().Fixed = false;
			
		hingeJoint.anchor = rotationPoint.localPosition;
	}

	void FixedUpdate()
	{
		if (MovableObjectScript.timescale == 1f)
		{
			// previoustime is 0 only on the first running step, which is when the hinge anchor is
			// reset from rotationPoint.
			if (rigidbody != null)
			{
				// anchor prev pos
				if (previoustime == 0.0f)
					hingeJoint.anchor = rotationPoint.localPosition;
				
				if (!activated) // for disable balance property when rope connected || activated
				{
					rigidbody.isKinematic = true;
					
					CkeckBalance();
				}
			}
		}
		else
		{
			activated = false;
			torqueSum = 0.0f;
			counter = 0;
		}
			
		previoustime = MovableObjectScript.timescale;
	}
	
	private void CkeckBalance()
	{
		// The sum must reach the limit within one physics step. With a limit of 2, torques of 1.5
		// and 0.7 in the same step release the swing, but split across two steps the first sum is
		// cleared.
		if (Mathf.Abs(torqueSum) >= maxTorqueAllowed)
		{
			counter++;

			// counter is at least 1 right after the increment, so the first step over the limit
			// releases the swing.
			if (counter >= 1)
			{
				activated = true;
				rigidbody.isKinematic = false;
			}
		}
		else
		{
			torqueSum = 0.0f;
			counter = 0;
		}
	}
	
	void OnCollisionEnter(Collision collisionInfo)
	{
		OnCollisionStay(collisionInfo);
	}
		
	void OnCollisionStay(Collision collisionInfo)
	{
	}

	public void AddTorque(float torque)
	{
		torqueSum += torque;
	}
}
