/*
 * Share event for one achievement reaching a level. It supplies the notification text, an icon
 * sprite named after the achievement, and the item that level unlocks.
 */
using System;

public class AchievementReached : BaseShareEventClass {

	public AchievementReached(Achievement achievement, int levelReached) {
		AchievementR = achievement;
		LevelReached = levelReached;
	}

	public Achievement AchievementR { get; private set; }

	public int LevelReached { get; private set; }

	public string AchievementReachedName {
		get {
			return AchievementR.Name.Replace("_", " ").ToLower();
		}
	}

	public override string GetShareTitle() {
		return string.Empty;
	}
	
	public override string GetShareText() {
		return AchievementR.GetLocalizedNotificationText(LevelReached);
	}

	public override string GetShareIconSpriteName() {
		return "notif_icon_" + AchievementR.Name;
	}

	/// <summary>
	/// LevelReached is 1-based. Returns the item only when it exists and is not yet selectable, and
	/// null otherwise.
	/// </summary>
	public CatItem GetUnlockedCatItem() {
		var presentKey = AchievementR.PresentsKeys[LevelReached - 1];
		var item = CatCustomizationKit.Instance.GetItemByNameKey(presentKey);
		return (item != null && !item.Selectable()) ? item : null;
	}

}
