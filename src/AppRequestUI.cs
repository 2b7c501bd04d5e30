/*
 * Inspector-wired widgets for one app request row: background, avatar, gift label, mark sprite,
 * and button groups for the gift, gift-request and bonus-level cases.
 */
using UnityEngine;

public class AppRequestUI : MonoBehaviour
{
	public UISprite spriteBack;
	public UITexture avatar;
	public UILabel giftLabel;

	public GameObject groupMakeGift;
	public ButtonBase getButton;
	public ButtonBase sendBackButton;

	public GameObject groupAskForGift;
	public ButtonBase makeGiftButton;

	public GameObject groupAskForBonusLevels;
	public ButtonBase helpButton;

	public UISprite spriteMark;
}
