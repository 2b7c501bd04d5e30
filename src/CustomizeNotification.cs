/*
 * Prompts once per panel instance, on every tenth level-complete count while a level is loaded, to
 * open the cat customization shop. Confirming opens the shop.
 */
using UnityEngine;

public class CustomizeNotification: BaseNotificationPanel
{
	public UILabel label;
	public UILabel labelYes;
	public UILabel labelNo;
	
	private bool _shown;
	
	protected override bool _NeedInstance() 
	{		
		LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;
		return curLevel != null;
	}

	protected override bool _NeedShowNotification()
    {
		if (!_shown) 
		{
			_shown = true;
			LevelContainer curLevel = ApplicationUtil.Instance.CurrentLevelContainer;		
			if (curLevel != null && (CatBed.LevelCompleteCounter % 10 == 0)) 	
			{
				label.SetLocalizedText(Language.Get("cat_ask_for_acc", "Customization"));
				labelYes.SetLocalizedText(Language.Get("common.yes"));
				labelNo.SetLocalizedText(Language.Get("common.no"));
				return true;
			}
		}
		return false;
	}	
	
	public void OnConfirm()
	{
		// Only the panel itself is hidden here. HideNotification, which restores the hidden panels
		// and runs the callback, is handed to the shop window instead of being called.
		GUIManager.Instance.HidePanel(gameObject);
		ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
		shopWindow.Init();				
		shopWindow.SetButtonsCallback2(HideNotification, gameObject);
		if (GoogleAnalyticsWrapper.instance) GoogleAnalyticsWrapper.instance.LogScreen("notifications/shop");
	}
}
