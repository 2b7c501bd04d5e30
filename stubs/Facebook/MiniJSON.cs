// Stand-in for the MiniJSON class that the Facebook SDK for Unity ships (Facebook.MiniJSON.Json),
// written on System.Text.Json. Objects come back as Dictionary<string, object>, arrays as
// List<object>, numbers as long (no '.', 'e' or 'E' in them) or double, then bool, string, null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Parses JSON text; null for null or malformed text.</summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes dictionaries as objects, lists and other sequences as arrays, numbers and bools as
        /// themselves, and anything else as the string of its ToString().
        /// </summary>
        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string || value is char)
            {
                System.Json.JsonText.WriteString(sb, value.ToString());
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is IDictionary)
            {
                bool first = true;
                sb.Append('{');
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first)
                        sb.Append(',');
                    first = false;
                    System.Json.JsonText.WriteString(sb, entry.Key.ToString());
                    sb.Append(':');
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is IEnumerable)
            {
                bool first = true;
                sb.Append('[');
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                        sb.Append(',');
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal)
            {
                System.Json.JsonText.WriteNumber(sb, value);
            }
            else
            {
                System.Json.JsonText.WriteString(sb, value.ToString());
            }
        }
    }
}
