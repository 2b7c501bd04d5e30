using UnityEngine;

/// <summary>
/// ”порописта€ кнопка дл€ ползунка.
/// </summary>
public class ScrollButton : ButtonBase 
{
	/// <summary>
	/// ‘ормат ползунка.
	/// </summary>
	public UIScrollBar scrollBar;
	
	/// <summary>
	/// Ўаг прокрутки.
	/// </summary>
	public float step;
	
	/// <summary>
	/// Each click moves the bar by step; a negative step scrolls back.
	/// </summary>
	protected override void Act ()
	{
		base.Act ();
		
		scrollBar.value += step;
	}
}
