/*
 * Thin static wrapper that forwards JSON parsing and serialization to MiniJSON.
 */
using Facebook.MiniJSON;

public static class JSONUtil
{
	public static object Deserialize(string json)
	{
		return Json.Deserialize(json);
	}

	public static string Serialize(object obj)
	{
		return Json.Serialize(obj);
	}
}
