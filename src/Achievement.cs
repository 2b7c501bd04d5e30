/*
 * Tracks one achievement's progress value and its level from 0 to MAX_LEVEL, reading the value
 * from ProgressUtil counters and storing both value and level through ProgressUtil. The
 * constructor loads the stored level and refreshes the value. CheckLevelUp later re-reads the
 * value and raises the level past each threshold in LevelValues it now meets; it can also queue
 * reached-notifications and item-unlock notices. The localized getters build title, description,
 * progress, status and notification texts from keys prefixed with Name, formatted with the current
 * value.
 */
using UnityEngine;

public class Achievement {

	public const int MAX_LEVEL = 3;
	private int _value;
	private int _upgradeValue;

	private bool _saveValueDirectlyInPrefs;

	/// <summary>
	/// PresentsKeys holds one item key per level, indexed by level minus one. It defaults to null,
	/// and the methods that index it expect it to be set.
	/// </summary>
	public Achievement(AchievementType achType, string name, int[] levelValues,
		bool saveValueDirectlyInPrefs, string sharePicName, string[] presentsKeys = null) {
		AchType = achType;
		Name = name;
		LevelValues = levelValues;
		// Level is read from storage before the value is recomputed, so the saved level survives
		// construction unchanged.
		Level = ProgressUtil.Instance.GetAchievementLevel(Name);
		// AchType is assigned above, which matters because _GetValue switches on it to pick its
		// source counter.
		_value = _GetValue( true );
		_saveValueDirectlyInPrefs = saveValueDirectlyInPrefs;
		SharePicName = sharePicName;
		PresentsKeys = presentsKeys;
	}

	#region Properties

	public AchievementType AchType
	{
		get;
		private set;
	}

	public string Name
	{
		get;
		private set;
	}

	public int Level
	{
		get;
		private set;
	}

	public int[] LevelValues
	{
		get;
		private set;
	}

	public string SharePicName
	{
		get;
		private set;
	}

	public string[] PresentsKeys
	{
		get;
		private set;
	}

	#endregion

	#region Public

	/// <summary>
	/// Возвращает процент состояния ачивки от начала и до конца
	/// </summary>
	/// <returns>Значение от 0 до 1</returns>
	public float GetProgressValueToNextLevel() {

		return GetProgressValueByLevel(Level, _value);

	}

	/// <summary>
	/// Returns overall progress across all three levels as a fraction from 0 to 1. Level 3 returns
	/// 1 early, since LevelValues[3] would be out of range.
	/// </summary>
	public float GetProgressValueByLevel(int level, int value = 0) {

		if (level == 3) {
			return 1;
		}

		int lastLevelValue = (level > 0) ? LevelValues[level - 1] : 0;
		int levelValue = (level >= 0) ? LevelValues[level] : 0;
		// Example with thresholds {40, 100, 250}, level 1 and _value 70: lastLevelValue is 40 and
		// levelValue is 100. InverseLerp gives 0.5, so the result is (1 + 0.5) / 3 = 0.5.
		// InverseLerp clamps to 0..1, so a value past the threshold never pushes the result beyond
		// the next level.
		return (level + Mathf.InverseLerp( lastLevelValue, levelValue, _value )) / 3;

	}

	public int GetValue() {

		return _value;

	}

	public string GetLocalizedTitle() {
		return Language.Get(Name + ".title", "Achieving");
	}

	public string GetLocalizedDescription() {
		return string.Format(Language.GetPluralized(Name + ".description", "Achieving", _value), _value);
	}

	public string GetLocalizedProgressText(int levelReached) {

		// Progress is shown against the last, highest threshold, not the next one.
		var lastLevelValue = LevelValues[LevelValues.Length - 1];
		return string.Format(Language.Get(Name + ".progress", "Achieving"), _value, lastLevelValue, levelReached);
	}

	public string GetLocalizedStatus() {
		// Gives, for example, "1/3" until MAX_LEVEL is reached, then the localized "received"
		// text.
		return ((Level < MAX_LEVEL) ? Level + "/" + MAX_LEVEL : Language.Get("received", "Achieving"));
	}

	public string GetLocalizedProgressForLevel(int levelNeeded) {
		// levelNeeded is 1-based, so level 1 compares against LevelValues[0].
		return ((Level < levelNeeded) ? _value + "/" + LevelValues[levelNeeded - 1] : Language.Get("received.short", "Achieving"));
	}

	public string GetLocalizedLinkName() {
		string locKey = "achieving." + Name;
		string linkText = UserProfile.GetLocalizedTextForProfile(locKey, "Social", ProgressUtil.Instance.Accounts.MyProfile);
		return string.Format(linkText, _value);
	}

