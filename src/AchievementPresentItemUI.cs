/*
 * Holds the inspector-assigned widgets for one achievement reward slot: the click button, reward
 * and lock sprites, locked label, lock-open sprite animation and unlock animation.
 */
using UnityEngine;

#region class AchievementPresentItemUI
//############################################################################################
//############################################################################################
public class AchievementPresentItemUI : MonoBehaviour
{
	public ButtonBase mainButton;
	public UISprite itemSprite;
	public UISprite lockSprite;
	public UILabel labelLocked;
	public UISpriteAnimation lockSpriteAnim;
	public Animation animationUnlock;
}
#endregion
