using UnityEngine;

public class rotation : MonoBehaviour {

	public Vector3 rotat;

	// Use this for initialization
	void Start () {

	}
	
	void FixedUpdate () {
		// Turns by rotat degrees per physics step, so the speed follows the fixed timestep.
		transform.Rotate(rotat);
	}
}
