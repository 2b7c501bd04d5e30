/*
 * Holds the sprites, discount label and button of one shop grid cell, which ShopItemView fills and
 * updates.
 */
using UnityEngine;

public class ShopItemUI : MonoBehaviour
{
	public string itemKey;
	public UISprite itemSprite;
	public UISprite emptyItemSprite;
	public UISprite selectionSprite;
	public UISprite pawSprite;
	public UISprite pawSpriteBuy;
	public UISprite discountSprite;
	public UILabel discountLabel;
	public ButtonBase mainButton;
}
