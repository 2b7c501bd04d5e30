/*
 * Turns the light on once period1 seconds have accumulated and off again after a further period2
 * seconds, then restarts the count.
 */
using UnityEngine;

public class RandomLightning : MonoBehaviour {
	
	public float period1;
	public float period2;
	public float time = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
	
		time +=Time.deltaTime;
		
		if (time > period1) GetComponent<Light>().enabled = true;
		if (time > period1+period2) 
		{
			time = 0;
			GetComponent<Light>().enabled = false;
		}
		
	}
}
