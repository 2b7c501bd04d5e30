/*
 * On press, optionally shares the current event, then advances the panel.
 */
using UnityEngine;

public class ButtonNextNotification : ButtonBase {

	public AchievementNotificationPanel achievementNotificationPanel;

	public bool share;

	protected override void Act() {
		base.Act();
		// Sharing must come first because NextNotification replaces the current event.
		if (share) {
			achievementNotificationPanel.ShareCurrent();
		}
		achievementNotificationPanel.NextNotification();
	}

}
