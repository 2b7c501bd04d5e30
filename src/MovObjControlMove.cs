/*
 * On press, stores the object-to-mouse offset so the object keeps its grip point, then starts
 * following the mouse.
 */
using UnityEngine;

public class MovObjControlMove : MonoBehaviour 
{
	public MovableObjectScript currentMos;
	
	void OnPress (bool isDown) 
	{
		if (isDown)
		{
            currentMos.touchOffset = new Vector2(currentMos.transform.position.x, currentMos.transform.position.y) - SelectManager.GetRoomMousePosition();
			currentMos.StartFollow(SelectMode.Follow, false);
			
		}
	}

}
