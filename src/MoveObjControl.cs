/*
 * Reports a press, but not its release, on this control to SelectManager.
 */
using UnityEngine;

public class MoveObjControl : MonoBehaviour
{
	public Transform panelTransform;
	
	void OnPress (bool isDown)
	{
		if (isDown)
			SelectManager.GetInstance().OnControlClick();		
	}
}
