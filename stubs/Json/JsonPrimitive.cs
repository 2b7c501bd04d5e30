// Stand-in for Mono's System.Json library (System.Json.dll): a string, number or boolean value.
using System.Globalization;
using System.Text;

namespace System.Json
{
	/// <summary>
	/// Mono's JsonPrimitive also takes decimal, char, DateTime, Guid and other types; this one only
	/// the six below.
	/// </summary>
	public class JsonPrimitive : JsonValue
	{
		private readonly object _value;
		private readonly JsonType _type;

		public JsonPrimitive(string value) { _value = value; _type = JsonType.String; }
		public JsonPrimitive(int value) { _value = value; _type = JsonType.Number; }
		public JsonPrimitive(long value) { _value = value; _type = JsonType.Number; }
		public JsonPrimitive(float value) { _value = value; _type = JsonType.Number; }
		public JsonPrimitive(double value) { _value = value; _type = JsonType.Number; }
		public JsonPrimitive(bool value) { _value = value; _type = JsonType.Boolean; }

		public object Value { get { return _value; } }

		public override JsonType JsonType { get { return _type; } }

		internal override void Write(StringBuilder sb)
		{
			if (_value == null) sb.Append("null");
			else if (_type == JsonType.String) JsonText.WriteString(sb, (string)_value);
			else if (_type == JsonType.Boolean) sb.Append((bool)_value ? "true" : "false");
			else JsonText.WriteNumber(sb, _value);
		}
	}
}
