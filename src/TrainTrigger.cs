/*
 * Reverses the train on a collision and swings a barrier part around rotatePoint about the Z axis.
 * The barrier opens up to 90 degrees while the train moves against isForwardOpen, and closes to 0
 * otherwise.
 */
using UnityEngine;

public class TrainTrigger : MonoBehaviour
{
	public Train train;
	public GameObject dynamicPart;
	public Transform rotatePoint;
	
	public bool isForwardOpen = true;
	
	public float angleVelocity = 45;
	
	void OnCollisionEnter(Collision collision)
	{
		// The direction flips only when it matches isForwardOpen, so repeated hits do not flip it
		// back.
		if (isForwardOpen == train.moveForward)
		{
			train.moveForward = !train.moveForward;
		}
	}
	
	void Update()
	{
		if (MovableObjectScript.timescale == 1f && train)
		{
			float needAngle = dynamicPart.transform.rotation.eulerAngles.z;
			
			if (isForwardOpen != train.moveForward)
			{
				needAngle = Mathf.Min(needAngle + Time.deltaTime * angleVelocity, 90.0f);
			}
			else
			{
				needAngle = Mathf.Max(needAngle - Time.deltaTime * angleVelocity, 0.0f);
				
				// eulerAngles reads 0 to 360, so a slight pass below 0 shows as nearly 360; any
				// value above 180 is treated as closed.
				if (needAngle > 180)
				{
					needAngle = 0.0f;
				}
			}

			// Rotates by the difference between the wanted and current angle. At angle 10, 45
			// degrees per second and a 0.1 s frame, the barrier opens to 14.5, turning 4.5
			// degrees.
			dynamicPart.transform.RotateAround(rotatePoint.position, Vector3.forward, needAngle - dynamicPart.transform.rotation.eulerAngles.z);
		}
	}
}
