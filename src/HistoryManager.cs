using System.Collections.Generic;

/// <summary>
/// The history of the room's arrangement: one snapshot of the placed objects and ropes (the level
/// text in history form) per change the player makes.
/// </summary>
public static class HistoryManager
{
	private static List<string> _history = new List<string>();

	/// <summary>
	/// Adds a snapshot of the room as it is now. With onlyIfChanged, a snapshot equal to the last
	/// one is not added (a press that changed nothing).
	/// </summary>
	public static void Save(bool onlyIfChanged = false)
	{
		string snapshot = LevelSerializer.SaveAll(SaveMode.HistoryMode).ToString();

		if (onlyIfChanged && _history.Count > 0 && _history[_history.Count - 1] == snapshot)
			return;

		_history.Add(snapshot);

		// Where the platform keeps it, the setup goes with the played level for its recovery.
		if (ApplicationUtil.Instance.PlatformSettings.ShouldSaveIntermediateLevelSetupToPrefs())
			ProgressUtil.Instance.SetLevelSetup(snapshot);
	}

	/// <summary>
	/// Forgets the history of the previous level.
	/// </summary>
	public static void Clear()
	{
		_history.Clear();
	}
}
