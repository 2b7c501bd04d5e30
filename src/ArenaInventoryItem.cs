/*
 * Fixed value pairing an item key with a quantity, which defaults to 1, and an optional currency
 * key.
 */
using UnityEngine;

public struct ArenaInventoryItem {

	public readonly string itemKey;
	public readonly int quantity;
	public readonly string currencyKey;

	public ArenaInventoryItem(string itemKey, int quantity = 1, string currencyKey = null) {
		this.itemKey = itemKey;
		this.quantity = quantity;
		this.currencyKey = currencyKey;
	}
}
