// Stand-in for Mono's System.Json library (System.Json.dll): the base of every JSON value, with
// parsing (on System.Text.Json), JSON text from ToString() and conversions to and from .NET values.
// A JSON null is a null reference, as in the original.
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace System.Json
{
	/// <summary>
	/// Mono's JsonValue also has Load and Save for streams and text readers or writers, and
	/// conversions for more types such as decimal, char, DateTime and Guid; none of these exist
	/// here.
	/// </summary>
	public abstract class JsonValue
	{
		public abstract JsonType JsonType { get; }

		public virtual int Count
		{
			get { throw new InvalidOperationException("A " + JsonType + " value has no count."); }
		}

		public virtual JsonValue this[string key]
		{
			get { throw new InvalidOperationException("A " + JsonType + " value has no keys."); }
			set { throw new InvalidOperationException("A " + JsonType + " value has no keys."); }
		}

		public virtual JsonValue this[int index]
		{
			get { throw new InvalidOperationException("A " + JsonType + " value has no index."); }
			set { throw new InvalidOperationException("A " + JsonType + " value has no index."); }
		}

		public virtual bool ContainsKey(string key)
		{
			throw new InvalidOperationException("A " + JsonType + " value has no keys.");
		}

		public static JsonValue Parse(string jsonString)
		{
			if (jsonString == null) throw new ArgumentNullException("jsonString");
			using (JsonDocument doc = JsonDocument.Parse(jsonString, JsonText.ParseOptions))
			{
				return FromElement(doc.RootElement);
			}
		}

		private static JsonValue FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var jo = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject()) jo[p.Name] = FromElement(p.Value);
					return jo;
				case JsonValueKind.Array:
					var ja = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray()) ja.Add(FromElement(item));
					return ja;
				case JsonValueKind.String:
					return new JsonPrimitive(e.GetString());
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return new JsonPrimitive(l);
					return new JsonPrimitive(e.GetDouble());
				case JsonValueKind.True:
					return new JsonPrimitive(true);
				case JsonValueKind.False:
					return new JsonPrimitive(false);
				default:
					return null;
			}
		}

		internal abstract void Write(StringBuilder sb);

		internal static void Write(StringBuilder sb, JsonValue value)
		{
			if (value == null) sb.Append("null");
			else value.Write(sb);
		}

		/// <summary>Compact JSON text of this value.</summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		// From .NET values. A null string gives a JSON null.
		public static implicit operator JsonValue(string value) { return value == null ? null : new JsonPrimitive(value); }
		public static implicit operator JsonValue(int value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(long value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(float value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(double value) { return new JsonPrimitive(value); }
		public static implicit operator JsonValue(bool value) { return new JsonPrimitive(value); }

		// To .NET values. Numbers and booleans also convert from their string form (invariant culture),
		// so values saved as strings read back as numbers.
		public static explicit operator string(JsonValue value)
		{
			if (value == null) return null;
			object v = Primitive(value, "string").Value;
			if (v is string) return (string)v;
			if (v is bool) return (bool)v ? "true" : "false";
			if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
			if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		public static explicit operator int(JsonValue value) { return Convert.ToInt32(Raw(value, "int"), CultureInfo.InvariantCulture); }
		public static explicit operator long(JsonValue value) { return Convert.ToInt64(Raw(value, "long"), CultureInfo.InvariantCulture); }
		public static explicit operator float(JsonValue value) { return Convert.ToSingle(Raw(value, "float"), CultureInfo.InvariantCulture); }
		public static explicit operator double(JsonValue value) { return Convert.ToDouble(Raw(value, "double"), CultureInfo.InvariantCulture); }
		public static explicit operator bool(JsonValue value) { return Convert.ToBoolean(Raw(value, "bool"), CultureInfo.InvariantCulture); }

		private static JsonPrimitive Primitive(JsonValue value, string target)
		{
			var p = value as JsonPrimitive;
			if (p == null) throw new InvalidCastException("Cannot cast a JSON " + value.JsonType + " to " + target + ".");
			return p;
		}

		private static object Raw(JsonValue value, string target)
		{
			if (value == null) throw new ArgumentNullException("value");
			return Primitive(value, target).Value;
		}
	}
}
