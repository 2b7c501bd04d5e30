// Stand-in for the System.Net.Json library (an old CodePlex JSON library): its global output switch.
namespace System.Net.Json
{
	public static class JsonUtility
	{
		/// <summary>When set, ToString() of parsed items writes indented text (tabs, one member a line).</summary>
		public static bool GenerateIndentedJsonText = false;
	}
}
