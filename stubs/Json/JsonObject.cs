// Stand-in for Mono's System.Json library (System.Json.dll): a JSON object, a dictionary of values
// that keeps its keys in the order they were added.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace System.Json
{
	/// <summary>
	/// Enumeration, Keys, Values and ToString follow insertion order here, while Mono's JsonObject
	/// keeps its members in an ordinal-sorted SortedDictionary, so its output is sorted by key.
	/// There is also no AddRange and no constructor that takes items.
	/// </summary>
	public class JsonObject : JsonValue, IDictionary<string, JsonValue>
	{
		private readonly List<string> _keys = new List<string>();
		private readonly Dictionary<string, JsonValue> _map = new Dictionary<string, JsonValue>();

		public override JsonType JsonType { get { return JsonType.Object; } }

		public override int Count { get { return _keys.Count; } }

		public ICollection<string> Keys { get { return _keys.AsReadOnly(); } }

		public ICollection<JsonValue> Values
		{
			get { return _keys.ConvertAll(k => _map[k]).AsReadOnly(); }
		}

		public bool IsReadOnly { get { return false; } }

		/// <summary>Getting a missing key throws KeyNotFoundException; setting adds or replaces.</summary>
		public override JsonValue this[string key]
		{
			get { return _map[key]; }
			set
			{
				if (!_map.ContainsKey(key)) _keys.Add(key);
				_map[key] = value;
			}
		}

		public void Add(string key, JsonValue value)
		{
			_map.Add(key, value);
			_keys.Add(key);
		}

		public void Add(KeyValuePair<string, JsonValue> pair)
		{
			Add(pair.Key, pair.Value);
		}

		public override bool ContainsKey(string key)
		{
			return _map.ContainsKey(key);
		}

		public bool TryGetValue(string key, out JsonValue value)
		{
			return _map.TryGetValue(key, out value);
		}

		public bool Remove(string key)
		{
			if (!_map.Remove(key)) return false;
			_keys.Remove(key);
			return true;
		}

		public void Clear()
		{
			_map.Clear();
			_keys.Clear();
		}

		bool ICollection<KeyValuePair<string, JsonValue>>.Contains(KeyValuePair<string, JsonValue> pair)
		{
			JsonValue v;
			return _map.TryGetValue(pair.Key, out v) && Equals(v, pair.Value);
		}

		bool ICollection<KeyValuePair<string, JsonValue>>.Remove(KeyValuePair<string, JsonValue> pair)
		{
			return ((ICollection<KeyValuePair<string, JsonValue>>)this).Contains(pair) && Remove(pair.Key);
		}

		public void CopyTo(KeyValuePair<string, JsonValue>[] array, int arrayIndex)
		{
			foreach (var pair in this) array[arrayIndex++] = pair;
		}

		public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator()
		{
			foreach (string key in _keys.ToArray()) yield return new KeyValuePair<string, JsonValue>(key, _map[key]);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < _keys.Count; i++)
			{
				if (i > 0) sb.Append(',');
				JsonText.WriteString(sb, _keys[i]);
				sb.Append(':');
				Write(sb, _map[_keys[i]]);
			}
			sb.Append('}');
		}
	}
}
