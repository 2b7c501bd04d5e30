// Stand-in for Mono's System.Json library (System.Json.dll): the kind of a JSON value.
namespace System.Json
{
	public enum JsonType
	{
		String,
		Number,
		Object,
		Array,
		Boolean
	}
}
