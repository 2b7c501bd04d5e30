using System.Collections.Generic;


/// <summary>
/// Represents interface for any inventory, like in-shop.
/// </summary>
/// <remarks>
/// Interface is used by MyStaticClient in order to access inventory.
/// Usually MyStaticClientBase/Inventory.cs class will be used to
/// implement IInventory interface.
/// </remarks>
public interface IInventory {
	/// <summary>
	/// Call this function before using service. It says if it's ready or not
	/// </summary>
	/// <returns>true - ready; false - not ready.</returns>
	bool IsReady();

	/// <summary>
	/// UpdatePrices takes no callback and returns nothing, so this interface gives no signal when
	/// prices are updated.
	/// </summary>
	void UpdatePrices();

	/// <summary>
	/// Buy certain inventory job.
	/// </summary>
	/// <param name="IIPList">some job param.</param>
	/// <param name="cb">If action is succesfull.</param>
	void BuyInventoryItem(List<InventoryItemPurchase> IIPList, System.Action<bool> cb);

	/// <summary>
	/// Adds certain item to inventory.
	/// </summary>
	/// <param name="IIPList">some job param</param>
	/// <param name="cb">If action is succesfull.</param>
	void AddInventoryItem(List<InventoryItemPurchase> IIPList, System.Action<bool> cb);

	/// <summary>
	/// Return value of certain item. Item doest not have this item faults in action.
	/// </summary>
	/// <param name="itemKey">some job param.</param>
	/// <param name="cb">If action is successful.</param>
	void GetInventoryItem(string itemKey, System.Action<int, bool> cb);

	/// <summary>
	/// Get all informationavout inventory.
	/// </summary>
	/// <param name="cb">Callback with inventory.</param>
	void GetInventory(System.Action<Dictionary<string, int>> cb);

	/// <summary>
	/// Returns inventory item by key.
	/// </summary>
	/// <returns>The inventory item data.</returns>
	/// <param name="key">IIP key.</param>
	/// <param name="external">If item acquired by sending png is true, <br/>otherwise(bought by server inventory) - false.</param>
	InventoryItemPurchase GetInventoryItemData(string key, bool external = false);

	/// <summary>
	/// Unlike the list-based purchase methods, gift calls take one InventoryItemPurchase and an
	/// array of recipient ids, with one bool result for the whole call.
	/// </summary>
	void SendGift(InventoryItemPurchase iip, string[] recipientIds, System.Action<bool> cb);
	/// <summary>
	/// The status filter accepts any GiftStatus, including Unknown (0) and All (3).
	/// </summary>
	void GetMyGifts(GiftStatus status, System.Action<List<GiftItem>> cb);
	void AskForGift(InventoryItemPurchase iip, string[] recipientIds, System.Action<bool> cb);
	void CloseGift(string giftId, System.Action<bool> cb);
}
