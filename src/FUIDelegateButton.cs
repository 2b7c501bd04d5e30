/*
 * Passes OnClick to the assigned ButtonBase through InitClick(false); when none is set, nothing
 * happens.
 */
using UnityEngine;

public class FUIDelegateButton : MonoBehaviour {

	public ButtonBase buttonBase;
	
	void OnClick () 
	{
		if(buttonBase)
			buttonBase.InitClick(false);
	}
	
}
