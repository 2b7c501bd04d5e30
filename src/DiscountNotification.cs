/*
 * On bonus levels where the cat bed reports an achieved discount, activates the room's bonus
 * discount on a random item. It then shows the discount percentage and the item's sprite once, and
 * on confirm opens the shop at that item. The item chosen in _NeedShowNotification is kept in
 * _catItem so OnConfirm can open the matching sub-window.
 */
using UnityEngine;

public class DiscountNotification : BaseNotificationPanel
{
    public UILabel label;
    public UILabel labelYes;
    public UILabel labelNo;
    public UISprite itemSprite;

	private CatItem _catItem;
        	
	private bool _showed;

    protected override bool _NeedInstance()
    {
		LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;	
		if (curLevel != null && curLevel.Bonus) {
			CatBed catBed = CatBed.Instance;
			return catBed && catBed.DiscountAchieved;
		}
		
		return false;
	}
	
	protected override bool _NeedShowNotification()
    {
		if (!_showed) 
		{
			_showed = true;
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			if (curLevel != null && curLevel.Bonus) 	
			{
				CatBed catBed = CatBed.Instance;
				if (catBed && catBed.DiscountAchieved) 
				{					
					// The discount key is built from the room number, so room 3 looks up
					// "bonus_lvl_3".
					Discount discount = DiscountCollection.Instance.GetByKey(string.Format("bonus_lvl_{0}", curLevel.NumRoom));
					// The discount is pointed at a random item before IsActive is checked, so
					// activation happens even when no item comes back and nothing is shown.
					if (discount != null) discount.SetActiveForRandomItem();
					if (discount != null && discount.IsActive()) 
					{
						_catItem = discount.GetCatItemThisDiscountFor();
						if (_catItem != null)
						{
							label.SetLocalizedText(string.Format(Language.Get("discount_notification"), discount.DiscountPercent));
							labelYes.SetLocalizedText(Language.Get("common.yes"));
							labelNo.SetLocalizedText(Language.Get("common.no"));
							itemSprite.spriteName = _catItem.GetSpriteName();
							itemSprite.MakePixelPerfect();
							return true;
					
						}
					}
                }
            }
        }
        return false;
    }
	
	public void OnConfirm() 
    {
		// As in the other shop prompts, HideNotification is passed to the shop window rather than
		// called here.
		GUIManager.Instance.HidePanel(gameObject);
		ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
		shopWindow.Init();				
		shopWindow.SetButtonsCallback2(HideNotification, gameObject);
		
		if (_catItem != null) 
        {
			shopWindow.OpenSubWindow(_catItem.NameKey, null);
		}
		if (GoogleAnalyticsWrapper.instance) GoogleAnalyticsWrapper.instance.LogScreen("notifications/shop");
	}
}
