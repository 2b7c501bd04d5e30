using UnityEngine;

/// <summary>
/// The inventory bar of a room. It builds the level being played when the room starts; the level
/// fills the bar with the items it gives (dragItems), in slots from firstItemPosition, one
/// itemStep apart. The item templates that the level does not give wait at hiddenPoint.
/// </summary>
public class DragContainer : MonoBehaviour
{
	public static DragContainer Instance { get; private set; }

	public GameObject[] dragItems = new GameObject[0];
	public GameObject hiddenPoint;

	public Vector3 firstItemPosition;
	public Vector3 itemStep = new Vector3(100f, 0f, 0f);

	/// <summary>
	/// The bar's background, sized to its items plus a border at each end.
	/// </summary>
	public UIWidget background;
	public int backgroundBorder;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		_LoadLevel();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public DragItem FindDragItemByPrefabId(int prefabId)
	{
		foreach (GameObject go in dragItems)
		{
			DragItem dragItem = go.GetComponent<DragItem>();
			if (dragItem && dragItem.prefabId == prefabId)
				return dragItem;
		}
		return null;
	}

	/// <summary>
	/// Puts the items in their slots, in the order of dragItems.
	/// </summary>
	public void OnChange()
	{
		for (int i = 0; i < dragItems.Length; i++)
		{
			dragItems[i].transform.localPosition = firstItemPosition + itemStep * i;
		}
	}

	/// <summary>
	/// Sizes the background for size items.
	/// </summary>
	public void ChangeSize(int size)
	{
		if (!background)
			return;

		if (Mathf.Abs(itemStep.x) >= Mathf.Abs(itemStep.y))
			background.width = Mathf.RoundToInt(Mathf.Abs(itemStep.x) * size) + backgroundBorder * 2;
		else
			background.height = Mathf.RoundToInt(Mathf.Abs(itemStep.y) * size) + backgroundBorder * 2;
	}

	/// <summary>
	/// Builds the level that ApplicationUtil loaded this room for: its fixed objects, ropes and
	/// inventory, or in help mode its whole solution. The arrangement history starts from it.
	/// </summary>
	private void _LoadLevel()
	{
		LevelContainer container = _GetLevelContainer();
		if (container == null || string.IsNullOrEmpty(container.StrData))
			return;

		// A recovered level is built as its history left it; a level of the storage is kept for its recovery.
		if (container.RecoveryData != null)
			LevelSerializer.CreateAllByString(container.RecoveryData, LoadMode.HistoryMode);
		else
			LevelSerializer.CreateAllByString(container.StrData, container.HelpMode ? LoadMode.HelpMode : LoadMode.GameMode);
		if (container == ApplicationUtil.Instance.CurrentLevelContainer)
			ProgressUtil.Instance.SetLevelPlayed(container.Lvl.ID, container.HelpMode);

		// The level's tutorial, which its loader starts in its own Start.
		FUILoaderLevel fuiLoader = FindObjectOfType<FUILoaderLevel>();
		if (fuiLoader)
			fuiLoader.LoadFUI(container.Lvl);

		HistoryManager.Clear();
		HistoryManager.Save();
	}

	/// <summary>
	/// The level of the storage that this room was loaded for; a simulated level (loaded from its
	/// text) when this room is its room and not the storage level's.
	/// </summary>
	private static LevelContainer _GetLevelContainer()
	{
		ApplicationUtil app = ApplicationUtil.Instance;
		LevelContainer current = app.CurrentLevelContainer;
		LevelContainer simulated = app.SimulateLevelContainer;
		string room = Application.loadedLevelName;

		if (simulated != null && room == LevelSerializer.GetRoomPresetName(simulated.StrData))
		{
			// The storage level's room preset names room 1; its room number replaces it.
			string currentPreset = current != null ? LevelSerializer.GetRoomPresetName(current.StrData) : null;
			if (currentPreset == null || room != currentPreset.Replace("1_", current.NumRoom + "_"))
				return simulated;
		}

		return current;
	}
}
