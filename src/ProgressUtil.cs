using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hub of the player's state. Progress is kept by CurrentPlayer in PlayerPrefs under the
/// per-user prefix ("0.59Za." + userId + "."), with the key names of ConstProgressKeys. Only the
/// paid-version flag is kept for the whole installation. It also hands out the services of the
/// Steam build: accounts, game data, leaderboard, inventory and app requests.
/// </summary>
public class ProgressUtil
{
	static ProgressUtil _instance;

	/// <summary>
	/// Every tutorial (FUI) kept under "fui.{key}" and synced in commonData. Level tutorials are
	/// kept in the level progress instead.
	/// </summary>
	static readonly string[] TUTORIALS_KEYS = new string[]
	{
		ConstProgressKeys.KEY_FUI_MAIN_MENU,
		ConstProgressKeys.KEY_FUI_HALL,
		ConstProgressKeys.KEY_FUI_RATING,
		ConstProgressKeys.KEY_FUI_ACHIEVING,
		ConstProgressKeys.KEY_FUI_SHOP_BUY_ITEM,
		ConstProgressKeys.KEY_FUI_SHOP_TAKE_SCREENSHOT,
		ConstProgressKeys.KEY_FUI_SHOP_SHARE_SCREENSHOT,
		ConstProgressKeys.KEY_FUI_SHOP_CUSTOMIZE,
		ConstProgressKeys.KEY_FUI_CAT_DRAG,
		ConstProgressKeys.KEY_FUI_CAT_PURR,
		ConstProgressKeys.KEY_FUI_DANCING_CATS,
		ConstProgressKeys.KEY_FUI_IHELP
	};

	ArenaGameData _arenaGameData;
	ArenaInventory _arenaInventory;
	SteamworkLeaderboard2 _leaderboard;
	bool _leaderboardInitialized;

	public static ProgressUtil Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ProgressUtil();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Builds only plain objects, none of which reads ProgressUtil.Instance back.
	/// </summary>
	ProgressUtil()
	{
		CurrentPlayer = new PlayerProgress();
		Accounts = new SteamworksAccounts();
		MyGameData = new SteamworksGameData();
		_arenaGameData = new ArenaGameData();
		_arenaInventory = new ArenaInventory();
	}

	#region Services

	public IPlayerProgress CurrentPlayer { get; private set; }

	public BaseAccounts Accounts { get; private set; }

	/// <summary>
	/// Uploads this player's data (Steam build: upload only, no merge).
	/// </summary>
	public IMyGameData MyGameData { get; private set; }

	/// <summary>
	/// Reads friends' data from Arena.
	/// </summary>
	public IUsersGameData UsersGameData
	{
		get { return _arenaGameData; }
	}

	/// <summary>
	/// Arena inventory: the stars bought on Steam arrive through it.
	/// </summary>
	public IInventory Inventory
	{
		get { return _arenaInventory; }
	}

	/// <summary>
	/// Requests and gifts go through Arena, as the accounts address them by Arena ids.
	/// </summary>
	public IAppRequests AppRequests
	{
		get { return _arenaInventory; }
	}

	/// <summary>
	/// Built on first use. The Steam leaderboard sets itself up only once Steam is running, so it is
	/// set up again when Steam comes up later.
	/// </summary>
	public ILeaderboard Leaderboard
	{
		get
		{
			if (_leaderboard == null)
			{
				_leaderboard = new SteamworkLeaderboard2();
				_leaderboardInitialized = _leaderboard.IsReady();
			}
			else if (!_leaderboardInitialized && _leaderboard.IsReady())
			{
				_leaderboard.Init();
				_leaderboardInitialized = true;
			}
			return _leaderboard;
		}
	}

	#endregion

	#region Stars

	public int GetStarsBalance()
	{
		return CurrentPlayer.GetInt(ConstProgressKeys.KEY_STARS_BALANCE);
	}

	public void SetStarsBalance(int v)
	{
		CurrentPlayer.SetInt(ConstProgressKeys.KEY_STARS_BALANCE, v);
	}

	/// <summary>
	/// The balance is always written to prefs. withPrefs also saves the player, saveToCloud uploads
	/// commonData, and shouldAnim lets the bank button count the change.
	/// </summary>
	public void AddStarsBalance(int amount, bool shouldAnim = false, bool saveToCloud = true, bool withPrefs = true)
	{
		SetStarsBalance(GetStarsBalance() + amount);
		if (withPrefs)
		{
			CurrentPlayer.Save();
		}
		_OnStarsBalanceChanged(shouldAnim ? amount : 0);
		if (saveToCloud)
		{
			MyGameData.SyncMyData<CommonGameData>("commonData");
		}
	}

