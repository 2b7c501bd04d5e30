/*
 * Parses a pack's id, price, quantity and item id from a dictionary. A missing key or a
 * non-numeric number throws, and the price stays a string.
 */
using System.Collections.Generic;

public class InventoryItemPack 
{
	public InventoryItemPack(Dictionary<string, object> data)
	{
		Id = int.Parse(data["id"].ToString());
		Price = data["price"].ToString();
		Quantity = int.Parse(data["quantity"].ToString());
		InventoryItemId = int.Parse(data["inventory_item_id"].ToString());
	}
	
	public int Id { get; private set; }
	public string Price { get; private set; }
	public int Quantity { get; private set; }
	public int InventoryItemId { get; private set; }
}