	public string GetLocalizedLinkDescription() {
		string locKey = "achieving." + Name + ".text";
		string linkDescr = UserProfile.GetLocalizedTextForProfile(locKey, "Social", ProgressUtil.Instance.Accounts.MyProfile);
		return string.Format(linkDescr, _value);
	}

	public string GetLocalizedSoonNotification() {
		// Example with thresholds {40, 100, 250}, Level 1 and _value 70: left is 100 - 70 = 30,
		// and the next present is PresentsKeys[1].
		int left = (Level < MAX_LEVEL) ? LevelValues[Level] - _value : 0;
		CatItem nextPresent = CatCustomizationKit.Instance.GetItemByNameKey(PresentsKeys[Level]);
		return string.Format(Language.GetPluralized(Name + ".soon", "Achieving", left), left, nextPresent.GetLocalizedName());
	}

	public string GetLocalizedNotificationText(int levelReached) {

		System.Text.StringBuilder sb = new System.Text.StringBuilder(192);

		string locTemplateKey = "achievement_reached";

		// Turns literal backslash-n sequences in the localized template into real line breaks.
		string locTemplate = Language.Get(locTemplateKey, "Achieving").Replace("\\n", "\n");
		sb.Append(string.Format(locTemplate, GetLocalizedTitle(), levelReached));
		sb.Append("\n");
		string progressText = GetLocalizedProgressText(levelReached);
		sb.Append(progressText);

		return sb.ToString();
	}

	/// <summary>
	/// The loop starts at the current Level, so only newly reached levels count. Example with Level
	/// 0, value 120 and thresholds {40, 100, 250}: i=0 sets Level 1 and i=1 sets Level 2, while i=2
	/// fails. That returns true, and with notify it queues two notifications. Each level reached is
	/// stored, saved and synced on its own.
	/// </summary>
	public bool CheckLevelUp(bool notify = false) {

		var valueAchieved = false;
		_value = _GetValue( true );
		for (int i = Level; i < LevelValues.Length; i++) {
			if (_value >= LevelValues[i]) {
				Level = i + 1;
				valueAchieved = true;

				ProgressUtil.Instance.SetAchievementLevel(Name, Level);

				if (notify) {
					AchievingNotification.Instance.AddAchievementReached(new AchievementReached(this, Level));
					CheckItemUnlockedByAchievement(Level);
				}
				ProgressUtil.Instance.CurrentPlayer.Save();
				ProgressUtil.Instance.MyGameData.SyncMyData<AchievingData>("achievingData");
			}

		}

		return valueAchieved;
	}

	/// <summary>
	/// Recomputes Level from zero using only the stored value, not the live counters, so it can
	/// lower the level. It queues no notification.
	/// </summary>
	public void CalcLevel() {

		_value = ProgressUtil.Instance.GetAchievementValue(Name);
		Level = 0;
		for (int i = 0; i < LevelValues.Length; i++) {
			if (_value >= LevelValues[i]) {
				Level = i + 1;
			}
		}
		ProgressUtil.Instance.SetAchievementLevel(Name, Level);
	}

	/// <summary>
	/// Returns true only when the level's present key is non-empty and that item is still locked;
	/// in that case it also queues a short unlock notice.
	/// </summary>
	public bool CheckItemUnlockedByAchievement(int levelReached) {

		string presentKey = PresentsKeys[levelReached - 1];
		if (!string.IsNullOrEmpty(presentKey)) {
			CatItem present = CatCustomizationKit.Instance.GetItemByNameKey(presentKey);
			if (present.IsLocked()) {
				ShortNotificationsQueue.instance.AddShortNotification(new ShortNotification(
						ShortNotificationType.CatItemUnlocked, presentKey, string.Empty), true);
				return true;
			}
		}
		return false;
	}

	#endregion

	/// <summary>
	/// The counter-backed types take their value from ProgressUtil totals, and every other type
	/// uses its stored value. With copyValueToPrefs set, the result is written back under Name.
	/// </summary>
	private int _GetValue( bool copyValueToPrefs = false ) {

		int value = 0;
		switch (AchType) {
		case AchievementType.Collector:
			value = ProgressUtil.Instance.GetTotalStars();
			break;
		case AchievementType.Inventor:
			value = ProgressUtil.Instance.GetTotalInventoryPassed();
			break;
		case AchievementType.Winner:
			value = ProgressUtil.Instance.GetTotalCompleted();
			break;
		case AchievementType.Champion:
			value = ProgressUtil.Instance.GetTotalCompletedWith3Stars();
			break;
		case AchievementType.Recordsman:
			value = ProgressUtil.Instance.GetTotalPoints();
			break;
		default:
			value = ProgressUtil.Instance.GetAchievementValue(Name);
			break;
		}
		if ( copyValueToPrefs ) {
			ProgressUtil.Instance.SetAchievementValue(Name, value, false);
		}
		return value;
	}

}