	/// <summary>
	/// Fails and changes nothing when cost is above the balance. On success the
	/// discount given is used up.
	/// </summary>
	public bool TrySpendStars(int cost, string inventoryItem, int count, Discount discount = null)
	{
		if (cost > GetStarsBalance())
		{
			return false;
		}

		if (discount != null)
		{
			discount.Use();
		}
		GUILog.AddLine("inapp", "spend stars " + cost + " for " + inventoryItem + " x" + count);
		AddStarsBalance(-cost, true);
		return true;
	}

	public int GetStarsFilled()
	{
		return CurrentPlayer.GetInt(ConstProgressKeys.KEY_STARS_FILLED);
	}

	public void SetStarsFilled(int v)
	{
		CurrentPlayer.SetInt(ConstProgressKeys.KEY_STARS_FILLED, v);
	}

	public int GetStarsDB()
	{
		return CurrentPlayer.GetInt(ConstProgressKeys.KEY_STARS_DB);
	}

	public void SetStarsDB(int v)
	{
		CurrentPlayer.SetInt(ConstProgressKeys.KEY_STARS_DB, v);
	}

	public int GetStarsAdReward()
	{
		return CurrentPlayer.GetInt(ConstProgressKeys.KEY_STARS_AD_REWARD);
	}

	public void SetStarsAdReward(int v)
	{
		CurrentPlayer.SetInt(ConstProgressKeys.KEY_STARS_AD_REWARD, v);
	}

	public int GetStarsGift()
	{
		return CurrentPlayer.GetInt(ConstProgressKeys.KEY_STARS_GIFT);
	}

	public void SetStarsGift(int v)
	{
		CurrentPlayer.SetInt(ConstProgressKeys.KEY_STARS_GIFT, v);
	}

	/// <summary>
	/// Set when a level's stars change, cleared once starsCollected is saved on Arena.
	/// </summary>
	public bool IsTotalStarsCountChanged()
	{
		return CurrentPlayer.IsExists(ConstProgressKeys.KEY_TOTAL_STARS_CHANGED);
	}

	public void SetTotalStarsCountChanged(bool v)
	{
		CurrentPlayer.SetBool(ConstProgressKeys.KEY_TOTAL_STARS_CHANGED, v);
	}

	/// <summary>
	/// Listeners subscribe through PaymentMain.Instance, so with no PaymentMain there is nobody to
	/// tell.
	/// </summary>
	void _OnStarsBalanceChanged(int fillAmount)
	{
		if (!PaymentMain.InstanceIsNull())
		{
			PaymentMain.Instance.InvokeStarsBalanceChangedAction(fillAmount);
		}
	}

	#endregion

	#region Paid version

	/// <summary>
	/// The paid version belongs to the installation, not to a user.
	/// </summary>
	public bool IsFreeVersion()
	{
		return PlayerPrefs.GetInt(ConstProgressKeys.PAID_VERSION) <= 0;
	}

	/// <summary>
	/// Only PaymentMain calls this, after the paid_version purchase.
	/// </summary>
	public void UpdateToPaidVersion()
	{
		PlayerPrefs.SetInt(ConstProgressKeys.PAID_VERSION, 1);
	}

	/// <summary>
	/// Grants the paid-version bonus once per user, and only in the paid version.
	/// </summary>
	public void CheckForPaidVersionBonus()
	{
		if (IsFreeVersion() || IsBonusForPaidVersionUsed())
		{
			return;
		}

		SetBonusForPaidVersion(true);
		AddStarsBalance(InternalCosts.instance.GetBonusForPaidVersion(), true);
	}

	public bool IsBonusForPaidVersionUsed()
	{
		return CurrentPlayer.IsExists(ConstProgressKeys.KEY_BONUS_FOR_PAID_VERSION);
	}

	public void SetBonusForPaidVersion(bool v)
	{
		CurrentPlayer.SetBool(ConstProgressKeys.KEY_BONUS_FOR_PAID_VERSION, v);
	}

	#endregion

	#region Timers

	public long GetDailyBonusStartTicks()
	{
		return CurrentPlayer.GetLong(ConstProgressKeys.KEY_DAILY_BONUS_START_TICKS);
	}

	public void SetDailyBonusStartTicks(long v)
	{
		_SetTicks(ConstProgressKeys.KEY_DAILY_BONUS_START_TICKS, v);
	}

