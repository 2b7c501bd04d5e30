/// <summary>
/// Serializes an item purchase to JSON by string concatenation; ignoreCurrency drops the
/// currencyKey field.
/// </summary>
public class InventoryItemPurchase
{
	public string id;
	public string currency;
	public int quantity;
	
	public InventoryItemPurchase()
	{
	}
	
	public string ToJSON(bool ignoreCurrency = false)
	{
		if (ignoreCurrency)
			return "{\"itemKey\":\"" + id + "\", \"quantity\": " + quantity + "}";
		return "{\"itemKey\":\"" + id + "\", \"currencyKey\": \"" + currency + "\", \"quantity\": " + quantity + "}";
	}
}
