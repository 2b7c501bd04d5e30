/*
 * Reads the pointer from the mouse or from touches through one shared instance. Touch queries stay
 * with one finger id while that finger is reported, and then switch to the first touch.
 */
using UnityEngine;

public class InputUtil
{
	public static readonly InputUtil Instance = new InputUtil();
	
	public const string FIRE_1 = "Fire1";
	
	public static bool IsFire1()
	{
		return Input.GetButton(FIRE_1);
	}
	
	public Vector2 GetInputMousePosition()
	{
		// Touch data is used only when multitouch is enabled and at least one touch exists.
		if(Input.multiTouchEnabled && Input.touches.Length > 0)
		{
			return GetCurrentTouch().position;
		}
		else
		{
			return Input.mousePosition;
		}
	}
	
	public bool IsTouchPhase(TouchPhase phase)
	{
		if(Input.multiTouchEnabled && Input.touches.Length > 0)
		{
			if(GetCurrentTouch().phase == phase)
			{
				return true;
			}
		}
		
		return false;
	}
	
	#region helpers
	
	private Touch GetCurrentTouch()
	{
		foreach (Touch touch in Input.touches)
		{
			if(touch.fingerId == _currentFingerId)
			{
				return touch;
			}
		}
		
		_currentFingerId = Input.touches[0].fingerId;
		return Input.touches[0];
	}
	
	#endregion
	
	private int _currentFingerId;
}