	public int GetDailyBonusDaysInARow()
	{
		return CurrentPlayer.GetInt(ConstProgressKeys.KEY_DAILY_BONUS_DAYS_IN_A_ROW);
	}

	public void SetDailyBonusDaysInARow(int v)
	{
		CurrentPlayer.SetInt(ConstProgressKeys.KEY_DAILY_BONUS_DAYS_IN_A_ROW, v);
	}

	public long GetLastHelpTicks()
	{
		return CurrentPlayer.GetLong(ConstProgressKeys.KEY_LAST_HELP_TICKS);
	}

	public void SetLastHelpTicks(long v)
	{
		_SetTicks(ConstProgressKeys.KEY_LAST_HELP_TICKS, v);
	}

	public long GetLastFreeGiftTicks()
	{
		return CurrentPlayer.GetLong(ConstProgressKeys.KEY_LAST_FREE_GIFT_TICKS);
	}

	/// <summary>
	/// -1 stamps the current time.
	/// </summary>
	public void SetLastFreeGiftTicks(long v)
	{
		_SetTicks(ConstProgressKeys.KEY_LAST_FREE_GIFT_TICKS, v);
	}

	/// <summary>
	/// -1 stamps the current time.
	/// </summary>
	public void SetSalesWindowLastShowTicks(long v)
	{
		_SetTicks(ConstProgressKeys.KEY_SALES_WINDOW_LAST_SHOW_TICKS, v);
	}

	/// <summary>
	/// True when the sales window was never shown, or was last shown a day ago or more.
	/// </summary>
	public bool ShouldShowSalesWindow()
	{
		return IsDayPassedSince(CurrentPlayer.GetLong(ConstProgressKeys.KEY_SALES_WINDOW_LAST_SHOW_TICKS));
	}

	/// <summary>
	/// True when ticks is unset, later than now (the clock went back) or a day or more ago.
	/// </summary>
	public static bool IsDayPassedSince(long ticks)
	{
		long now = DateTime.Now.Ticks;
		return ticks <= 0 || ticks > now || now - ticks >= TimeSpan.TicksPerDay;
	}

	/// <summary>
	/// The marker of the last sync with Arena, compared with the server's before a merge.
	/// </summary>
	public string GetLastConnect()
	{
		return CurrentPlayer.GetString(ConstProgressKeys.KEY_LAST_CONNECT);
	}

	public void SetLastConnect(string v)
	{
		CurrentPlayer.SetString(ConstProgressKeys.KEY_LAST_CONNECT, v);
	}

	/// <summary>
	/// Ticks are local time, as CommonGameData stamps them; a negative value means now.
	/// </summary>
	void _SetTicks(string key, long v)
	{
		CurrentPlayer.SetLong(key, v < 0 ? DateTime.Now.Ticks : v);
	}

	#endregion

	#region Discounts

	/// <summary>
	/// A discount is active while it holds a value: "active", or the key of its cat item.
	/// </summary>
	public bool IsDiscountActive(string key)
	{
		return !string.IsNullOrEmpty(GetDiscountValue(key));
	}

	public string GetDiscountValue(string key)
	{
		return CurrentPlayer.GetString(string.Format(ConstProgressKeys.KEY_DISCOUNT_ACTIVE, key));
	}

	/// <summary>
	/// Null or empty ends the discount.
	/// </summary>
	public void SetActiveDiscount(string key, string value)
	{
		CurrentPlayer.SetString(string.Format(ConstProgressKeys.KEY_DISCOUNT_ACTIVE, key), value);
	}

	#endregion

	#region Tutorials

	public IEnumerable<string> GetAllTutorialsKeys()
	{
		return TUTORIALS_KEYS;
	}

	public bool IsFUICompleted(string key)
	{
		return CurrentPlayer.IsExists(string.Format(ConstProgressKeys.KEY_FUI, key));
	}

	public void SetFUICompleted(string key, bool v)
	{
		CurrentPlayer.SetBool(string.Format(ConstProgressKeys.KEY_FUI, key), v);
	}

	public bool IsLevelFUICompleted(Level lvl)
	{
		return CurrentPlayer.GetLevelProgress(lvl).GetFlag(LevelProgressFlags.TutorialCompleted);
	}

	public void SetLevelFUICompleted(Level lvl, bool v)
	{
		_SetLevelFlag(lvl, LevelProgressFlags.TutorialCompleted, v);
	}

	#endregion

	#region Rooms

	/// <summary>
	/// The first room is always open.
	/// </summary>
	public bool IsRoomOpened(int room)
	{
		return room <= 1 || CurrentPlayer.IsExists(string.Format(ConstProgressKeys.KEY_OPENED, room));
	}

