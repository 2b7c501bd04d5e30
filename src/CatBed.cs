using System.Collections.Generic;
using System.Json;
using UnityEngine;

/// <summary>
/// The cats' basket. While the game runs it waits for the cats to reach it; then the level is
/// complete: the result is scored and saved, and the end-of-round menu shows with the
/// notifications after the round and the level leaderboard.
/// </summary>
public class CatBed : MonoBehaviour
{
	private const int POINTS_PER_STAR = 1000;
	private const int POINTS_PER_OBJECT_LEFT = 100;

	private static CatBed _instance;

	/// <summary>
	/// Found on first use, so the cats that wake before the basket get it too.
	/// </summary>
	public static CatBed Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(CatBed)) as CatBed;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Levels completed since the game started.
	/// </summary>
	public static int LevelCompleteCounter { get; private set; }

	public Transform LazyCatSleepPosition;

	/// <summary>
	/// The button that closes the end-of-round menu: its first hide object is that menu. Its
	/// notification panels are shown after the round, each hiding the menu while it is up.
	/// </summary>
	public ButtonBase endRoundMenu;

	public LevelLeaderboard levelLeaderboard;

	/// <summary>
	/// Passed to RoomCatsController.CheckIfTargetAchieved.
	/// </summary>
	public float distanceCriteria = 1f;

	/// <summary>
	/// Set by the tutorial stages while they run.
	/// </summary>
	public bool DisablePlayerIdleTimer { get; set; }

	/// <summary>
	/// The last completion was the first one of this level.
	/// </summary>
	public bool LevelCompletedFirstTime { get; private set; }

	/// <summary>
	/// The last completion passed a bonus level that had not been passed on this device before.
	/// </summary>
	public bool DiscountAchieved { get; private set; }

	private bool _completed;
	private bool _scoreChanged;
	private Queue<BaseNotificationPanel> _notifications = new Queue<BaseNotificationPanel>();

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		// The board loaded now is the one before this round; after the round it moves to the
		// previous slots and the new one is loaded.
		// A board that is not ready (Steam not running) has nothing to load.
		LevelContainer level = ApplicationUtil.Instance.CurrentLevelContainer;
		if (levelLeaderboard && level != null && ProgressUtil.Instance.Leaderboard.IsReady())
		{
			levelLeaderboard.Init(this, level);
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// The start button: the room's objects go as the physics moves them, and the cats set off for
	/// the basket.
	/// </summary>
	public void StartGame()
	{
		MovableObjectScript.timescale = 1f;
		if (RoomCatsController.CurrentR)
		{
			RoomCatsController.CurrentR.CatRunEnabled = true;
		}
		_Broadcast("OnGameStart");
	}

	/// <summary>
	/// The stop button: the run ends and the objects go back to where they were arranged.
	/// </summary>
	public void StopGame()
	{
		MovableObjectScript.timescale = 0f;
		_Broadcast("OnGameStop");
	}

	/// <summary>
	/// The speed-up button: the cats run instead of walking.
	/// </summary>
	public void SpeedUp()
	{
		if (RoomCatsController.CurrentR && MovableObjectScript.timescale == 1f)
		{
			RoomCatsController.CurrentR.IsRun = true;
		}
	}

	private static void _Broadcast(string message)
	{
		foreach (GameObject go in FindObjectsOfType<GameObject>())
		{
			if (!go.transform.parent)
			{
				go.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void FixedUpdate()
	{
		if (MovableObjectScript.timescale == 1f)
		{
			RoomCatsController cats = RoomCatsController.CurrentR;
			if (!_completed && cats && cats.CheckIfTargetAchieved(transform, distanceCriteria))
			{
				_CompleteLevel();
			}
		}
		else
		{
			// Every run can complete the level again.
			_completed = false;
		}
	}

	private void _CompleteLevel()
	{
		_completed = true;
		LevelCompleteCounter++;
		_scoreChanged = false;
		LevelCompletedFirstTime = false;
		DiscountAchieved = false;

		LevelContainer level = ApplicationUtil.Instance.CurrentLevelContainer;
		ProgressUtil.Instance.ClearLevelRecovery();
		if (level != null)
		{
			int stars;
			int points;
			_Score(level, out stars, out points);
			_SaveResult(level, stars, points);

			// A new best score is offered for sharing first, then the achievements it reached.
			if (_scoreChanged)
			{
				AchievingNotification.Instance.AddAchievementReached(new LevelCompleteEvent(level.Lvl, points));
			}
			Achieving.Instance.CheckLevelUp(AchievementType.Collector, AchievementType.Inventor,
				AchievementType.Winner, AchievementType.Champion, AchievementType.Recordsman);
		}

		_ShowRoundEnd();
	}

	#region Score

	/// <summary>
	/// The level's inventory holds "count" objects for its solution and "countAdd" spare ones.
	/// Three stars for needing no more objects than the solution, two for staying within the
	/// inventory, one for more (unlimited objects). Each object left over adds to the points.
	/// Example: count 3, countAdd 2 and 4 objects used give 2 stars and 2100 points.
	/// </summary>
	private void _Score(LevelContainer level, out int stars, out int points)
	{
		int solution;
		int spare;
		_CountInventory(level.StrData, out solution, out spare);
		int used = _CountUsedObjects();

		if (used <= solution)
		{
			stars = 3;
		}
		else if (used <= solution + spare)
		{
			stars = 2;
		}
		else
		{
			stars = 1;
		}
		points = stars * POINTS_PER_STAR + Mathf.Max(0, solution + spare - used) * POINTS_PER_OBJECT_LEFT;
	}

	private static void _CountInventory(string sData, out int solution, out int spare)
	{
		solution = 0;
		spare = 0;
		JsonObject joRoot = string.IsNullOrEmpty(sData) ? null : JsonValue.Parse(sData) as JsonObject;
		JsonValue jvInventory;
		if (joRoot != null && joRoot.TryGetValue("inventory", out jvInventory) && jvInventory is JsonArray)
		{
			foreach (JsonValue jvItem in (JsonArray)jvInventory)
			{
				JsonObject joItem = jvItem as JsonObject;
				if (joItem != null)
				{
					solution += LevelSerializer.ParseJsonInt(joItem, "count");
					spare += LevelSerializer.ParseJsonInt(joItem, "countAdd");
				}
			}
		}
	}

	/// <summary>
	/// The objects the player has placed from the inventory and the ropes the player has drawn;
	/// the level's own objects and ropes are fixed.
	/// </summary>
	private static int _CountUsedObjects()
	{
		int used = 0;
		foreach (MovableObjectScript mos in FindObjectsOfType<MovableObjectScript>())
		{
			if (!mos.Fixed && !mos.destroyed)
			{
				used++;
			}
		}
		foreach (RopeGenerator rope in RopeGenerator.ropeGeneratorList)
		{
			if (!rope.Fixed)
			{
				used++;
			}
		}
		return used;
	}

	#endregion

	#region Result

	/// <summary>
	/// Keeps the best points and stars of the level and uploads what changed.
	/// </summary>
	private void _SaveResult(LevelContainer level, int stars, int points)
	{
		ProgressUtil progress = ProgressUtil.Instance;
		Level lvl = level.Lvl;
		LevelStorage storage = LevelStorage.GetInstance();
		Level? nextLevel = storage != null ? storage.GetNextLevel(lvl) : null;
		bool nextWasOpened = nextLevel.HasValue && progress.IsLevelOpened(nextLevel.Value);

		LevelCompletedFirstTime = !progress.IsLevelCompleted(lvl);

		LevelProgress lp = progress.CurrentPlayer.GetLevelProgress(lvl);
		if (points > lp.Points)
		{
			_scoreChanged = true;
			lp.SetPointsDirectly(points);
			// The mark stays until the leaderboard has the score (ProgressUtil.SyncAllScores).
			lp.SetFlag(LevelProgressFlags.ScoreChanged, true);
			progress.CurrentPlayer.SaveLevelProgress(lvl);
		}
		if (stars > lp.Stars)
		{
			progress.SetStars(lvl, stars);
		}
		// Passed without the help's solution.
		if (!level.HelpMode)
		{
			progress.SetInventoryPassed(lvl, true);
		}

		if (lvl.Bonus)
		{
			// The flag is kept on this device only; the level data sent to the server drops it.
			DiscountAchieved = !lp.GetFlag(LevelProgressFlags.bonusLevelPassed);
			if (DiscountAchieved)
			{
				lp.SetFlag(LevelProgressFlags.bonusLevelPassed, true);
				progress.CurrentPlayer.SaveLevelProgress(lvl);
			}
		}
		else
		{
			// The room counts its levels completed in a row from the first one.
			int completed = progress.GetCompleted(lvl.NumRoom);
			while (progress.IsLevelCompleted(new Level(lvl.NumRoom, completed + 1)))
			{
				completed++;
			}
			progress.SetCompletedDirectly(lvl.NumRoom, completed);
		}

		progress.CurrentPlayer.Save();
		progress.MyGameData.SyncMyData<LevelGameDataNew>("levels");
		progress.MyGameData.SyncMyRoomData();
		progress.MyGameData.SyncMyData<CommonGameData>("commonData");
		progress.SyncAllScores();

		// Read by the hall: the dance after a first bonus level, the confetti on a newly opened
		// door, and the floor to show.
		ApplicationUtil app = ApplicationUtil.Instance;
		if (LevelCompletedFirstTime)
		{
			app.LevelCompletedFirst = lvl;
		}
		if (nextLevel.HasValue && !nextWasOpened && progress.IsLevelOpened(nextLevel.Value))
		{
			app.NewLevelOpened = nextLevel;
		}
		app.UpdateLevelFreeze();
	}

	#endregion

	#region Round end

	private void _ShowRoundEnd()
	{
		if (!endRoundMenu)
		{
			return;
		}

		GameObject menu = endRoundMenu.hideObjects[0];
		GUIManager.Instance.ShowPanel(menu);

		// Panels already on the scene are asked at their turn; prefabs are made only when needed.
		_notifications.Clear();
		if (endRoundMenu.notificationPanels != null)
		{
			foreach (BaseNotificationPanel panel in endRoundMenu.notificationPanels)
			{
				if (!panel)
				{
					continue;
				}
				if (GUIManager.Instance.IsUIObjectOnScene(panel.gameObject))
				{
					_notifications.Enqueue(panel);
				}
				else if (panel.NeedInstance())
				{
					BaseNotificationPanel instance = GUIManager.Instance.CreateGUIFromPrefab(panel, true);
					instance.hideObjects = new GameObject[] { menu };
					_notifications.Enqueue(instance);
				}
			}
		}

		// The shares and achievements of the round come first; the panel calls back when its
		// queue is done.
		AchievementNotificationPanel achPanel = endRoundMenu.achNotificationPanel;
		if (achPanel && AchievingNotification.Instance.IsAchievementReached())
		{
			if (achPanel.NeedInstance())
			{
				achPanel = GUIManager.Instance.CreateGUIFromPrefab(achPanel, true);
				achPanel.hideObjects = new GameObject[] { menu };
			}
			achPanel.callback = _NextNotification;
			achPanel.NextNotification();
		}
		else
		{
			_NextNotification();
		}
	}

	/// <summary>
	/// Shows the next panel that wants to show; each one calls back here when it is closed. After
	/// the last one the menu is up again and the leaderboard shows on it.
	/// </summary>
	private void _NextNotification()
	{
		while (_notifications.Count > 0)
		{
			BaseNotificationPanel panel = _notifications.Dequeue();
			if (!panel)
			{
				continue;
			}
			panel.callback = _NextNotification;
			if (panel.NextNotification())
			{
				return;
			}
			panel.callback = null;
		}

		if (levelLeaderboard && ApplicationUtil.Instance.CurrentLevelContainer != null)
		{
			bool scoreChanged = _scoreChanged;
			levelLeaderboard.UpdateLeaderboard(() => levelLeaderboard.Show(scoreChanged));
		}
	}

	#endregion
}
