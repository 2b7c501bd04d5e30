/*
 * Joins strings with a separator, optionally keeping only the items a predicate accepts.
 */
using System.Text;
using System.Collections.Generic;

public sealed class TextUtil
{
    public TextUtil() {}
    
    public static readonly TextUtil instance = new TextUtil();

    public string Join(System.Predicate<string> match, string separator,IEnumerable<string> collection)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in collection) {
            if (match(item)) {
                // The separator depends on text already written, so an empty first item adds none:
                // "" then "a" joined with "," gives "a".
                if (sb.Length>0) sb.Append(separator);
                sb.Append(item);
            }
        }
        return sb.ToString();
    }

    public string Join(string separator, IEnumerable<string> collection)
    {
        StringBuilder sb = new StringBuilder();
        foreach (var item in collection) {
            if (sb.Length>0) sb.Append(separator);
            sb.Append(item);
        }
        return sb.ToString();
    }
}
