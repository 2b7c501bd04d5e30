/*
 * At normal timescale, multiplies the rigidbody's velocity and angular velocity by 0.9 on each
 * physics step; after ten steps about 35 percent remains.
 */
using UnityEngine;

public class friction : MonoBehaviour {

	public float k = 0.9f;
	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		
		
		if (MovableObjectScript.timescale == 1f) 
		{	
			base.rigidbody.velocity *= 0.9f;
			base.rigidbody.angularVelocity *= 0.9f;
		}

	}
}
