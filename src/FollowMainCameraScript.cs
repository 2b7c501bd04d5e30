/*
 * Copies the main camera's position and rotation onto this object at most about once per second,
 * and skips frames when there is no main camera.
 */
using UnityEngine;

public class FollowMainCameraScript : MonoBehaviour
{
	private float _time;

	// Update is called once per frame
	private void Update ()
	{
		if(!Camera.main || Time.time <= _time + 1)
		{
			return;
		}
		
		_time = Time.time;
		transform.position = Camera.main.transform.position;
		transform.rotation = Camera.main.transform.rotation;
	}
}
