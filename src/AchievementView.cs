/*
 * Fills a scrolling list of achievement rows from Achieving.Instance, matching each row to an
 * achievement by index. InitList does the one-time setup of each row's reward slots, threshold
 * labels, lock state and shop click handlers. It then subscribes UpdateList to the arena's
 * achievingData notifications. UpdateList refreshes the icon, texts, progress and lock state, and
 * it also runs on every enable. Clicking a reward opens the shop on that item.
 */
using UnityEngine;

public class AchievementView : BaseScrollView<AchievementUI>
{
	public AchievementUI[] achRows;

	public void ChangePageConsists(AchievementType achType)
	{
		StartCoroutine(_ChangePage(Achieving.Instance.GetIndex(achType), 0.1f));
	}

	public void AnimateLevelReached(AchievementType achType, int lvlReached)
	{
		int index = Achieving.Instance.GetIndex(achType);
		var ui = achRows[index];
		ui.AnimateLevelReached(lvlReached);
	}

	protected override int GetListCount()
	{
		return Achieving.Instance.GetCount();
	}

	protected override void InitList()
	{
		achRows = rows;

		Achieving.Instance.CheckLevelUpAll();

		for(int index = 0; index < achRows.Length; index++)
		{
			var row = achRows[index];
			var ach = _GetAchievement(index);
			// A row's achievementValues and achievementItems arrays must hold at least
			// PresentsKeys.Length entries. A slot with an empty key keeps its inspector look and
			// gets no click handler.
			for(var i = 0; i < ach.PresentsKeys.Length; i++)
			{
				row.achType = ach.AchType;
				row.achievementValues[i].SetLocalizedText(ach.LevelValues[i].ToString());
				var itemUI = row.achievementItems[i];
				var currentPresentKey = ach.PresentsKeys[i];
				if(!string.IsNullOrEmpty(currentPresentKey))
				{
					var item = CatCustomizationKit.Instance.GetItemByNameKey(currentPresentKey);
					// A reward that is not yet Selectable shows both the lock sprite and the
					// locked label.
					itemUI.lockSprite.enabled = !item.Selectable();
					NGUITools.SetActive(itemUI.labelLocked.gameObject, !item.Selectable());
					// currentPresentKey is declared inside the loop, so each handler captures its
					// own slot's key.
					itemUI.mainButton.ButtonAction += (sender, e) => _GoToInfoMenu(currentPresentKey);
					var presentSprite = itemUI.itemSprite;
					// The sprite is swapped only if the atlas contains it; otherwise the slot
					// keeps its current sprite.
					if(presentSprite.atlas.GetSprite(item.GetSpriteName()) != null)
					{
						presentSprite.spriteName = item.GetSpriteName();
						presentSprite.MakePixelPerfect();
					}
				}
			}
		}

		ArenaConnect.Instance.Subscribe("achievingData", UpdateList);
	}

	private void OnEnable()
	{
		UpdateList();
	}

	private void OnDestroy()
	{
		// Skips the unsubscribe when the arena singleton no longer exists.
		if(!ArenaConnect.InstanceIsNull())
		{
			ArenaConnect.Instance.Unsubscribe("achievingData", UpdateList);
		}
	}

	protected override void UpdateList()
	{
		for(int index = 0; index < achRows.Length; index++)
		{
			var row = achRows[index];
			var ach = _GetAchievement(index);

			// For an achievement named X the icon is icon_X, falling back to icon_base when the
			// atlas lacks that sprite.
			var spriteName = "icon_" + ach.Name;
			if(row.spriteIcon.atlas.GetSprite(spriteName) == null)
			{
				spriteName = "icon_base";
			}
			row.spriteIcon.spriteName = spriteName;
			row.spriteIcon.MakePixelPerfect();

			row.labelLevel.SetLocalizedText(ach.Level.ToString());
			row.labelTitle.SetLocalizedText(ach.GetLocalizedTitle());
			row.labelDescription.SetLocalizedText(ach.GetLocalizedDescription());

			var pValue = ach.GetProgressValueToNextLevel();

			row.SetProgressValue(pValue);

			for(var i = 0; i < ach.PresentsKeys.Length; i++)
			{
				var itemUI = row.achievementItems[i];
				var currentPresentKey = ach.PresentsKeys[i];
				if(!string.IsNullOrEmpty(currentPresentKey))
				{
					var item = CatCustomizationKit.Instance.GetItemByNameKey(currentPresentKey);
					itemUI.lockSprite.enabled = !item.Selectable();
					NGUITools.SetActive(itemUI.labelLocked.gameObject, !item.Selectable());
				}
			}
		}
	}

	private void _GoToInfoMenu(string presentKey)
	{
		// Does nothing unless this object also carries a ButtonBase, whose hideObjects are passed
		// to the shop window.
		var btnAchievement = GetComponent<ButtonBase>();
		if(btnAchievement)
		{
			btnAchievement.InitClick(false);

			var shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
			shopWindow.Init();
			shopWindow.SetButtonsCallback(btnAchievement.hideObjects);
			shopWindow.OpenSubWindow(presentKey);
			if(GoogleAnalyticsWrapper.instance)
			{
				GoogleAnalyticsWrapper.instance.LogScreen("achievements/shop");
			}
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	private Achievement _GetAchievement(int number)
	{
		return Achieving.Instance[number];
	}
}
