/*
 * List of inventory items that AddItem keeps to one entry per prefab id, merging new counts into
 * the existing entry.
 */
using System.Collections.Generic;

public class InventoryItemList : List<InventoryItem>
{
	public void AddItem(int prefabId, int count)
	{
		// The single-count form also uses the count as the maximum.
		AddItem(prefabId, count, count);
	}
	
	public void AddItem(int prefabId, int count, int maxCount)
	{
		var prevItem = Find( x => x.PrefabId == prefabId);
		if(prevItem != null)
		{
			prevItem.Add(count, maxCount);
		}
		else
		{
			Add(new InventoryItem(prefabId, count, maxCount));
		}
	}
	
	public static InventoryItemList GetCurrentDefaultKit()
	{
		InventoryItemList list = new InventoryItemList();
		var container = ApplicationUtil.Instance.CurrentLevelContainer;
		
		if(container != null)
		{
        }
		
		return list;
	}
}
