/*
 * Holds widget references for one customization item row: icon, lock, select, buy and gift
 * buttons, discount, cost, name and background.
 */
using UnityEngine;

public class CustomizationUI : MonoBehaviour 
{
	public UISprite spriteIcon;
	public UISprite spriteLock;
	public ButtonBase selectButton;
	public ButtonBase buyButton;
	public UISprite discountSprite;
	public UILabel discountLabel;
	public UILabel labelCost;
	public ButtonBase makeGiftButton;
	public UILabel labelName;
	public UISprite spriteBg;
}
