/*
 * Each frame, places this GUI object at the screen position FUILoader computes for a world point.
 * That point is the follow target's position plus offset, or the offset alone when no target is
 * set.
 */
using UnityEngine;

public class GUIFollow3D : MonoBehaviour
{
	public Transform followPoint;
	public Vector3 offset;
	
	void Update () 
	{
		if(followPoint != null)
			gameObject.transform.localPosition = (Vector3)FUILoader.Instance.CalcScreenPosition(followPoint.position + offset);
		else
			gameObject.transform.localPosition = (Vector3)FUILoader.Instance.CalcScreenPosition(offset);
	}
}
