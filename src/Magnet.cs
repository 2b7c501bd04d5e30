using UnityEngine;

/// <summary>
/// The magnet applies force and torque to every MagneticObject in range, with the opposite force on
/// itself. It latches with a FixedJoint once an object is close and aligned.
/// </summary>
public class Magnet : MonoBehaviour, IConfigurableComponent {
	public float range;
	public Transform magnetPoint;
	// maximum force
	public float Force;

	public float attachDistance = 0.25f;
	public float attachAngle = 5f;
	// Use this for initialization
	void Start () {
	
	}

	void FixedUpdate () {
		if (MovableObjectScript.timescale == 1f) {
			// All magnetic objects are scanned on every physics step.
			MagneticObject[] magneticObjects = FindObjectsOfType(typeof(MagneticObject)) as MagneticObject[];
			foreach (var magneticObject in magneticObjects) {
				// Objects already jointed here get no force.
				if (magneticObject.MagnetAttached == this) // Ignore forces if object is attached to magnet
					continue;
				// calculate distance
				Vector3 distance = magneticObject.MagneticPoint.position - magnetPoint.position;
				// Range is measured in the XY plane only.
				distance.z = 0;
				float nearestDistance = distance.magnitude;
				if (nearestDistance <= range) {
					// From the object to the magnet: the object is pulled in, the magnet towards it.
					Vector3 direction = magnetPoint.position - magneticObject.MagneticPoint.position;
					// z is kept unless the object's Z position is frozen.
					if (((int)magneticObject.rigidbody.constraints & (int)RigidbodyConstraints.FreezePositionZ) > 0)
						direction.z = 0;
					// distanceKoef is 1 at the magnet and 0 at range, and the force falls off with
					// its square. For example, range 4 and distance 2 give 0.25 × Force. direction
					// is not normalized, so the applied force also scales with distance.
					float distanceKoef = (range - nearestDistance) / range;
					float force = Force * distanceKoef * distanceKoef;

					// Rotate forces
					Vector3 fromDir = magneticObject.MagneticPoint.position - magneticObject.transform.position;
					fromDir.z = 0; // projection on plane
					Vector3 toDir = transform.position - magnetPoint.position;
					toDir.z = 0; // projection on plane
					Quaternion rotation = Quaternion.FromToRotation(fromDir, toDir);
					// The angle is mapped into -180..180.
					float angle = rotation.eulerAngles.z;
					if (angle > 180)
						angle -= 360;

					// Torque is proportional to the angle in degrees, with the same falloff.
					float rotForce = 2 * angle * distanceKoef * distanceKoef;
					
					// Attaching needs both distance within attachDistance and angle within
					// attachAngle.
					if (nearestDistance > attachDistance || Mathf.Abs(angle) > attachAngle) {
					// force should be applyed to both together
						magneticObject.rigidbody.AddForceAtPosition(direction * force, magneticObject.MagneticPoint.position, ForceMode.Force);
						magneticObject.rigidbody.AddTorque(Vector3.forward * rotForce, ForceMode.Force);

						rigidbody.AddForceAtPosition(direction * -force, magnetPoint.position, ForceMode.Force);
						rigidbody.AddTorque(Vector3.forward * -rotForce, ForceMode.Force);
					} else { // attach if magnetized object is very close
						// An object already attached to any magnet is not attached again.
						if (!magneticObject.MagnetAttached) {
							// Orient object too
							magneticObject.transform.rotation *= rotation;
							
							// also move it toward attached point
							direction = magneticObject.MagneticPoint.position - magnetPoint.position;
							direction.z = 0;
							// The object is snapped so that MagneticPoint sits on magnetPoint in
							// XY before the joint is made.
							magneticObject.transform.position -= direction;
							
							// And make joint
							FixedJoint joint = gameObject.AddComponent<FixedJoint>();
							joint.connectedBody = magneticObject.rigidbody;
							
							magneticObject.MagnetAttached = this;
						}
					}
						
				}
			}
		}
	}
	
	/// <summary>
	/// Only joints to magnetic objects are removed, and their MagnetAttached is cleared so they can
	/// attach again.
	/// </summary>
	void OnGameStop() {
		Joint[] joints = GetComponents<Joint>();
		foreach(var joint in joints) {
			if (joint.connectedBody.GetComponent<MagneticObject>() != null) {
				joint.connectedBody.GetComponent<MagneticObject>().MagnetAttached = null;
				joint.connectedBody = null;
				DestroyImmediate(joint);
			}
		}
	}

	/// <summary>
	/// Keys that are missing leave the current values unchanged.
	/// </summary>
	public void LoadParams(SettingsList sl) {
		float f;
		// Aero Magnet range
		if (sl.TryGetFloatValue("magnetRange", out f)){
				range = f;
		}
		// Max Magnet force
		if (sl.TryGetFloatValue("magnetMaxForce", out f)){
				Force = f;
		}
		// Magnet object mass
		if (rigidbody){
			if (sl.TryGetFloatValue("magnetMass", out f)){
				rigidbody.mass = f;
			}
		}
	}
}
