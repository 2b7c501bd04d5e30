/*
 * Holds widget references for an item info panel: icon, name, description and gift button, plus an
 * achievement-needed group and a buy-only group, each with cost, buy, ask and discount widgets.
 */
using UnityEngine;

public class InfoUI : MonoBehaviour 
{
	public UISprite itemIcon;
	public UILabel labelName;
	public UILabel labelDescription;
	public ButtonBase makeGiftButton;
	
	public GameObject goAchievementNeeded;
	public UILabel labelProgress;
	public UISprite achievementIcon;
	public ButtonBase achievementButton;
	public UILabel achUpgradeCost;
	public ButtonBase achBuyButton;
	public ButtonBase achAskButton;
	
	public UISprite achDiscountSprite;
	public UILabel achDiscountLabel;
	
	public GameObject goOnlyBuy;
	public UILabel upgradeCost;
	public ButtonBase buyButton;
	public ButtonBase askButton;
	
	public UISprite discountSprite;
	public UILabel discountLabel;
}
