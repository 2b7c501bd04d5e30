/*
 * Shows queued share events one at a time in a panel, hiding hideObjects while it is visible and
 * restoring them when the queue runs out. NextNotification pulls events from
 * AchievingNotification. When a run of achievement events ends, it can first open an achievement
 * popup and continue once that popup's buttons fire. The share and login buttons follow the login
 * state; after a SocialAction event they are refreshed in Update. Hiding may show a reward ad and
 * then runs the one-shot callback.
 */
using UnityEngine;
using System;

public class AchievementNotificationPanel : MonoBehaviour {

	public UILabel label;
	public UISprite sprite;
	public GameObject[] hideObjects;

	public AudioClip achievementReachedSound;

	public GameObject buttonShare;
	public GameObject buttonLogin;

	/// <summary>
	/// Invoked once when the panel finally hides, then cleared.
	/// </summary>
	public Action callback;

	/// <summary>
	/// Set by the social event handler and consumed in Update, so the button toggling happens
	/// inside the frame loop.
	/// </summary>
	private bool _invokedOnSocialAction = false;

	private BaseShareEventClass _current;

	/// <summary>
	/// An instance is needed only when the panel is not already on scene and events are waiting.
	/// </summary>
	public bool NeedInstance() {
		return !GUIManager.Instance.IsUIObjectOnScene(gameObject) && AchievingNotification.Instance.IsAchievementReached();
	}

	/// <summary>
	/// Example: if the current event is an achievement and the next is a level-complete event, the
	/// popup for the current achievement opens first and the next event shows afterwards.
	/// Consecutive achievement events skip the popup until the last one in the run.
	/// </summary>
	public bool NextNotification() {

		var current = _current;
		var next = AchievingNotification.Instance.GetNextAchievementReached();

		if (current is AchievementReached && !(next is AchievementReached)) {
			_TryShowAchWindow(current as AchievementReached, () => NextNotification(next));
			// Reports whether another event follows, even though it is shown later from the popup
			// callback.
			return next != null;
		}

		return NextNotification(next);
	}

	public bool NextNotification(BaseShareEventClass next) {

		// Passing null hides the panel and ends the sequence.
		_current = next;

		if (_current != null) {
			_ShowNotification( _current );
			return true;
		} else {
			_HideNotification();
			return false;
		}
	}

	public void ShareCurrent() {
		if (_current is AchievementReached) {
			SocialMain.Instance.ShareAchievement(_current as AchievementReached, null);
		}
		else if (_current is LevelCompleteEvent) {
			SocialMain.Instance.ShareLevelCompleted(_current as LevelCompleteEvent, null);
		}
		else if (_current is UnlockRoomEvent) {
			SocialMain.Instance.ShareRoomUnlocked(_current as UnlockRoomEvent, null);
		}
	}

	public void OnSocialAction(object source, SocialEventArgs e) {
		_invokedOnSocialAction = true;
	}

	private void Start() {
		SocialMain.Instance.SocialAction += OnSocialAction;
	}

	private void Update() {

		if (_invokedOnSocialAction) {

			bool isLoggedIn = SocialMain.Instance.IsLoggedIn();
			NGUITools.SetActive( buttonShare, isLoggedIn );
			NGUITools.SetActive( buttonLogin, !isLoggedIn );

			_invokedOnSocialAction = false;
		}
	}

	private void OnDestory() {
		SocialMain.Instance.SocialAction -= OnSocialAction;
	}

	private void _ShowNotification(BaseShareEventClass shareEvent) {

		SoundUtil.Instance.PlaySound(achievementReachedSound, 1);
		GUIManager.Instance.ShowPanel( gameObject );

		foreach (GameObject go in hideObjects) {
			GUIManager.Instance.HidePanel( go );
		}

		label.SetLocalizedText(shareEvent.GetShareText());

		string spriteName = shareEvent.GetShareIconSpriteName();
		// Falls back to the base icon when no name is given or the atlas lacks that sprite.
		if (string.IsNullOrEmpty(spriteName) || (sprite.atlas.GetSprite(spriteName) == null)) {
			spriteName = "notif_icon_base";
		}
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();

		bool isLoggedIn = SocialMain.Instance.IsLoggedIn();
		NGUITools.SetActive( buttonShare, isLoggedIn );
		NGUITools.SetActive( buttonLogin, !isLoggedIn );

	}

	private void _HideNotification() {

		// In the free version, adsShown is incremented only when the reward ad is actually shown.
		if (ProgressUtil.Instance.IsFreeVersion() && AdManager.Instance.ShowAdRewardAchievement()) {
			KillAdNotification.adsShown++;
		}

		_HideNotificationDirectly();
	}

	private void _HideNotificationDirectly() {

		GUIManager.Instance.HidePanel(gameObject);
		foreach (GameObject go in hideObjects) {
			GUIManager.Instance.ShowPanel( go );
		}
		if (callback != null) {
			// The field is cleared before the call, so a callback that sets a new callback does
			// not lose it or run twice.
			var tempCb = callback;
			callback = null;
			tempCb();
		}
	}

	/// <summary>
	/// Opens the achievement popup only when the reached level unlocks an item that is not yet
	/// selectable; otherwise it continues at once with cb. The popup's buttons run cb.
	/// </summary>
	private void _TryShowAchWindow(AchievementReached ar, Action cb) {

		var item = ar.GetUnlockedCatItem();

		if (item != null) {
			GUIManager.Instance.HidePanel(gameObject);
			var popupWindow = PopupWindow.GetInstance<PopupWindow>("GUI/Popups/AchievingWindow");
			popupWindow.Init();
			popupWindow.SetButtonsCallback2(cb, gameObject);
			var achView = popupWindow.GetComponentInChildren<AchievementView>();
			achView.ChangePageConsists(ar.AchievementR.AchType);
			achView.AnimateLevelReached(ar.AchievementR.AchType, ar.LevelReached);
			if ((bool)GoogleAnalyticsWrapper.instance) {
				GoogleAnalyticsWrapper.instance.LogScreen("level/achievements");
			}
		}
		else {
			cb();
		}
	}

}
