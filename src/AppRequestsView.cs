/*
 * Shows a page of incoming app requests, one row per request, and wires each row's buttons by
 * request type. InitAppRequestsMenu copies the requests and runs the base Init, which creates rows
 * from GetListCount and calls InitList to fill them. Rows are rebuilt from scratch on every call,
 * so the button handlers added in InitList attach to fresh rows. Depending on the action taken, a
 * row's handlers call Process and Delete on its request, open the shop or a friend selector, and
 * show the row's mark sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppRequestsView : BaseScrollView<AppRequestUI>
{
	public ButtonBase transitionButton;
	
	/// <summary>
	/// Private copy of the requests. GetListCount reports 0 while it is null, so the base view
	/// builds no rows before the first InitAppRequestsMenu.
	/// </summary>
	private AppRequest[] _appRequests =  null;
	
	public void InitAppRequestsMenu( ButtonBase invoker, AppRequest[] appRequests )
	{
		Debug.Log ("appRequests count = "+appRequests.Length);
		
		// Old rows must be destroyed before the array is replaced, because Init creates a new set
		// sized from the new array.
		_DestroyItems ();
		_appRequests = new AppRequest[appRequests.Length];
		appRequests.CopyTo (_appRequests, 0);
		
		Init ();
		// Init already moves to page rowsOffset. This call then asks for page 0, which the base
		// clamps up to rowsOffset.
		_SetCurrentPage (0);
		Grid.repositionNow = true;
	}
	
	protected override int GetListCount()
	{
		return _appRequests != null ? _appRequests.Length : 0;
	}
	
	protected override void InitList()
	{
		for (int i=0; i<rows.Length; i++)
		{
			AppRequestUI row = rows[i];
			AppRequest request = _appRequests[i];
			
			// A request with an empty gift key gets no item, and the gift branches below treat it
			// as a broken request.
			CatItem giftItem = !string.IsNullOrEmpty (request.Data.giftKey) ? CatCustomizationKit.Instance.GetItemByNameKey (request.Data.giftKey) : null;
			BaseAccounts accounts = ProgressUtil.Instance.Accounts;
			UserProfile friendProfile = accounts.GetFriendProfile (request.FromId, accounts.AppReqsIdType );
			
			string localizedText = request.GetLocalizedText(giftItem, friendProfile);
			string type = request.Data.requestType;
			
			row.giftLabel.SetLocalizedText(localizedText);
			
			// Only a row without an avatar asks for the image. The texture arrives in a callback,
			// which adds a 90 by 90 UITexture under the row background.
			if (row.avatar == null)
			{
				friendProfile.GetImage (this, delegate(Texture2D texture) {
					row.avatar = NGUITools.AddWidget<UITexture>(row.spriteBack.gameObject);
					row.avatar.SetDimensions(90, 90);
					row.avatar.material = new Material(Shader.Find("Unlit/Transparent Colored"));
					row.avatar.material.mainTexture = texture;
				});
			}
			
			if (type == "make_gift")
			{
				NGUITools.SetActive (row.groupMakeGift, true);
				
				// Without a gift item both buttons are disabled and the request is deleted at
				// once. The continue skips the later index check, which would otherwise call
				// Delete again for index 10 or more.
				if (giftItem == null)
				{
					//—бросить настройки окна. удалить запрос.
					
					row.getButton.IsEnabled = false;
					row.sendBackButton.IsEnabled = false;
					
					request.Delete ();
					continue;
				}
				else
				{
					row.getButton.hideObjects = transitionButton.hideObjects;
					row.getButton.ButtonAction += delegate(object sender, ButtonEventsArgs e) {
						request.Process();
						request.Delete();
						
						ShopWindow shopMenu = PopupWindow.GetInstance<ShopWindow> ("GUI/Popups/ShopWindow");
						shopMenu.Init(new GameObject[0]);
						
						shopMenu.SetButtonsCallback(row.getButton.hideObjects);
						shopMenu.OpenSubWindow(request.Data.giftKey);
						
						NGUITools.SetActive(row.spriteMark.gameObject, true);
						if (GoogleAnalyticsWrapper.instance)
						{
							GoogleAnalyticsWrapper.instance.LogScreen("app reqs/shop");
						}
					};
					
					row.sendBackButton.hideObjects = transitionButton.hideObjects;
					row.sendBackButton.ButtonAction += delegate(object sender, ButtonEventsArgs e) {
						
						request.Process();
						
						// When the gift limit blocks sending, the request is processed but not
						// deleted, and only an error popup is shown. The mark appears in both
						// cases.
						if (giftItem.CanMakeGiftNow())
						{
							request.Delete();
							//ѕопап окна с (виджетом) выором друзей.
							PopupWindow friendSelector = PopupWindow.GetInstance<PopupWindow>(GUIConst.GetGiftWindowName(ProgressUtil.Instance.AppRequests.IsGiftingEnabledForInvitableFriends()));
							friendSelector.SetButtonsCallback(transitionButton.hideObjects);
							friendSelector.Init(new GameObject[0]);
							
							FriendSelectorView selectorView = friendSelector.GetComponentInChildren<FriendSelectorView>();
							selectorView.InitGiftMenu (row.sendBackButton, giftItem.NameKey, new List<string>(request.GetFriendsIds()));
						}
						else
						{
							var errorPopup = PopupDialog.GetInstance("GUI/Popups/SimplePopupDialog");
							errorPopup.Init(null, 
							                 Language.Get("send_gift.limit_reached", "Gifts"),
							                 string.Empty, string.Empty, string.Empty,
							                 0, row.sendBackButton.hideObjects);
						}
						
						NGUITools.SetActive(row.spriteMark.gameObject, true);
					};
				}
			}
			else if (type == "ask_for_gift")
			{
				NGUITools.SetActive (row.groupAskForGift, true);
				
				if (giftItem == null)
				{
					//—бросить настройки окна. удалить запрос.
					row.makeGiftButton.IsEnabled = false;
					request.Delete();
					continue;
				}
				else
				{
					row.makeGiftButton.hideObjects = transitionButton.hideObjects;
					// Unlike the make_gift send-back button, this handler never calls Process. It
					// disables its button after any click, even when the limit popup is shown.
					row.makeGiftButton.ButtonAction += delegate(object sender, ButtonEventsArgs e) {
						
						if (giftItem.CanMakeGiftNow())
						{
							request.Delete();
							PopupWindow friendSelector = PopupWindow.GetInstance<PopupWindow>(GUIConst.GetGiftWindowName(ProgressUtil.Instance.AppRequests.IsGiftingEnabledForInvitableFriends()));
							friendSelector.SetButtonsCallback(transitionButton.hideObjects);
							friendSelector.Init(new GameObject[0]);
							
							FriendSelectorView selectorView = friendSelector.GetComponentInChildren<FriendSelectorView>();
							selectorView.InitGiftMenu (row.makeGiftButton, request.Data.giftKey, new List<string>(request.GetFriendsIds()));
						}
						else
						{
							var errorPopup = PopupDialog.GetInstance("GUI/Popups/SimplePopupDialog");
							errorPopup.Init(null, 
							                 Language.Get("send_gift.limit_reached", "Gifts"),
							                 string.Empty, string.Empty, string.Empty,
							                 0, row.makeGiftButton.hideObjects);
						}
						
						row.makeGiftButton.IsEnabled = false;
						NGUITools.SetActive(row.spriteMark.gameObject, true);
					};
				}
			}
			else if (type == "ask_for_room" || type == "ask_for_bonus_level")
			{
				NGUITools.SetActive (row.groupAskForBonusLevels, true);
				
				// Help requests for a room or bonus level have no gift item check. One click
				// processes and deletes the request, relabels the button with hall.help.sent and
				// logs the room number.
				row.helpButton.ButtonAction += delegate(object sender, ButtonEventsArgs e) {
					request.Process();
					request.Delete();
					
					var locH2M = row.helpButton.GetComponentInChildren<NGUILocalizeM2H>();
					if (locH2M)
					{
						locH2M.key = "hall.help.sent";
						locH2M.Localize();
					}
					
					row.helpButton.IsEnabled = false;
					NGUITools.SetActive(row.spriteMark.gameObject, true);
					if (GoogleAnalyticsWrapper.instance)
					{
						GoogleAnalyticsWrapper.instance.LogEvent("friends", "help bonus level", request.Data.roomNum.ToString (), 0L);
					}
				};
			}
			
			// For every type other than the two help types, including unknown ones, a request at
			// index 10 or later is still shown but deleted right away. With 12 gift requests, rows
			// 10 and 11 get buttons whose requests are already deleted.
			if (type != "ask_for_room" && type != "ask_for_bonus_level")
			{
				if (i >= 10)
				{
					request.Delete();
				}
			}
		}
	}
	
	protected override void UpdateList()
	{
	
	}
}
