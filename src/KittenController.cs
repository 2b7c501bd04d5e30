/*
 * Drives the in-level kitten with a CharacterController on each physics step. The kitten walks or
 * runs along x, is pushed down to stay grounded, and can walk back to its start x, where it stops.
 * Setting IsRun to true raises ActionKittenRun, and Current points to the most recently awakened
 * instance.
 */
using UnityEngine;

public class KittenController : MonoBehaviour, IBaseEventGenerator
{	
	public event BaseEventHandler ActionKittenRun;
	
	public static KittenController Current { get; private set; }
	
	public GameObject model;
	public bool moveBack = false;
	public float startX;
	
	public float speed = 0.05f;
	public float runSpeed = 0.06f; 

	bool isRun = true;
	public bool IsRun {
		get
		{
			return isRun;
		}
		set
		{
			isRun = value;
			// The event fires on every assignment of true, even when IsRun was already true.
			if (isRun)
			{
				if (ActionKittenRun != null)
				{	
					ActionKittenRun(this, null);			
				}
			}
		}
	}
	
	public void SubscribeEventHandler (BaseEventHandler beh)
	{
		ActionKittenRun += beh;		
	}
	
	public void UnsubscribeEventHandler(BaseEventHandler beh)
	{
		ActionKittenRun -= beh;	
	}

	void Awake() 
	{
		Current = this;	
	}

	void Start () {
		startX = transform.position.x;
		model.GetComponent<Animation>().PlayQueued ("stand");
	}
	
	void FixedUpdate () {
		
		// The x check is nested inside the timescale check, so velocity is zeroed only at normal
		// timescale with a positive x.
		if (MovableObjectScript.timescale == 1f) 
			if (transform.position.x > 0) {
				rigidbody.velocity = Vector3.zero;
		}
		
	
		transform.position = new Vector3 (transform.position.x, transform.position.y, 3.5f);
		model.GetComponent<Animation>().Play (IsRun ? "run" : "walk");
		
		float mz = moveBack ? 1f : -1f;
		
		// With the default values, running forward moves -0.06 along x per step and walking moves
		// -0.05.
		GetComponent<CharacterController>().Move (new Vector3 (mz*(IsRun ? runSpeed : speed), 0, 0));
		GetComponent<CharacterController>().Move (new Vector3 (0, -0.9f, 0));
		
		if (moveBack) 
		{
			if (transform.position.x > startX) 
			{
				model.GetComponent<Animation>().PlayQueued ("stand");
				this.enabled = false;
			}
		}
	}

	void OnGameStop()
	{
		IsRun = true;
	}
	
	public void MoveBack(bool moveBack = true)
	{
		this.moveBack = moveBack;
	}

	void OnControllerColliderHit(ControllerColliderHit hit) 
	{
		 // Only contacts more than 0.05 below the pivot tilt the kitten to the touched object's
		 // rotation.
		 if (hit.point.y < transform.position.y - 0.05f)
		{
			transform.rotation = hit.gameObject.transform.rotation;
		}
	}
}
