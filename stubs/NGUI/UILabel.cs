// Stand-in for NGUI's UILabel: a widget showing text; its printed size is reckoned from the text's length.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Assigning text marks the widget changed only when the new string differs, with null stored as
/// empty. processedText strips the markup tags. Both printedSize and GetUrlAtPosition lay that
/// stripped text out on a fixed grid: each column is half the font size wide and each row is the
/// font size tall. NGUI itself measures each glyph of the assigned font instead, so sizes and link
/// hits here follow character counts rather than the font's metrics.
/// </summary>
public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] UIFont mFont;
    [SerializeField] Font mTrueTypeFont;

    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public bool supportEncoding = true;

    static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[biusc]|/?sub|/?sup|url=[^\]]*|/url)\]");
    static readonly Regex Link = new Regex(@"\[url=([^\]]*)\](.*?)\[/url\]", RegexOptions.Singleline);

    public string text
    {
        get { return mText; }
        set
        {
            var v = value ?? "";
            if (mText != v) { mText = v; MarkAsChanged(); }
        }
    }

    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(1, value); MarkAsChanged(); } }

    public UIFont bitmapFont { get { return mFont; } set { mFont = value; MarkAsChanged(); } }

    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; MarkAsChanged(); } }

    /// <summary>The text as shown, without its markup.</summary>
    public string processedText { get { return supportEncoding ? Markup.Replace(mText, "") : mText; } }

    /// <summary>The size of the printed text: half the font size per character of the longest line, the font size per line.</summary>
    public Vector2 printedSize
    {
        get
        {
            var shown = processedText;
            if (shown.Length == 0) return Vector2.zero;
            var lines = shown.Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
            return new Vector2(longest * mFontSize * 0.5f, lines.Length * mFontSize);
        }
    }

    /// <summary>The link ([url=...]) of the character under a world point, laid out from the top-left as printedSize reckons; null if none.</summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        if (!supportEncoding || !mText.Contains("[url=")) return null;
        var urls = new List<string>();
        var spans = new List<int>();
        int shownIndex = 0, last = 0;
        foreach (Match m in Link.Matches(mText))
        {
            shownIndex += Markup.Replace(mText.Substring(last, m.Index - last), "").Length;
            int len = Markup.Replace(m.Groups[2].Value, "").Length;
            urls.Add(m.Groups[1].Value);
            spans.Add(shownIndex);
            spans.Add(shownIndex + len);
            shownIndex += len;
            last = m.Index + m.Length;
        }
        var local = transform.InverseTransformPoint(worldPos);
        var o = pivotOffset;
        float left = -o.x * mWidth, top = (1f - o.y) * mHeight;
        int line = Mathf.FloorToInt((top - local.y) / mFontSize);
        int column = Mathf.FloorToInt((local.x - left) / (mFontSize * 0.5f));
        var lines = processedText.Split('\n');
        if (line < 0 || line >= lines.Length || column < 0 || column >= lines[line].Length) return null;
        int index = column;
        for (int i = 0; i < line; i++) index += lines[i].Length + 1;
        for (int i = 0; i < urls.Count; i++)
            if (index >= spans[2 * i] && index < spans[2 * i + 1]) return urls[i];
        return null;
    }
}
