/*
 * Row of the selected-friends strip, linked back to its picker row.
 */
using UnityEngine;

public class SelectedFriendsUI : MonoBehaviour
{
	public FriendSelectorUI selectUI;
	public UILabel labelName;
	public UISprite closeSprite;
	
	public ButtonBase deleteButton;
}
