using UnityEngine;

public class springscript : MonoBehaviour {
	
	public Vector3 force;
	public GameObject mainobject;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// The other body needs a rigidbody. The force is applied once per contact start.
		collision.gameObject.rigidbody.AddForce(force);
		mainobject.animation.Play("jumper1");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
