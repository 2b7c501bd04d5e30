/*
 * Spins its object about local z at rotSpeed degrees per second.
 */
using UnityEngine;

public class HallConfittiRotation : MonoBehaviour
{
	public float rotSpeed;
	
	void Update()
	{
		transform.Rotate(new Vector3(0, 0, rotSpeed * Time.deltaTime));
	}
}
