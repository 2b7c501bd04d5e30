/*
 * Drives one achievement row and plays its level-up sequence. AnimateLevelReached first shows the
 * previous level's state. A coroutine then steps through timed stages: at 0.7 s the level sprite
 * animation starts and Update is enabled, at 0.8 s the label shows the new level, and at 1.8 s the
 * reward slot unlocks. At 3.1 s StopAnimationLevelReached disables the component and hides the
 * effects. While enabled, Update fills the bar from the previous level's value toward the new one
 * and spins the thumb.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

#region class AchievementUI
//############################################################################################
//############################################################################################

public class AchievementUI : MonoBehaviour
{
	/// <summary>
	/// Progress-bar fill per second in slider units, so a full 0-to-1 fill takes about 3.3 s.
	/// </summary>
	private const float SLIDER_SPEED = 0.3f;
	/// <summary>
	/// Degrees per second about the forward axis, which is -288, so the thumb turns while the bar
	/// fills.
	/// </summary>
	private const float THUMB_ROTATION_SPEED = -360f * 0.8f;

	public AchievementType achType;

	public UISprite spriteIcon;
	public UILabel labelLevel;
	public UILabel labelTitle;
	public UILabel labelDescription;
	public UIProgressBar progressBar;

	//IMPORTANT: do not change the order of objects in the inspector
	public AchievementPresentItemUI[] achievementItems;

	public UILabel[] achievementValues;

	public UISpriteAnimation lvlSpriteAnimation;

	public Transform thumbTransform;

	private float _sliderValue;
	private float _targetSliderValue;

	private AchievementPresentItemUI _animatedPresent;

	public void AnimateLevelReached(int levelReached)
	{
		var achievement = Achieving.Instance[achType];
		_sliderValue = achievement.GetProgressValueByLevel(levelReached - 1);
		_targetSliderValue = achievement.GetProgressValueByLevel(levelReached);
		// The slot index is the level minus one, so reaching level 1 animates slot 0; levelReached
		// must be at least 1.
		_animatedPresent = achievementItems[levelReached - 1];

		_SetPrevState(levelReached);
		StartCoroutine(_AnimateLevelReached(levelReached));
	}

	public void StopAnimationLevelReached()
	{
		enabled = false;
		NGUITools.SetActive(lvlSpriteAnimation.gameObject, false);
		if(_animatedPresent)
		{
			NGUITools.SetActive(_animatedPresent.animationUnlock.gameObject, false);
		}
	}

	public void SetProgressValue(float sliderValue)
	{
		// Lerp clamps the input to 0..1 and maps it into 0.01..0.97; for example, 0.5 becomes
		// 0.49.
		progressBar.value = Mathf.Lerp(0.01f, 0.97f, sliderValue);
	}

	private void _SetPrevState(int levelReached)
	{
		labelLevel.SetLocalizedText((levelReached - 1).ToString());
		SetProgressValue(_sliderValue);
		NGUITools.SetActive(_animatedPresent.labelLocked.gameObject, true);
	}

	private IEnumerator _AnimateLevelReached(int lvlReached)
	{
		yield return new WaitForSeconds(0.7f);
		_AnimateLevel();

		yield return new WaitForSeconds(0.1f);
		_AnimateText(lvlReached);

		yield return new WaitForSeconds(1.0f);
		_AnimatePresent();

		yield return new WaitForSeconds(1.3f);
		StopAnimationLevelReached();
	}

	private void _AnimateLevel()
	{
		enabled = true;
		NGUITools.SetActive(lvlSpriteAnimation.gameObject, true);
		lvlSpriteAnimation.Reset();
	}

	private void _AnimateText(int lvlReached)
	{
		labelLevel.SetLocalizedText(lvlReached.ToString());
	}

	private void _AnimatePresent()
	{
		_animatedPresent.lockSprite.enabled = false;
		NGUITools.SetActive(_animatedPresent.lockSpriteAnim.gameObject, true);
		_animatedPresent.lockSpriteAnim.Reset();
		NGUITools.SetActive(_animatedPresent.labelLocked.gameObject, false);

		// Invalidate recomputes the sprite's visibility, so the unlock animation is activated and
		// played only when the reward sprite is visible.
		_animatedPresent.itemSprite.Invalidate(false);
		bool isItemSpriteVisible = _animatedPresent.itemSprite.isVisible;
		NGUITools.SetActive(_animatedPresent.animationUnlock.gameObject, isItemSpriteVisible);
		if(isItemSpriteVisible)
		{
			_animatedPresent.animationUnlock.Play();
		}
	}

	private void Update()
	{
		if(_sliderValue < _targetSliderValue)
		{
			_sliderValue = Mathf.Min(_sliderValue + SLIDER_SPEED * Time.deltaTime, _targetSliderValue);
			SetProgressValue(_sliderValue);

			thumbTransform.Rotate(Vector3.forward, THUMB_ROTATION_SPEED * Time.deltaTime);
		}

		// Hides the unlock animation as soon as the reward sprite stops being visible while it
		// plays.
		if(_animatedPresent && NGUITools.GetActive(_animatedPresent.animationUnlock.gameObject))
		{
			_animatedPresent.itemSprite.Invalidate(false);
			var itemSpriteVisible = _animatedPresent.itemSprite.isVisible;
			if(!itemSpriteVisible)
			{
				NGUITools.SetActive(_animatedPresent.animationUnlock.gameObject, false);
			}
		}
	}
}

#endregion
