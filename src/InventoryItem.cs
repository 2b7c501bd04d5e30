/// <summary>
/// Holds a prefab id with a current and a maximum count. One-argument Add raises both counts by the
/// same amount, while the two-argument form raises each separately.
/// </summary>
public class InventoryItem
{
	public InventoryItem(int prefabId, int count, int maxCount)
	{
		_prefabId = prefabId;
		_count = count;
		_maxCount = maxCount;
	}

	public void Add(int add = 1)
	{
		_count += add;
		_maxCount += add;
	}

	public void Add( int add, int maxAdd)
	{
		_count += add;
		_maxCount += maxAdd;
	}
	
	public int PrefabId
	{
		get
		{
			return _prefabId;
		}
	}

	public int Count
	{
		get
		{
			return _count;
		}
	}

	public int MaxCount
	{
		get
		{
			return _maxCount;
		}
	}

	private int _prefabId;
	private int _count;
	private int _maxCount;
}
