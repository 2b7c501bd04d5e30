/*
 * Rotates the current selection by step on press, then repeats while the button stays held and
 * hovered, and saves history on release.
 */
using UnityEngine;

#region class RotateObjectButton
//############################################################################################
//############################################################################################

public class RotateObjectButton : ButtonBase
{
	public int step = 1;

	private bool pressed = false;
	private bool hovered = false;

	private float clickTime = float.MaxValue;

	bool isHovered()
	{
		RaycastHit testray;
		return UICamera.Raycast(Input.mousePosition, out testray) && testray.collider.gameObject == gameObject;
	}

	void Update()
	{
		if(pressed)
		{
			if(isHovered())
			{
				if(Time.time > clickTime+1f)
				{
					// After 1 s of holding, each repeat sets clickTime to now minus 0.95, so the
					// next repeat fires 0.05 s later: a press at 10 s repeats at about 11.0,
					// 11.05, 11.1 and so on.
					clickTime = Time.time - 1f + 0.05f;
					if(SelectManager.GetInstance())
					{
						SelectManager.GetInstance().RotateSelected(step);
					}
				}
			}
		}
	}
						
	private void OnPress(bool isDown)
	{
		if(!this.IsEnabled)
			return;

		if(isDown)
		{
			InvokeButtonAction(null);

			pressed = true;
			clickTime = Time.time;
			if(SelectManager.GetInstance())
			{
				SelectManager.GetInstance().RotateSelected(step);
			}
		}
		else
		{
			Reset();
		}
	}

	public void Reset()
	{
		// clickTime is float.MaxValue unless a press is pending, so history is saved only after a
		// real press.
		if(clickTime <= Time.time)
			HistoryManager.Save(true);

		pressed = false;

		clickTime = float.MaxValue;
	}
}
#endregion
