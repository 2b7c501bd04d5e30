// Stand-in for Mono's System.Json library (System.Json.dll): a JSON array, a list of values.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace System.Json
{
	/// <summary>
	/// Mono's JsonArray also takes items through its constructors and has AddRange; this one has
	/// only the empty constructor and single-item Add.
	/// </summary>
	public class JsonArray : JsonValue, IList<JsonValue>
	{
		private readonly List<JsonValue> _items = new List<JsonValue>();

		public override JsonType JsonType { get { return JsonType.Array; } }

		public override int Count { get { return _items.Count; } }

		public bool IsReadOnly { get { return false; } }

		public override JsonValue this[int index]
		{
			get { return _items[index]; }
			set { _items[index] = value; }
		}

		public void Add(JsonValue item) { _items.Add(item); }
		public void Insert(int index, JsonValue item) { _items.Insert(index, item); }
		public bool Remove(JsonValue item) { return _items.Remove(item); }
		public void RemoveAt(int index) { _items.RemoveAt(index); }
		public void Clear() { _items.Clear(); }
		public bool Contains(JsonValue item) { return _items.Contains(item); }
		public int IndexOf(JsonValue item) { return _items.IndexOf(item); }
		public void CopyTo(JsonValue[] array, int arrayIndex) { _items.CopyTo(array, arrayIndex); }

		public IEnumerator<JsonValue> GetEnumerator() { return _items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < _items.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Write(sb, _items[i]);
			}
			sb.Append(']');
		}
	}
}
