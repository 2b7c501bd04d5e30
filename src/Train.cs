/*
 * Moves a train's dynamic part back and forth along its local Z axis between startZ and endZ while
 * the game runs. moveForward chooses the direction, and TrainTrigger flips it. Stopping the game
 * sets the direction back to forward.
 */
using UnityEngine;

public class Train : MonoBehaviour, IConfigurableComponent
{
	public GameObject dynamicPart;
	
	public bool moveForward;
	
	public float startZ = 2.25f;
	public float endZ = -0.75f;
	public float velocity = 0.3f;
	
	void Start()
	{
		dynamicPart.transform.localPosition = new Vector3(dynamicPart.transform.localPosition.x,
		                                                  dynamicPart.transform.localPosition.y,
		                                                  startZ);
	}
	
	void FixedUpdate()
	{
		if (MovableObjectScript.timescale == 1f)
		{
			if (moveForward)
			{
				// Moving forward raises Z toward startZ; with the defaults the part travels 3
				// units at 0.3 per second, about 10 seconds.
				if (dynamicPart.transform.localPosition.z < startZ)
				{
					// Each step is velocity times the fixed step, such as 0.3 × 0.02 = 0.006, so
					// the last step may pass the bound slightly.
					dynamicPart.transform.localPosition = new Vector3(dynamicPart.transform.localPosition.x,
				                                                      dynamicPart.transform.localPosition.y,
				                                                      dynamicPart.transform.localPosition.z + velocity * Time.fixedDeltaTime);
				}
			}
			else
			{
				if (dynamicPart.transform.localPosition.z > endZ)
				{
					dynamicPart.transform.localPosition = new Vector3(dynamicPart.transform.localPosition.x,
				                                                      dynamicPart.transform.localPosition.y,
				                                                      dynamicPart.transform.localPosition.z - velocity * Time.fixedDeltaTime);
				}
			}
		}
		
		if (MovableObjectScript.timescale == 0f)
		{
			// Only the direction resets here; the position is set to startZ only in Start.
			moveForward = true;
		}
	}

	public void LoadParams(SettingsList sl)
	{
		float value;
		
		if (sl.TryGetFloatValue("trainStart", out value))
		{
			startZ = value;
		}
		
		if (sl.TryGetFloatValue("trainFinish", out value))
		{
			endZ = value;
		}
		
		if (sl.TryGetFloatValue("trainV", out value))
		{
			velocity = value;
		}
	}
}