	/// <summary>
	/// save also saves the player and uploads the rooms.
	/// </summary>
	public void SetRoomOpened(int room, bool v, bool save)
	{
		CurrentPlayer.SetBool(string.Format(ConstProgressKeys.KEY_OPENED, room), v);
		if (save)
		{
			_SaveRooms();
		}
	}

	public bool IsBonusLevelUnlocked(int room)
	{
		return CurrentPlayer.IsExists(string.Format(ConstProgressKeys.KEY_BONUS_LEVEL_UNLOCKED, room));
	}

	/// <summary>
	/// save also saves the player and uploads the rooms.
	/// </summary>
	public void SetBonusLevelUnlocked(int room, bool v, bool save)
	{
		CurrentPlayer.SetBool(string.Format(ConstProgressKeys.KEY_BONUS_LEVEL_UNLOCKED, room), v);
		if (save)
		{
			_SaveRooms();
		}
	}

	/// <summary>
	/// How many regular levels of the room are completed in a row from its first one.
	/// </summary>
	public int GetCompleted(int room)
	{
		return CurrentPlayer.GetInt(string.Format(ConstProgressKeys.KEY_COMPLETED, room));
	}

	public void SetCompletedDirectly(int room, int count)
	{
		CurrentPlayer.SetInt(string.Format(ConstProgressKeys.KEY_COMPLETED, room), count);
	}

	/// <summary>
	/// Counted as the level storage counts it: the levels of the rooms below the last open one plus
	/// the completed levels of that room.
	/// </summary>
	public int LevelsCompleted()
	{
		LevelStorage levelStorage = LevelStorage.GetInstance();
		if (levelStorage == null)
		{
			return 0;
		}
		return levelStorage.GetLevelsCompleted(IsRoomOpened, GetCompleted);
	}

	void _SaveRooms()
	{
		CurrentPlayer.Save();
		MyGameData.SyncMyRoomData();
	}

	#endregion

	#region Levels

	/// <summary>
	/// A bonus level opens when it is unlocked. A regular level needs its room open, and then opens
	/// when it is next in the room's run of completed levels, when the level before it is completed,
	/// or when it is bought. A completed level stays open.
	/// </summary>
	public bool IsLevelOpened(Level lvl)
	{
		if (lvl.IsEmpty)
		{
			return false;
		}
		if (IsLevelCompleted(lvl))
		{
			return true;
		}
		if (lvl.Bonus)
		{
			return IsBonusLevelUnlocked(lvl.NumRoom);
		}
		if (!IsRoomOpened(lvl.NumRoom))
		{
			return false;
		}
		return lvl.NumLevel <= GetCompleted(lvl.NumRoom) + 1
			|| IsLevelCompleted(new Level(lvl.NumRoom, lvl.NumLevel - 1))
			|| IsBoughtLevel(lvl);
	}

	public bool IsLevelCompleted(Level lvl)
	{
		return CurrentPlayer.GetLevelProgress(lvl).IsLevelCompleted();
	}

	public int GetPoints(Level lvl)
	{
		return CurrentPlayer.GetLevelProgress(lvl).Points;
	}

	public void SetPointsDirectly(Level lvl, int points)
	{
		CurrentPlayer.GetLevelProgress(lvl).SetPointsDirectly(points);
		CurrentPlayer.SaveLevelProgress(lvl);
	}

	public int GetStars(Level lvl)
	{
		return CurrentPlayer.GetLevelProgress(lvl).Stars;
	}

	/// <summary>
	/// A change marks the total stars count for upload.
	/// </summary>
	public void SetStars(Level lvl, int stars)
	{
		LevelProgress lp = CurrentPlayer.GetLevelProgress(lvl);
		if (lp.Stars != stars)
		{
			lp.SetStars(stars);
			CurrentPlayer.SaveLevelProgress(lvl);
			SetTotalStarsCountChanged(true);
		}
	}

	public bool IsInventoryPassed(Level lvl)
	{
		return CurrentPlayer.GetLevelProgress(lvl).GetFlag(LevelProgressFlags.InventoryPassed);
	}

	public void SetInventoryPassed(Level lvl, bool v)
	{
		_SetLevelFlag(lvl, LevelProgressFlags.InventoryPassed, v);
	}

	public bool IsBoughtLevel(Level lvl)
	{
		return CurrentPlayer.GetLevelProgress(lvl).GetFlag(LevelProgressFlags.Bought);
	}

