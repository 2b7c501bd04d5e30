/*
 * Strip showing the friends currently checked in a FriendSelectorView. It is rebuilt in full on
 * each update and hidden when nobody is checked.
 */
using UnityEngine;

public class SelectedFriendsView : BaseScrollView<SelectedFriendsUI>
{
	private FriendSelectorUI[] _selectedFriends = null;
	private FriendSelectorView _friendViewUI = null;
	
	public void UpdateSelectedFriends ( FriendSelectorUI[] selectedFriends, FriendSelectorView friendViewUI )
	{
		_DestroyItems ();
		_selectedFriends = selectedFriends;
		_friendViewUI = friendViewUI;
		
		bool needSelectedFriends = _selectedFriends.Length > 0;
		
		NGUITools.SetActive (gameObject, needSelectedFriends);
		
		if (needSelectedFriends)
		{
			Init ();
			Grid.repositionNow = true;
		}
	}
	
	protected override int GetListCount()
	{
		return _selectedFriends != null ? _selectedFriends.Length : 0;
	}
	
	protected override void InitList()
	{
		for (int i=0; i<rows.Length; i++)
		{
			SelectedFriendsUI row = rows[i];
			FriendSelectorUI friendUI = _selectedFriends[i];
			
			row.labelName.text = friendUI.profile.Name;
			// The close sprite differs between friends who play the app and invitable ones.
			row.closeSprite.spriteName = friendUI.installed ? "View_13" : "View_22";
			row.selectUI = friendUI;
			
			// Removing a friend unchecks the source row and asks the picker to refresh, which
			// rebuilds this strip without that friend.
			row.deleteButton.ButtonAction += delegate(object sender, ButtonEventsArgs e) {
				row.selectUI.Selected = false;
				_friendViewUI.UpdateSelected ();
			};
		}
	}
	
	protected override void UpdateList()
	{
		;
	}
}
