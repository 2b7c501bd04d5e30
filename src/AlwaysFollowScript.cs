/*
 * Copies the target's position every physics step, and removes this component once the target is
 * destroyed.
 */
using UnityEngine;

public class AlwaysFollowScript : MonoBehaviour
{
	public Transform follow;
	// Use this for initialization
	void Start ()
	{	
	}

	void FixedUpdate ()
	{
		if (follow)
		{
			transform.position = follow.position;
		}
		else
		{
			Destroy(this);
		}

	}
}
