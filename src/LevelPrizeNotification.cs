/*
 * After the first completion of a level, offers the customization items tied to it that are not
 * yet selectable. On a normal level these are the items it discounts; on a bonus level, the items
 * it awards. GetPrizeItems builds that list, and _NeedInstance uses it as a gate.
 * _NeedShowNotification stores the list and fills the labels and sprites, and OnConfirm opens the
 * shop at the first item.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPrizeNotification: BaseNotificationPanel
{
	public UILabel label;
	public UILabel labelYes;
	public UILabel labelNo;
	public UISprite itemSprite;
	public UISprite itemSprite2;
	
	private bool _goToShopOnConfirm = true;
    private bool _showed;
	private List<CatItem> _prizeItems = new List<CatItem>();
	
	protected override bool _NeedInstance() 
	{
		LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;
		if (curLevel != null)
        {
			CatBed catBed = CatBed.Instance;
			if (catBed && catBed.LevelCompletedFirstTime)
            {
				// The first-completion check is made only here; _NeedShowNotification does not
				// repeat it.
				return GetPrizeItems(curLevel.Lvl).Count > 0;
            }
		}
        return false;
	}
	
	protected override bool _NeedShowNotification()
	{
		if (!_showed) 
		{
			_showed = true;
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			if (curLevel != null)
			{
				_prizeItems = GetPrizeItems(curLevel.Lvl);
				if (_prizeItems.Count  > 0)
				{
					// Normal levels use the discount text with the global level number. Bonus
					// levels use the prize text and show a single sprite.
					if (!curLevel.Bonus)
					{
						label.SetLocalizedText(string.Format(Language.Get("discount_notification.level"), curLevel.GetGlobalNum()));
						labelYes.SetLocalizedText(Language.Get("common.yes"));
						labelNo.SetLocalizedText(Language.Get("common.no"));
						itemSprite.spriteName = _prizeItems[0].GetSpriteName();
						itemSprite.MakePixelPerfect();
						if (_prizeItems.Count > 1)
						{
							NGUITools.SetActive(itemSprite2.gameObject, true);
							itemSprite2.spriteName = _prizeItems[1].GetSpriteName();
							itemSprite2.MakePixelPerfect();
							Vector3 tmpPos = itemSprite.transform.localPosition;
							// Moves the first sprite to the mirror image of the second around its
							// old position. With the first at x 0 and the second at 40, the first
							// moves to -40, centring the pair.
							tmpPos.x = 2 * tmpPos.x - itemSprite2.transform.localPosition.x;
							itemSprite.transform.localPosition = tmpPos;
						}
						return true;
			
					}
					else
					{
						label.SetLocalizedText(Language.Get("prize_notification.level"));
						labelYes.SetLocalizedText(Language.Get("common.yes"));
						labelNo.SetLocalizedText(Language.Get("common.no"));
						itemSprite.spriteName = _prizeItems[0].GetSpriteName();
						itemSprite.MakePixelPerfect();
						return true;
					}
				}
			}				
		}
		return false;
	}

    public void OnConfirm()
    {
		if (_goToShopOnConfirm)
		{
			GUIManager.Instance.HidePanel(gameObject);
			ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
			shopWindow.Init();				
			shopWindow.SetButtonsCallback2(HideNotification, gameObject);
            if (_prizeItems.Count > 0)
            {
                // Only the first prize item gets its own sub-window.
                shopWindow.OpenSubWindow(_prizeItems[0].NameKey, null);
            }
			if (GoogleAnalyticsWrapper.instance) GoogleAnalyticsWrapper.instance.LogScreen("notifications/shop");
		}
		else
		{
			HideNotification();
		}
    }

	public List<CatItem> GetPrizeItems(Level lvl)
	{
		List<CatItem> prizeItems = new List<CatItem>();
		foreach (System.Collections.Generic.KeyValuePair<string,CatItem> pair in CatCustomizationKit.Instance)
		{
			CatItem catItem = pair.Value;
			// A normal level collects its discounted items and a bonus level its prize items; each
			// branch calls Selectable with its own arguments.
			if (!lvl.Bonus && catItem.IsLevelDiscount(lvl) && !catItem.Selectable()) 
			{
				prizeItems.Add(catItem);
			}
			else if (lvl.Bonus && catItem.IsLevelPrize(lvl) && !catItem.Selectable(true, false))
			{
				prizeItems.Add(catItem);
			}
			
		}
		return prizeItems;
	}
}
