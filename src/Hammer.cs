// This script change anchor of hinge if hinge is enabled

using UnityEngine;

public class Hammer : MonoBehaviour, IConfigurableComponent {
	
	public Transform rotationPoint;
	public bool activated = false;
	private float previoustime = 0;
	// Use this for initialization
	void Start () {
		// Puts the hinge anchor at rotationPoint so the hammer swings about it.
		if (GetComponent<HingeJoint>() != null)
			GetComponent<HingeJoint>().anchor = rotationPoint.localPosition;
	}
	
	void FixedUpdate() {
		if (MovableObjectScript.timescale == 1f) {
			if (rigidbody != null) {
				// Re-applies the anchor on the first step after one that ran with timescale 0,
				// which is when play resumes.
				if (previoustime == 0 && GetComponent<HingeJoint>() != null)
					GetComponent<HingeJoint>().anchor = rotationPoint.localPosition;
				// Stays asleep during play until a collision sets activated, and OnGameStop clears
				// it again.
				if (!activated) {
					rigidbody.Sleep();
				}
			}
		}
		previoustime = MovableObjectScript.timescale;
	}
	
	private void OnGameStop() {
		activated = false;
	}
	
	void OnCollisionEnter(Collision collision) {
		if (MovableObjectScript.timescale == 1f) {
			activated = true;
			rigidbody.WakeUp();
		}
	}

	public void LoadParams(SettingsList sl) {
		if (rigidbody){
			float f;
			if (sl.TryGetFloatValue("hammerDrag", out f)){
				// One value sets both the linear and the angular drag.
				rigidbody.drag = f;
				rigidbody.angularDrag = f;
			}
			if (sl.TryGetFloatValue("hammerMass", out f)){
				rigidbody.mass = f;
			}
		}
	}
}
