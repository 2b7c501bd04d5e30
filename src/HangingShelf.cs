/*
 * Drops a shelf once both of its supporting ropes have broken. During play, FixedUpdate rotates
 * dynamicPart about the x axis through rotationPoint at fallSpeed degrees per second until its
 * tilt reaches maxAngle. LoadParams sets the fall speed and applies rope settings to every
 * RopeGenerator among the children.
 */
using UnityEngine;

public class HangingShelf : MonoBehaviour, IConfigurableComponent {
	public RopeGenerator ropeLeft;
	public RopeGenerator ropeRight;
	public float fallSpeed = 60;
	public GameObject dynamicPart;
	public Transform rotationPoint;
	private RigidbodyConstraints rigConst;
	public float maxAngle = 90;
	private float previoustime = 0;
	// Use this for initialization
	void Start () {
		rigConst = dynamicPart.rigidbody.constraints;
		if (GetComponent<HingeJoint>() != null)
			GetComponent<HingeJoint>().anchor = rotationPoint.localPosition;
	}
	
	void FixedUpdate() {
		if (MovableObjectScript.timescale == 1) {
			if (ropeLeft.breaked && ropeRight.breaked) {
				float angle = dynamicPart.transform.eulerAngles.x;
				// eulerAngles.x lies in 0 to 360, so taking the smaller of angle and 360 - angle
				// gives the tilt either way; 350 counts as 10.
				if (Mathf.Min(360-angle, angle) < maxAngle)
					dynamicPart.transform.RotateAround(rotationPoint.position, Vector3.right, Time.fixedDeltaTime * fallSpeed);
			}
		}
		previoustime = MovableObjectScript.timescale;
	}

	public void LoadParams(SettingsList sl) {
		float f;
		// Shelf falling speed
		if (sl.TryGetFloatValue("shelf16FallSpeed", out f)) {
			fallSpeed = f;
		}

		RopeGenerator[] ropes = GetComponentsInChildren<RopeGenerator>();

		if  (ropes.Length > 0){
			int i;
			// Shelf number of ropes links
			if (sl.TryGetIntValue("shelf16RopeLinks", out i)) {
				foreach(RopeGenerator rope in ropes) {
					rope.numLinks = i;
					rope.maxNumLink  = i;
					rope.minNumLink  = i;
				}
			}
			// Shelf rope links mass
			if (sl.TryGetFloatValue("shelf16RopeBreakPointMass", out f)) {
				foreach(RopeGenerator rope in ropes) {
					rope.breakPointMass = f;
				}
			}
		}
	}
}
