// Stand-in for the System.Net.Json library (an old CodePlex JSON library): the base of every
// parsed JSON item. Its ToString() gives JSON text, indented when JsonUtility.GenerateIndentedJsonText
// is set.
using System.Text;

namespace System.Net.Json
{
	public abstract class JsonObject
	{
		internal abstract void Write(StringBuilder sb, bool indent, int depth);

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb, JsonUtility.GenerateIndentedJsonText, 0);
			return sb.ToString();
		}
	}

	// A string, number, boolean or null, kept as its JSON text so numbers are written back unchanged.
	internal class JsonTokenValue : JsonObject
	{
		private readonly string _json;

		public JsonTokenValue(string json) { _json = json; }

		internal override void Write(StringBuilder sb, bool indent, int depth) { sb.Append(_json); }
	}

	internal class JsonArrayCollection : JsonObject
	{
		public readonly System.Collections.Generic.List<JsonObject> Items = new System.Collections.Generic.List<JsonObject>();

		internal override void Write(StringBuilder sb, bool indent, int depth)
		{
			sb.Append('[');
			for (int i = 0; i < Items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				if (indent) System.Json.JsonText.NewLine(sb, depth + 1);
				Items[i].Write(sb, indent, depth + 1);
			}
			if (indent && Items.Count > 0) System.Json.JsonText.NewLine(sb, depth);
			sb.Append(']');
		}
	}
}