	/// <summary>
	/// The flag is always written to prefs; save also saves the player and uploads the levels.
	/// </summary>
	public void SetBoughtLevel(Level lvl, bool v, bool save)
	{
		_SetLevelFlag(lvl, LevelProgressFlags.Bought, v);
		if (save)
		{
			CurrentPlayer.Save();
			MyGameData.SyncMyData<LevelGameDataNew>("levels");
		}
	}

	public bool IsUnlimitedObjects(Level lvl, string obj)
	{
		return CurrentPlayer.GetLevelProgress(lvl).IsUnlimitedObjects(obj);
	}

	public void SetUnlimitedObjects(Level lvl, string obj, bool v)
	{
		LevelProgress lp = CurrentPlayer.GetLevelProgress(lvl);
		if (lp.IsUnlimitedObjects(obj) != v)
		{
			lp.SetUnlimitedObjects(obj, v);
			CurrentPlayer.SaveLevelProgress(lvl);
		}
	}

	public int GetTotalStars()
	{
		return _SumLevels(GetStars);
	}

	public int GetTotalPoints()
	{
		return _SumLevels(GetPoints);
	}

	public int GetTotalCompleted()
	{
		return _SumLevels(lvl => IsLevelCompleted(lvl) ? 1 : 0);
	}

	public int GetTotalCompletedWith3Stars()
	{
		return _SumLevels(lvl => IsLevelCompleted(lvl) && GetStars(lvl) >= 3 ? 1 : 0);
	}

	public int GetTotalInventoryPassed()
	{
		return _SumLevels(lvl => IsInventoryPassed(lvl) ? 1 : 0);
	}

	int _SumLevels(LevelProgressChar valueOf)
	{
		int total = 0;
		foreach (Level lvl in _AllLevels())
		{
			total += valueOf(lvl);
		}
		return total;
	}

	void _SetLevelFlag(Level lvl, LevelProgressFlags flag, bool v)
	{
		LevelProgress lp = CurrentPlayer.GetLevelProgress(lvl);
		if (lp.GetFlag(flag) != v)
		{
			lp.SetFlag(flag, v);
			CurrentPlayer.SaveLevelProgress(lvl);
		}
	}

	/// <summary>
	/// No levels without a level storage.
	/// </summary>
	IEnumerable<Level> _AllLevels()
	{
		LevelStorage levelStorage = LevelStorage.GetInstance();
		return levelStorage != null ? levelStorage.AllLevels() : new Level[0];
	}

	#endregion

	#region Achievements

	public int GetAchievementValue(string name)
	{
		return CurrentPlayer.GetInt(string.Format(ConstProgressKeys.KEY_ACHIEVEMENT_VALUE, name));
	}

	public void SetAchievementValue(string name, int value, bool save)
	{
		CurrentPlayer.SetInt(string.Format(ConstProgressKeys.KEY_ACHIEVEMENT_VALUE, name), value);
		if (save)
		{
			CurrentPlayer.Save();
		}
	}

	public void AddAchievementValue(string name, int delta)
	{
		SetAchievementValue(name, GetAchievementValue(name) + delta, true);
	}

	public int GetAchievementLevel(string name)
	{
		return CurrentPlayer.GetInt(string.Format(ConstProgressKeys.KEY_ACHIEVEMENT_LEVEL, name));
	}

	public void SetAchievementLevel(string name, int level)
	{
		CurrentPlayer.SetInt(string.Format(ConstProgressKeys.KEY_ACHIEVEMENT_LEVEL, name), level);
	}

	#endregion

	#region Cat items

	public bool IsCatItemUnlocked(string key)
	{
		return CurrentPlayer.IsExists(string.Format(ConstProgressKeys.KEY_CAT_ITEM_UNLOCK, key));
	}

	public void UnlockCatItem(string key, bool value)
	{
		CurrentPlayer.SetBool(string.Format(ConstProgressKeys.KEY_CAT_ITEM_UNLOCK, key), value);
	}

	/// <summary>
	/// Empty when no skin was chosen; CatCustomizationKit then falls back to the cat's default.
	/// </summary>
	public string GetCatSkinSelectedName(string catKey)
	{
		return CurrentPlayer.GetString(string.Format(ConstProgressKeys.KEY_CAT_SKIN_SELECTED, catKey));
	}

	public void SelectCatSkin(string catKey, string skinKey)
	{
		CurrentPlayer.SetString(string.Format(ConstProgressKeys.KEY_CAT_SKIN_SELECTED, catKey), skinKey);
	}

