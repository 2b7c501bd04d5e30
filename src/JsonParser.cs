/*
 * Wraps a System.Json object to read typed fields with defaults and to add entries as text.
 */
using System.Collections.Generic;
using System.Json;

public class JsonParser
{
	private JsonObject jo;

	public JsonParser(JsonObject jo)
	{
		this.jo = jo;
	}

	public void AddItems(IEnumerable<KeyValuePair<string, object>> items)
	{
		foreach (KeyValuePair<string, object> item in items)
		{
			// Every value is stored as its ToString text, so numbers are added as strings.
			jo.Add(item.Key, item.Value.ToString());
		}
	}


	/// <summary>
	/// A missing key gives 0f here, the given default for ints, and an empty string for strings.
	/// </summary>
	public float ParseJsonFloat(string name)
	{
		JsonValue retVal;

		return jo.TryGetValue(name, out retVal) ? (float) retVal : 0f;
	}

	public int ParseJsonInt(string name, int defaultValue = 0)
	{
		JsonValue retVal;

		return jo.TryGetValue(name, out retVal) ? (int) retVal : defaultValue;
	}

	public string ParseJsonString(string name)
	{
		JsonValue retVal;

		return jo.TryGetValue(name, out retVal) ? (string) retVal : string.Empty;
	}

}
