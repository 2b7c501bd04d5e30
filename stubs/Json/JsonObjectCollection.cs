// Stand-in for the System.Net.Json library (an old CodePlex JSON library): a JSON object, its
// members in document order.
using System.Collections.Generic;
using System.Text;

namespace System.Net.Json
{
	public class JsonObjectCollection : JsonObject
	{
		private readonly List<KeyValuePair<string, JsonObject>> _members = new List<KeyValuePair<string, JsonObject>>();

		internal void Add(string name, JsonObject value)
		{
			_members.Add(new KeyValuePair<string, JsonObject>(name, value));
		}

		internal override void Write(StringBuilder sb, bool indent, int depth)
		{
			sb.Append('{');
			for (int i = 0; i < _members.Count; i++)
			{
				if (i > 0) sb.Append(',');
				if (indent) System.Json.JsonText.NewLine(sb, depth + 1);
				System.Json.JsonText.WriteString(sb, _members[i].Key);
				sb.Append(indent ? " : " : ":");
				_members[i].Value.Write(sb, indent, depth + 1);
			}
			if (indent && _members.Count > 0) System.Json.JsonText.NewLine(sb, depth);
			sb.Append('}');
		}
	}
}