	/// <summary>
	/// A cat wears one accessory per attach point, so each attach type has its own key. An empty
	/// key takes the accessory off.
	/// </summary>
	public void SelectCatAccessory(string catKey, string accessoryKey, CatAttachPointType attachType)
	{
		CurrentPlayer.SetString(_GetAccessoryKey(catKey, attachType), accessoryKey);
	}

	/// <summary>
	/// The accessories the cat wears, in attach type order. A new list on every call.
	/// </summary>
	public List<string> GetFullAccessoryList(string catKey)
	{
		List<string> result = new List<string>();
		foreach (CatAttachPointType attachType in Enum.GetValues(typeof(CatAttachPointType)))
		{
			string accessoryKey = CurrentPlayer.GetString(_GetAccessoryKey(catKey, attachType));
			if (!string.IsNullOrEmpty(accessoryKey))
			{
				result.Add(accessoryKey);
			}
		}
		return result;
	}

	/// <summary>
	/// Replaces everything the cat wears. Unknown accessory keys are skipped.
	/// </summary>
	public void SetFullAccessoryList(string catKey, List<string> accessoryKeys)
	{
		foreach (CatAttachPointType attachType in Enum.GetValues(typeof(CatAttachPointType)))
		{
			CurrentPlayer.DeleteKey(_GetAccessoryKey(catKey, attachType));
		}
		if (accessoryKeys == null)
		{
			return;
		}
		foreach (string accessoryKey in accessoryKeys)
		{
			CatAccessory accessory = CatCustomizationKit.Instance.GetCatAccessoryFixed(accessoryKey);
			if (accessory != null)
			{
				SelectCatAccessory(catKey, accessory.NameKey, accessory.AttachType);
			}
		}
	}

	/// <summary>
	/// "cat_acc.{cat}.{attach type number}"; the enum numbers are fixed in Enums.cs.
	/// </summary>
	static string _GetAccessoryKey(string catKey, CatAttachPointType attachType)
	{
		return string.Format(ConstProgressKeys.KEY_CAT_ACCESSORY_SELECTED_WITH_TYPE, catKey, (int)attachType);
	}

	#endregion

	#region Level recovery

	/// <summary>
	/// The level being played when the game stopped: its ID, its saved setup (null when none) and
	/// whether it was left in help mode. False when there is nothing to recover.
	/// </summary>
	public bool GetLevelRecovery(out string levelId, out string recovery, out bool abandoned)
	{
		levelId = CurrentPlayer.GetString(ConstProgressKeys.KEY_LEVEL_PLAYED);
		if (string.IsNullOrEmpty(levelId))
		{
			recovery = null;
			abandoned = false;
			return false;
		}

		recovery = CurrentPlayer.GetString(ConstProgressKeys.KEY_LEVEL_SETUP);
		if (string.IsNullOrEmpty(recovery))
		{
			recovery = null;
		}
		abandoned = CurrentPlayer.IsExists(ConstProgressKeys.KEY_LEVEL_SETUP_LOAD_MODE);
		return true;
	}

	/// <summary>
	/// Keeps the level being played for its recovery after an interruption: its ID and whether it is
	/// played in help mode. A setup kept for an earlier level goes.
	/// </summary>
	public void SetLevelPlayed(string levelId, bool helpMode)
	{
		CurrentPlayer.SetString(ConstProgressKeys.KEY_LEVEL_PLAYED, levelId);
		CurrentPlayer.DeleteKey(ConstProgressKeys.KEY_LEVEL_SETUP);
		if (helpMode)
			CurrentPlayer.SetInt(ConstProgressKeys.KEY_LEVEL_SETUP_LOAD_MODE, 1);
		else
			CurrentPlayer.DeleteKey(ConstProgressKeys.KEY_LEVEL_SETUP_LOAD_MODE);
	}

	/// <summary>
	/// The played level's setup as it is now, kept with it for its recovery.
	/// </summary>
	public void SetLevelSetup(string setup)
	{
		if (CurrentPlayer.IsExists(ConstProgressKeys.KEY_LEVEL_PLAYED))
			CurrentPlayer.SetString(ConstProgressKeys.KEY_LEVEL_SETUP, setup);
	}

	public void ClearLevelRecovery()
	{
		CurrentPlayer.DeleteKey(ConstProgressKeys.KEY_LEVEL_PLAYED);
		CurrentPlayer.DeleteKey(ConstProgressKeys.KEY_LEVEL_SETUP);
		CurrentPlayer.DeleteKey(ConstProgressKeys.KEY_LEVEL_SETUP_LOAD_MODE);
	}

	#endregion

	#region Sync

