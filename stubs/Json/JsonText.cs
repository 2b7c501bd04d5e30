// Stand-in helper shared by the System.Json, System.Net.Json and MiniJSON stand-ins (Mono's System.Json, the
// CodePlex System.Net.Json library and Facebook's MiniJSON): JSON string quoting and number text. Not part of
// any of them.
using System.Globalization;
using System.Text;

namespace System.Json
{
	internal static class JsonText
	{
		// Both libraries read trailing commas and skip comments.
		public static readonly System.Text.Json.JsonDocumentOptions ParseOptions =
			new System.Text.Json.JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = System.Text.Json.JsonCommentHandling.Skip };

		public static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		// Numbers as invariant text; NaN and infinities have no JSON form and are written as strings.
		public static void WriteNumber(StringBuilder sb, object n)
		{
			if (n is double || n is float)
			{
				double d = Convert.ToDouble(n, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d))
				{
					WriteString(sb, d.ToString(CultureInfo.InvariantCulture));
					return;
				}
				sb.Append(n is float ? ((float)n).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
			}
			else
			{
				sb.Append(Convert.ToString(n, CultureInfo.InvariantCulture));
			}
		}

		public static void NewLine(StringBuilder sb, int depth)
		{
			sb.Append('\n').Append('\t', depth);
		}
	}
}
