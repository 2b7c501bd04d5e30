/*
 * One selectable friend row whose toggle reports user changes to the enclosing FriendSelectorView.
 */
using UnityEngine;

public class FriendSelectorUI : MonoBehaviour
{
	/// <summary>
	/// Last toggle value seen. The Selected setter updates it too, so a change made from code does
	/// not trigger another UpdateSelected.
	/// </summary>
	private bool _checked = false;
	
	public UIToggle checkBox;
	public UILabel labelName;
	
	public UserProfile profile = null;
	public bool installed = false;
	
	
	public bool Selected
	{
		get {
			return checkBox.value;
		}
		set {
			_checked = value;
			checkBox.value = value;
		}
	}
	
	public void OnValueChange()
	{
		if (_checked != checkBox.value)
		{
			_checked = checkBox.value;
			NGUITools.FindInParents<FriendSelectorView>(transform).UpdateSelected();
		}
	}
}
