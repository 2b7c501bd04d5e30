// Stand-in for the System.Net.Json library (an old CodePlex JSON library): reads JSON text
// (on System.Text.Json) into JsonObjectCollection and its kin.
using System.Text;
using System.Text.Json;

namespace System.Net.Json
{
	public class JsonTextParser
	{
		public JsonObject Parse(string text)
		{
			if (text == null) throw new ArgumentNullException("text");
			using (JsonDocument doc = JsonDocument.Parse(text, System.Json.JsonText.ParseOptions))
			{
				return FromElement(doc.RootElement);
			}
		}

		private static JsonObject FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var collection = new JsonObjectCollection();
					foreach (JsonProperty p in e.EnumerateObject()) collection.Add(p.Name, FromElement(p.Value));
					return collection;
				case JsonValueKind.Array:
					var array = new JsonArrayCollection();
					foreach (JsonElement item in e.EnumerateArray()) array.Items.Add(FromElement(item));
					return array;
				case JsonValueKind.String:
					var sb = new StringBuilder();
					System.Json.JsonText.WriteString(sb, e.GetString());
					return new JsonTokenValue(sb.ToString());
				default:
					return new JsonTokenValue(e.GetRawText());
			}
		}
	}
}
