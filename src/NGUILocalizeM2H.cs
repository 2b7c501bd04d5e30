/*
 * Fills the attached widget from the localization table. Text goes into a label, or into its
 * parent input's default text when the label is that input's label; the label's font is then
 * reset. For a sprite, the text is used as its sprite name. The widget refreshes on enable, on
 * start and on a language change.
 */
using System;
using UnityEngine;
/// <summary>
/// Localization component. Attach to labels or sprites to make them localized.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/LocalizeM2H")]
public class NGUILocalizeM2H : MonoBehaviour
{
	public string key;
	public string sheet;
	public bool verticalAlignCenter;
	public bool fixNewLineChar;
	void OnEnable () { Localize(); }
	void Start () { Localize(); }
	public void ChangedLanguage(LanguageCode code)
	{
		Localize();
	}
	/// <summary>
	/// Localize the widget on enable.
	/// </summary>
	public void Localize()
	{	
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;
		// An empty key yields an empty value without a lookup, and a non-empty sheet restricts the
		// lookup to that sheet.
		string value = string.IsNullOrEmpty(key) ? string.Empty : !string.IsNullOrEmpty(sheet) ? Language.Get(key, sheet) : Language.Get(key);
		if (fixNewLineChar){
			// Turns the two-character sequence backslash-n, as stored in the table text, into a
			// real line break.
			value = value.Replace("\\n", "\n");
		}
		if (lbl != null)
		{
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
			if (input != null && input.label == lbl) input.defaultText = value;
			else lbl.text = value;
			ChangeFont(lbl);
		}
		else if (sp != null)
		{
			// For sprites the localized value is a sprite name, and the sprite is resized to that
			// sprite's native pixel size.
			sp.spriteName = value;
			sp.MakePixelPerfect();
		}				
	}
	/// <summary>
	/// Copies the bitmap font of the prefab's reference label, or its TrueType font when no bitmap
	/// font is set, then marks the label changed so it redraws.
	/// </summary>
	public static void ChangeFont(UILabel lbl)
	{
		UILabel originalFonts=OriginalFonts.Prefab.labelUnityDefaultFont;
		//original font
		{
			if(originalFonts.bitmapFont!=null){
				lbl.bitmapFont=originalFonts.bitmapFont;
			}
			else if(originalFonts.trueTypeFont!=null){
				lbl.trueTypeFont=originalFonts.trueTypeFont;
			}
		}
	lbl.MarkAsChanged();
	}
}
