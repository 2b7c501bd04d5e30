/*
 * Starts a RopeCutter when something physical hits this object, and stops it when its time runs
 * out or the game stops. A hit records the start time, activates the cutter, plays the animation
 * and calls the cutter's Shoot. Update later clears the activation and freezes a flying harpoon.
 */
using UnityEngine;

public class RopeCutterTrigger : MonoBehaviour
{
	public RopeCutter cutter;
	
	public Animation anim;
	
	public bool mirrorRotateAble;
	public Transform mirrorRotatePart;
	
	public float duration = Mathf.Infinity;
	private float startTime = float.MinValue;
			
	void Start()
	{
		
	}
	
	void Update()
	{
		// With the default infinite duration, startTime plus duration is infinity, so the timeout
		// never fires while running and only a stop deactivates the cutter.
		if (((MovableObjectScript.timescale == 1f) && (Time.time > (startTime + duration))) ||
			(MovableObjectScript.timescale == 0f))
		{
			cutter.activated = false;
			
			if (cutter.isHarpoonArrow && !cutter.rigidbody.isKinematic)
			{
				cutter.rigidbody.isKinematic = true;
				
				Collider[] colliders = cutter.GetComponentsInChildren<Collider>();
				foreach (Collider col in colliders)
				{
					col.isTrigger = true;
				}
			}
		}
	}
		
	void OnCollisionEnter(Collision collisionInfo)
	{
		if (MovableObjectScript.timescale == 1f)
		{
			// Hits by rope links are ignored; a hit counts when it comes from a body with a
			// rigidbody or from a child of one.
			if (!cutter.activated 
				&& ((collisionInfo.rigidbody != null 
					&& !collisionInfo.gameObject.GetComponent<UltimateRopeLink>()) 
				|| (collisionInfo.transform.parent != null && collisionInfo.transform.parent.rigidbody != null)))
			{
				startTime = Time.time;
				cutter.activated = true;
				
				if (anim != null)
				{
					anim.Play(anim.clip.name);
				}

				cutter.Shoot();
			}
		}
	}
	
	void OnGameStop()
	{
		if (cutter != gameObject)
		{
			if (cutter.GetComponent<refresingObject>() != null)
				cutter.GetComponent<refresingObject>().OnGameStopMain();
		}
	}
	
	public void OnClickAndDrag()
	{
		
	}
}
