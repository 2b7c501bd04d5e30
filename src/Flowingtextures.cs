using UnityEngine;

public class Flowingtextures : MonoBehaviour {
	
	public Vector2 amount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		 // Scrolls the main texture by amount per second, because the step is scaled by deltaTime.
		 gameObject.renderer.material.SetTextureOffset ("_MainTex", gameObject.renderer.material.GetTextureOffset ("_MainTex")+amount*Time.deltaTime);

	}
}