	/// <summary>
	/// Uploads the scores of the levels marked as changed, then the total score. Both boards keep
	/// the best score, so a repeated upload changes nothing. A level stays marked until its upload
	/// is confirmed.
	/// </summary>
	public void SyncAllScores()
	{
		ILeaderboard leaderboard = Leaderboard;
		if (!leaderboard.IsReady())
		{
			return;
		}

		foreach (Level lvl in _AllLevels())
		{
			LevelProgress lp = CurrentPlayer.GetLevelProgress(lvl);
			if (!lp.GetFlag(LevelProgressFlags.ScoreChanged))
			{
				continue;
			}

			Level level = lvl;
			int points = lp.Points;
			Action clearChanged = () => _SetLevelFlag(level, LevelProgressFlags.ScoreChanged, false);
			leaderboard.SaveLevelScore(level, points,
				success =>
				{
					if (success)
					{
						clearChanged();
					}
				},
				boardScore =>
				{
					// The board already holds this score or a better one.
					if (boardScore >= points)
					{
						clearChanged();
					}
				},
				lp.Stars);
		}

		int totalPoints = GetTotalPoints();
		if (totalPoints > 0)
		{
			leaderboard.SaveTotalScore(totalPoints, success => { }, GetTotalStars());
		}
	}

	/// <summary>
	/// The full two-way sync with Arena. Unless force is set it goes through the last-connect check,
	/// so the player chooses before differing progress is overwritten.
	/// </summary>
	public void SyncAllGameData(bool force)
	{
		_arenaGameData.SyncAllGameData(force);
	}

	/// <summary>
	/// Moves the progress made while unlogged into the user who has just logged in, keeping the
	/// better value where both have one, and deletes it from the unlogged user so it is moved once.
	/// </summary>
	public void MovePrefs(PlayerProgress from, PlayerProgress to)
	{
		if (from == null || to == null || from == to)
		{
			return;
		}

		_MoveIntMax(from, to, ConstProgressKeys.KEY_STARS_BALANCE);
		_MoveIntMax(from, to, ConstProgressKeys.KEY_STARS_FILLED);
		_MoveIntMax(from, to, ConstProgressKeys.KEY_STARS_DB);
		_MoveIntMax(from, to, ConstProgressKeys.KEY_STARS_AD_REWARD);
		_MoveIntMax(from, to, ConstProgressKeys.KEY_STARS_GIFT);
		_MoveIntMax(from, to, ConstProgressKeys.KEY_BONUS_FOR_PAID_VERSION);
		_MoveIntMax(from, to, ConstProgressKeys.KEY_TOTAL_STARS_CHANGED);
		_MoveIntMax(from, to, ConstProgressKeys.KEY_DAILY_BONUS_DAYS_IN_A_ROW);
		_MoveLongMax(from, to, ConstProgressKeys.KEY_DAILY_BONUS_START_TICKS);
		_MoveLongMax(from, to, ConstProgressKeys.KEY_LAST_HELP_TICKS);
		_MoveLongMax(from, to, ConstProgressKeys.KEY_LAST_FREE_GIFT_TICKS);
		_MoveLongMax(from, to, ConstProgressKeys.KEY_SALES_WINDOW_LAST_SHOW_TICKS);
		_MoveStringIfEmpty(from, to, ConstProgressKeys.KEY_LAST_CONNECT);

		foreach (string key in TUTORIALS_KEYS)
		{
			_MoveIntMax(from, to, string.Format(ConstProgressKeys.KEY_FUI, key));
		}

		foreach (KeyValuePair<string, Discount> kvp in DiscountCollection.Instance)
		{
			_MoveStringIfEmpty(from, to, string.Format(ConstProgressKeys.KEY_DISCOUNT_ACTIVE, kvp.Key));
		}

		// The recovery keys go together.
		if (string.IsNullOrEmpty(to.GetString(ConstProgressKeys.KEY_LEVEL_PLAYED)))
		{
			_MoveStringIfEmpty(from, to, ConstProgressKeys.KEY_LEVEL_PLAYED);
			_MoveStringIfEmpty(from, to, ConstProgressKeys.KEY_LEVEL_SETUP);
			_MoveIntMax(from, to, ConstProgressKeys.KEY_LEVEL_SETUP_LOAD_MODE);
		}
		from.DeleteKey(ConstProgressKeys.KEY_LEVEL_PLAYED);
		from.DeleteKey(ConstProgressKeys.KEY_LEVEL_SETUP);
		from.DeleteKey(ConstProgressKeys.KEY_LEVEL_SETUP_LOAD_MODE);

		LevelStorage levelStorage = LevelStorage.GetInstance();
		if (levelStorage != null)
		{
			for (int room = 1; room <= levelStorage.GetRoomsCount(); room++)
			{
				_MoveIntMax(from, to, string.Format(ConstProgressKeys.KEY_OPENED, room));
				_MoveIntMax(from, to, string.Format(ConstProgressKeys.KEY_BONUS_LEVEL_UNLOCKED, room));
				_MoveIntMax(from, to, string.Format(ConstProgressKeys.KEY_COMPLETED, room));
			}
			foreach (Level lvl in levelStorage.AllLevels())
			{
				_MoveLevelProgress(from, to, lvl);
			}
		}

		foreach (KeyValuePair<AchievementType, Achievement> kvp in Achieving.Instance)
		{
			_MoveIntMax(from, to, string.Format(ConstProgressKeys.KEY_ACHIEVEMENT_VALUE, kvp.Value.Name));
			_MoveIntMax(from, to, string.Format(ConstProgressKeys.KEY_ACHIEVEMENT_LEVEL, kvp.Value.Name));
		}

		CatCustomizationKit kit = CatCustomizationKit.Instance;
		foreach (KeyValuePair<string, CatItem> kvp in kit)
		{
			_MoveIntMax(from, to, string.Format(ConstProgressKeys.KEY_CAT_ITEM_UNLOCK, kvp.Key));
		}
		foreach (string catKey in kit.CatModelsList)
		{
			_MoveCatLook(from, to, catKey);
		}

		to.Save();
	}

