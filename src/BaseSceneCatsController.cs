/*
 * Keeps a scene-wide registry of interactive objects and cats, reached through the static Current
 * set in Awake, and runs the purchase flow for cat customization items. AddInteractiveObjs and
 * AddInteractiveCats append to one shared list. Sort reorders that list by depth, and
 * GetAllInteractiveObjects returns it directly, so callers see later changes. BuyCatItem opens a
 * buy popup; on confirmation it unlocks the item, saves and syncs progress, runs the caller's
 * callback, and then raises the buy action through the event generator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BaseSceneCatsController : MBSimpleEventGenerator
{
	/// <summary>
	/// Assigned in Awake, so the last instance to awake is the one returned.
	/// </summary>
	public static BaseSceneCatsController Current{get; protected set;}
	
	public CatInteractionScript InterScript{get;set;}
	
	List<CatInteractiveObject> _allInteractiveObjs = new List<CatInteractiveObject>();
	
	public const string BUY_ITEM_ACTION_KEY = "buyItem";
	public const string UPDATE_CUSTOMIZATION = "updateCustomization";

	private void Awake()
	{
		Current = this;
	}
	
	/// <summary>
	/// A null array is ignored. Duplicates are not checked, so adding an object twice lists it
	/// twice.
	/// </summary>
	public void AddInteractiveObjs(params CatInteractiveObject[] list)
	{
		if(list != null)
		{
			_allInteractiveObjs.AddRange(list);
		}
	}
	public void AddInteractiveCats(IEnumerable<CatControllerNew> list = null)
	{
		if(list != null)
		{
			foreach(CatControllerNew c in list)
			{
				_allInteractiveObjs.Add(c);
			}
		}
	}
	
    public void Sort()
    {
        // Orders by z descending, farthest object first. The sort is not stable, so
        // objects at equal depth have no fixed order.
        _allInteractiveObjs.Sort((c1, c2) => { return c2.transform.position.z.CompareTo(c1.transform.position.z); });
    }
	
	
	/// <summary>
	/// Returns the live list, not a copy. It is virtual, so subclasses can supply a different set.
	/// </summary>
	public virtual List<CatInteractiveObject> GetAllInteractiveObjects()
	{
		return _allInteractiveObjs;
	}
	
	public void BuyCatItem(string key, Action onSuccess, GameObject[] hideGameObjects)
    {
		PopupDialog dialog = PopupDialog.GetInstance("GUI/Popups/BuyPopupDialog");
		CatItem item = CatCustomizationKit.Instance.GetItemByNameKey(key);
		
		// Runs its steps only when the popup reports confirmation. Because the callback and the
		// buy action run last, they see the item already unlocked, saved and synced.
		Action<bool> confirmCallback = (bool res) =>
		{
			if (res)
			{
				Debug.Log("MainMenuCustomiCntroller::BuyItem " + item.NameKey);
				item.Unlock();
				
				ShortNotificationsQueue.instance.AddShortNotification(new ShortNotification(ShortNotificationType.CatItemUnlocked, item.NameKey, string.Empty));
                ProgressUtil.Instance.CurrentPlayer.Save();

				ProgressUtil.Instance.MyGameData.SyncMyData<CustomizationData>("customizationData");

				if(onSuccess != null)
				{
					onSuccess();
				}
				_OnCatItemBuy(key);
			}
		};
		
		Discount discount = DiscountCollection.Instance.GetDiscountForItem(item);
		dialog.Init(confirmCallback, string.Format(Language.Get("buy_item" ,"Customization"), item.GetLocalizedName()), string.Empty, string.Empty, string.Empty, item.GetInternalCost(),
			hideGameObjects, string.Format("unlock_{0}", item.NameKey), string.Empty, discount);
		foreach (GameObject obj in hideGameObjects)
		{
			GUIManager.Instance.HidePanel(obj);
		}
    }
	
	public virtual void UpdateCustomization()
	{
		_InvokeAction(UPDATE_CUSTOMIZATION);
	}
	
	protected virtual void _OnCatItemBuy(string key)
	{
		_InvokeAction(BUY_ITEM_ACTION_KEY);
	}
}
