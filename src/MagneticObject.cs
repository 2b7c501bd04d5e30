using UnityEngine;

public class MagneticObject : MonoBehaviour {
	public Transform MagneticPoint;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Magnet sets this when it latches and clears it on game stop; null means the object is free.
	/// </summary>
	public Magnet MagnetAttached {
		get; set;
	}
}
