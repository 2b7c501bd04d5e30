/*
 * Friend picker for sending a gift. Rows list friends who play the app first, then invitable
 * friends when gifting to them is enabled. Rows can be filtered to players only or by a search
 * pattern, and checked one at a time, all at once or from preselected ids. Each selection change
 * rebuilds the SelectedFriendsView strip and the price label, and the send button gifts to every
 * checked row, spending stars for paid gifts.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class FriendSelectorView : BaseScrollView<FriendSelectorUI>
{
	public SelectedFriendsView selectedView;
	
	public ButtonBase allFriendsButton;
	public ButtonBase friendsPlayingButton;
	public UIToggle selectAllCheckBox;
	
	public UIInput searchInput;
	public ButtonBase transitionButton;
	
	public ButtonBase sendButton;
	public UILabel labelCost;
	
	
	private UserProfile[] _appFriendsProfiles;
	private UserProfile[] _invitableProfiles;
	private bool _filterFriendsPlaying = false;
	private CatItem _giftItem = null;
	
	private static readonly char[] _separatorChars = new char[] { '.', ' ', ',' };
	
	
	public void InitGiftMenu ( ButtonBase invoker, string giftKey, List<string> selectedIds = null )
	{
		// The back button is set to show again what the invoking button hid.
		transitionButton.showObjects = invoker.hideObjects;
		_giftItem = CatCustomizationKit.Instance.GetItemByNameKey (giftKey);
		
		RecreateItems (selectedIds);
		_UpdatePrice ();
	}
	
	public void RecreateItems ( List<string> selectedIds = null )
	{
		_DestroyItems ();
		
		var accounts = ProgressUtil.Instance.Accounts;
		
		// Invitable friends are left as an empty array when gifting to them is disabled, so
		// GetListCount still sees a non-null array.
		_invitableProfiles = ProgressUtil.Instance.AppRequests.IsGiftingEnabledForInvitableFriends() ? accounts.GetInvitableFriendsProfiles() : new UserProfile[0];
		_appFriendsProfiles = accounts.GetFriendsProfiles().ToArray();
		
		Init ();
		_filterFriendsPlaying = false;
		selectAllCheckBox.value = false;
		
		searchInput.label.text = searchInput.defaultText;
		
		_SetCurrentPage (0);
		
		if (selectedIds != null)
		{
			for (int i=0; i<rows.Length; i++)
			{
				// Preselection matches each row's id of the AppReqsIdType against the given ids.
				// Ids that match no row select nothing.
				if (selectedIds.Contains(rows[i].profile.GetIdByType (ProgressUtil.Instance.Accounts.AppReqsIdType).value))
				{
					rows[i].Selected = true;
				}
			}
		}
		
		UpdateSelected();
		Grid.repositionNow = true;
	}
	
	private void Start()
	{
		if (allFriendsButton)
		{
			allFriendsButton.ButtonAction += delegate(object sender, ButtonEventsArgs e) {
				_filterFriendsPlaying = false;
				searchInput.label.text = searchInput.defaultText;
				
				_UpdateListByFilter ();
			};
		}
		
		if (friendsPlayingButton)
		{
			friendsPlayingButton.ButtonAction += delegate(object sender, ButtonEventsArgs e) {
				_filterFriendsPlaying = true;
				searchInput.label.text = searchInput.defaultText;
				
				_UpdateListByFilter ();
			};
		}
		
		sendButton.ButtonAction += delegate {
			_MakeGift ();
		};
	}
	
	public void OnPatternChange()
	{
		_UpdateListByFilter (true);
	}
	
	protected override int GetListCount()
	{
		return _appFriendsProfiles != null && _invitableProfiles != null ? _appFriendsProfiles.Length + _invitableProfiles.Length : 0;
	}
	
	protected override void InitList()
	{
		for (int i=0; i<rows.Length; i++)
		{
			FriendSelectorUI row = rows[i];
			// Rows list app friends first, then invitable ones. With 3 app friends and 2
			// invitable, rows 0 to 2 are installed and rows 3 and 4 take invitable entries 0 and
			// 1.
			UserProfile profile = i < _appFriendsProfiles.Length ? _appFriendsProfiles[i] : _invitableProfiles[i - _appFriendsProfiles.Length];
			
			row.profile = profile;
			row.labelName.text = profile.Name;
			row.installed = i < _appFriendsProfiles.Length;
			row.Selected = false;
		}
	}
	
	protected override void UpdateList ()
	{
		
	}
	
	private bool _toggleInitialized = false;
	
	public void OnCBValueChange()
	{
		// The first change notification is ignored. Only later ones apply the checkbox value to
		// the rows.
		if (!_toggleInitialized)
		{
			_toggleInitialized = true;
			return;
		}
		
		bool newValue = selectAllCheckBox.value;
		Debug.Log ("OnCBValueChange " + newValue);
		
		for (int i=0; i<rows.Length; i++)
		{
			FriendSelectorUI row = rows[i];
			
			// Select all changes only the rows left active by the current filter.
			if (NGUITools.GetActive(row.gameObject))
			{
				row.Selected = newValue;
			}
		}
		
		UpdateSelected ();
	}
	
	public void UpdateSelected()
	{
		var rowsList = new List<FriendSelectorUI>(rows);
		selectedView.UpdateSelectedFriends(rowsList.FindAll(x => x.Selected).ToArray(), this);
		
		_UpdatePrice ();
	}
	
	public void OnCloseM()
	{
		transitionButton.InitClick(false);
	}
	
	private void _UpdateListByFilter ( bool useSearchPattern = false )
	{
		string pattern = searchInput.label.text;
		
		if (!useSearchPattern)
		{
			_UpdateListByFilter ( x => !_filterFriendsPlaying || x.installed );
		} else {
			// Search splits the pattern on dots, spaces and commas and keeps a row only if its
			// name contains every token, ignoring case. A pattern of "bc, DE" keeps a name
			// "Abcde". A pattern with no tokens falls back to the players filter alone.
			var groups = pattern.Split(_separatorChars, StringSplitOptions.RemoveEmptyEntries).ToList();
			
			if (groups.Count == 0)
			{
				_UpdateListByFilter ( x => !_filterFriendsPlaying || x.installed );
			} else {
				_UpdateListByFilter ( x => ( !_filterFriendsPlaying || x.installed ) && 
				            	 ( groups.TrueForAll (y => x.profile.Name.IndexOf (y, StringComparison.OrdinalIgnoreCase) >= 0) ) );
			}
		}
	}
	
	private void _UpdateListByFilter ( System.Predicate<FriendSelectorUI> condition )
	{
		for (int i=0; i<rows.Length; i++)
		{
			FriendSelectorUI row = rows[i];
			// Filtering deactivates rows rather than removing them, so selection survives
			// filtering. _MakeGift and _UpdatePrice count every checked row, hidden or not.
			NGUITools.SetActive(row.gameObject, condition(row));
		}
		
		Grid.repositionNow = true;
	}
	
	private void _MakeGift()
	{
		var rowsList = new List<FriendSelectorUI>(rows);
		UserProfile[] profiles = rowsList.Where(pr => pr.Selected)
								.Select(pr => pr.profile)
								.ToArray();
		
		// With no checked rows, nothing happens.
		if (profiles.Length == 0) return;
		
		if (_giftItem.FreeGift)
		{
			Debug.Log ("MakeGift free");
			string giftKey = _giftItem.NameKey;
			ProgressUtil.Instance.AppRequests.MakeGift (_giftItem, profiles, delegate(bool success) {
				if (success)
				{
					// A successful free gift resets the last free gift time to -1. The view closes
					// through the back button whether or not the gift succeeded.
					ProgressUtil.Instance.SetLastFreeGiftTicks(-1L);
					if (GoogleAnalyticsWrapper.instance)
					{
						GoogleAnalyticsWrapper.instance.LogEvent("friends", "make gift", giftKey, 0L);
					}
				}
				
				transitionButton.InitClick(false);
			});
		} else 
		{
			// A paid gift costs the item price times the number of friends: 15 stars for 4 friends
			// is 60.
			int totalCost = _giftItem.GetInternalCost() * profiles.Length;
			Debug.Log ("MakeGift cost = " + totalCost);
			
			string inventoryItem = string.Format ("gift_{0}", _giftItem.NameKey);
			string inventoryAdditionalInfo = profiles.Length.ToString();

			// Stars are taken before sending. If the send fails, the callback adds the same total
			// back.
			if (ProgressUtil.Instance.TrySpendStars (totalCost, inventoryItem, profiles.Length))
			{
				string giftKey = _giftItem.NameKey;
				ProgressUtil.Instance.AppRequests.MakeGift (_giftItem, profiles, delegate(bool success) {
					Debug.Log ("Make Gift result = " + success);
					if (success)
					{
						if (GoogleAnalyticsWrapper.instance)
						{
							GoogleAnalyticsWrapper.instance.LogEvent("friends", "make gift", giftKey, 0L);
						}
						if (GoogleAnalyticsWrapper.instance)
						{
							GoogleAnalyticsWrapper.instance.LogEvent("in-game purchases", inventoryItem, inventoryAdditionalInfo, 0L);
						}
					}
					else
					{
						// rollback money
						ProgressUtil.Instance.AddStarsBalance(totalCost);
					}
					transitionButton.InitClick(false);
				});
			} else
			{
				// When stars are short, the current panels are hidden and the bank popup is opened
				// with the same objects.
				foreach (var t in transitionButton.hideObjects)
					GUIManager.Instance.HidePanel(t);
				var popup = PopupWindow.GetInstance<PopupWindowBank>("GUI/Popups/PopupBank");
				popup.Init(transitionButton.hideObjects);
			}						
		}
	}
	
	private void _UpdatePrice()
	{
		if (_giftItem != null)
		{
			if (_giftItem.FreeGift)
			{
				labelCost.SetLocalizedText ( Language.Get ("send_gift.free", "Gifts") );
			} else {
				var rowsList = new List<FriendSelectorUI>(rows);
				// The label shows the unit cost times the checked row count, so checking 3 friends
				// for a 15-star gift shows 45.
				labelCost.SetLocalizedText( (_giftItem.GetInternalCost()*rowsList.Count (x => x.Selected)).ToString () );
			}
		}
	}
}