	static void _MoveIntMax(PlayerProgress from, PlayerProgress to, string key)
	{
		to.SetBest(key, from.GetInt(key));
		from.DeleteKey(key);
	}

	static void _MoveLongMax(PlayerProgress from, PlayerProgress to, string key)
	{
		long value = from.GetLong(key);
		if (value > to.GetLong(key))
		{
			to.SetLong(key, value);
		}
		from.DeleteKey(key);
	}

	static void _MoveStringIfEmpty(PlayerProgress from, PlayerProgress to, string key)
	{
		string value = from.GetString(key);
		if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(to.GetString(key)))
		{
			to.SetString(key, value);
		}
		from.DeleteKey(key);
	}

	/// <summary>
	/// Best points and stars, all flags and unlimited objects of both.
	/// </summary>
	static void _MoveLevelProgress(PlayerProgress from, PlayerProgress to, Level lvl)
	{
		LevelProgress source = from.GetLevelProgress(lvl);
		List<object> sourceData = source.GetObjectToSerialize() as List<object>;
		List<string> unlimObjs = sourceData != null ? sourceData[3] as List<string> : null;
		bool hasUnlimObjs = unlimObjs != null && unlimObjs.Count > 0;

		if (source.Points != 0 || source.Stars != 0 || source.Flags != 0 || hasUnlimObjs)
		{
			LevelProgress target = to.GetLevelProgress(lvl);
			if (source.Points > target.Points)
			{
				target.SetPointsDirectly(source.Points);
			}
			if (source.Stars > target.Stars)
			{
				target.SetStars(source.Stars);
			}
			foreach (LevelProgressFlags flag in Enum.GetValues(typeof(LevelProgressFlags)))
			{
				if (source.GetFlag(flag))
				{
					target.SetFlag(flag, true);
				}
			}
			if (hasUnlimObjs)
			{
				foreach (string id in unlimObjs)
				{
					if (!target.IsUnlimitedObjects(id))
					{
						target.SetUnlimitedObjects(id, true);
					}
				}
			}
			to.SaveLevelProgress(lvl);
		}
		from.ClearLevelProgress(lvl);
	}

	/// <summary>
	/// Skin and accessories move together, and only to a cat with no look chosen yet.
	/// </summary>
	static void _MoveCatLook(PlayerProgress from, PlayerProgress to, string catKey)
	{
		List<string> lookKeys = new List<string> { string.Format(ConstProgressKeys.KEY_CAT_SKIN_SELECTED, catKey) };
		foreach (CatAttachPointType attachType in Enum.GetValues(typeof(CatAttachPointType)))
		{
			lookKeys.Add(_GetAccessoryKey(catKey, attachType));
		}

		bool targetHasLook = lookKeys.Exists(key => !string.IsNullOrEmpty(to.GetString(key)));
		foreach (string key in lookKeys)
		{
			if (!targetHasLook)
			{
				to.SetString(key, from.GetString(key));
			}
			from.DeleteKey(key);
		}
	}

	#endregion
}
