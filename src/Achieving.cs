/*
 * Lazily created singleton registry of all achievements, keyed by type. Friendly is added only
 * when the platform setting enables it. The constructor also copies the pairs into an array for
 * index access, in the dictionary's enumeration order. Level checks run either silently for all
 * achievements or with notifications for chosen types, then save and sync. Present lookups map an
 * item key to its achievement and 1-based level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class Achieving : IEnumerable<KeyValuePair<AchievementType, Achievement>> {

	private static Achieving _instance = null;

	private Dictionary<AchievementType, Achievement> _achievements;
	private KeyValuePair<AchievementType, Achievement>[] _achievementsArray;

	private Achieving() {

		_achievements = new Dictionary<AchievementType, Achievement>();

		_AddAchievement( new Achievement( AchievementType.Collector, "collector",
				new int[]{40, 100, 250}, false, "I1.png", new string[]{"baseball", "ozzy", "bow_head"} ) );
		_AddAchievement( new Achievement( AchievementType.LoverOfCats, "lover_of_cats",
				new int[]{50, 150, 250}, true, "I2.png", new string[]{"propeller", "red_necktie", "beard"}) );
		if (ApplicationUtil.Instance.PlatformSettings.IsFriendlyAchievmentEnabled()) {
			_AddAchievement(new Achievement(AchievementType.Friendly, "friendly",
				new int[] { 10, 15, 30 }, true, "I4.png", new string[]{"rap", "tutu", "crown"}));
		}
		_AddAchievement(new Achievement(AchievementType.Inventor, "inventor",
			new int[] { 10, 30, 50 }, false, "I5.png", new string[] { "skin_5", "skin_9", "skin_13" }));
		// Winner
		_AddAchievement(new Achievement(AchievementType.Winner, "winner",
			new int[] { 20, 50, 100 }, false, "I7.png", new string[] { "skin_3", "skin_7", "skin_12" }));
		_AddAchievement( new Achievement( AchievementType.Champion, "champion",
				new int[]{40, 80, 150}, false, "I6.png",
				new string[]{"black_glasses", "star", "devil"} ) );
		_AddAchievement( new Achievement( AchievementType.Recordsman, "recordsman",
				new int[]{100000, 250000, 500000}, false, "I8.png", 
				new string[]{"skin_2", "skin_10", "skin_15"}) );
		_AddAchievement( new Achievement( AchievementType.Polyglot, "polyglot",
				new int[]{25, 50, 75}, true, "I9.png",
				new string[]{"horns", "mohawk", "academic"} ) );

		// A snapshot array backs GetCount, the int indexer and GetIndex.
		_achievementsArray = new KeyValuePair<AchievementType, Achievement>[_achievements.Count];
		int i = 0;
		foreach ( KeyValuePair<AchievementType, Achievement> pair in _achievements ) {
			_achievementsArray[i] = new KeyValuePair<AchievementType, Achievement>( pair.Key,
				pair.Value );
			++i;
		}

	}

	IEnumerator IEnumerable.GetEnumerator() {
		return _achievements.GetEnumerator();
	}

	public static Achieving Instance {
		get {
			if ( _instance == null ) {
				_instance = new Achieving();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The next Instance access rebuilds every achievement, reloading levels and values from
	/// ProgressUtil.
	/// </summary>
	public static void DeleteAchieving() {
		_instance = null;
	}

	private void _AddAchievement(Achievement ach) {
		// Dictionary.Add throws if the same type is registered twice.
		_achievements.Add( ach.AchType, ach  );
	}

	public IEnumerator<KeyValuePair<AchievementType, Achievement>> GetEnumerator() {
		return _achievements.GetEnumerator();
	}

	public int GetCount() {
		return _achievementsArray.Length;
	}

	public Achievement this[int i] {
		get {
			return _achievementsArray[i].Value;
		}
	}

	public Achievement this[AchievementType at] {
		get {
			return _achievements[at];
		}
	}

	public bool ContainsKey(AchievementType at) {
		return _achievements.ContainsKey(at);
	}

	public int GetIndex(AchievementType at) {
		for (int i = 0; i < _achievementsArray.Length; ++i) {
			if ( _achievementsArray[i].Key == at ) {
				return i;
			}
		}
		// Returns -1 for a type that is not registered, such as Friendly when it is disabled.
		return -1;
	}

	/// <summary>
	/// Обновить прогресс по всем ачивкам
	/// </summary>
	public void CheckLevelUpAll() {
		foreach (KeyValuePair<AchievementType, Achievement> achIts in _achievementsArray) {
			achIts.Value.CheckLevelUp();
		}
	}

	/// <summary>
	/// Every type passed must be registered, or the indexer throws KeyNotFoundException. A final
	/// save and sync follow all the checks.
	/// </summary>
	public void CheckLevelUp(params AchievementType[] achTypes) {

		foreach (AchievementType at in achTypes) {
			Achievement achievement = _achievements[at];
			achievement.CheckLevelUp(true);
		}

		ProgressUtil.Instance.CurrentPlayer.Save();
		ProgressUtil.Instance.MyGameData.SyncMyData<AchievingData>("achievingData");
	}

	/// <summary>
	/// True only when some achievement offers the item and its level has reached the unlocking
	/// level.
	/// </summary>
	public bool IsUnlockedByAchievement(string presentKey) {
		
		var achievementAndLevel = GetAchievementNeededForPresent(presentKey);
		if (achievementAndLevel.Key != null && (achievementAndLevel.Key.Level >= achievementAndLevel.Value)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Возвращает ачивку, которая нужна для разблокировки предмета, и уровень на котором предмет будет разблокирован.
	/// </summary>
	/// <returns>Ачивменты и её уровень. Если предмет не привязывается ни к какой ачивке - null и уровень равный 0.</returns>
	public KeyValuePair<Achievement, int> GetAchievementNeededForPresent(string presentKey) {

		// The first matching achievement wins, and the level is the key's position plus one.
		foreach (var achAndItsIdx in this) {
			var ach = achAndItsIdx.Value;

			for (int i = 0; i < ach.PresentsKeys.Length; i++) {
				if (presentKey.Equals(ach.PresentsKeys[i])) {
					return new KeyValuePair<Achievement, int>(ach, i + 1);
				}
			}
		}
		return new KeyValuePair<Achievement, int>(null, 0);
	}
}
