/*
 * While the game runs, passes trigger enter and exit events to the root object, and on a collision
 * toggles the assigned BlowingMachine. The used flag blocks further toggles until the game stops.
 */
using UnityEngine;

public class TouchTrigger : MonoBehaviour
{
	public bool activte;
	public BlowingMachine aim;
	
	public bool effects;
	
	private bool used;
	
	void Start()
	{
		
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (MovableObjectScript.timescale == 1f)
		{
			transform.root.gameObject.SendMessage("OnChildTriggerEnter", collider, SendMessageOptions.DontRequireReceiver);
			// Trigger events also set used, so after one of them a collision no longer toggles the
			// machine in this run.
			used = true;
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (MovableObjectScript.timescale == 1f)
		{
			transform.root.gameObject.SendMessage("OnChildTriggerExit", collider, SendMessageOptions.DontRequireReceiver);
			used = true;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (!used && (MovableObjectScript.timescale == 1))
		{
			if (aim)	aim.ChangeStatus();
			used = true;
		}
	}
	
	void Update()
	{
		if (MovableObjectScript.timescale == 0f)
			used = false;
	}
}
