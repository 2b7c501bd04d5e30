// Stand-in for the M2H Localization package (this game's customised copy): the current language and
// the localised texts. The game's text sheets are missing art, so no sheet has any key: Get answers
// with the key itself and Has answers false. The chosen language is kept in PlayerPrefs; a switch
// sends "ChangedLanguage" (with the new LanguageCode) to every active object, which is how
// NGUILocalizeM2H labels re-localise.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Language
{
	private const string PrefsKey = "Localization.Language";
	private const LanguageCode DefaultLanguage = LanguageCode.EN;

	/// <summary>The saved language, English until one is chosen.</summary>
	public static LanguageCode CurrentLanguage()
	{
		LanguageCode code;
		return TryParse(PlayerPrefs.GetString(PrefsKey, string.Empty), out code) ? code : DefaultLanguage;
	}

	public static void SwitchLanguage(string language)
	{
		LanguageCode code;
		if (TryParse(language, out code))
			SwitchLanguage(code);
		else
			Debug.LogWarning("Language: unknown language '" + language + "', staying with " + CurrentLanguage());
	}

	/// <summary>Saves the choice and tells every active object, also when the language stays the same.</summary>
	public static void SwitchLanguage(LanguageCode code)
	{
		PlayerPrefs.SetString(PrefsKey, code.ToString());
		PlayerPrefs.Save();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t != null && t.parent == null)
				t.gameObject.BroadcastMessage("ChangedLanguage", code, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static string Get(string key)
	{
		return Lookup(key, null) ?? key;
	}

	public static string Get(string key, string sheetTitle)
	{
		return Lookup(key, sheetTitle) ?? key;
	}

	public static bool Has(string key, string sheetTitle)
	{
		return Lookup(key, sheetTitle) != null;
	}

	/// <summary>
	/// The text of key.pfN, where N (from 1) is the first of the language's "plural_forms" patterns
	/// (separated by ';') that matches the number; the text of key itself when none matches or the
	/// language has no patterns.
	/// </summary>
	public static string GetPluralized(string key, string sheetTitle, int number)
	{
		string forms = Lookup("plural_forms", null);
		if (!string.IsNullOrEmpty(forms))
		{
			string[] patterns = forms.Split(';');
			string text = number.ToString(System.Globalization.CultureInfo.InvariantCulture);
			for (int i = 0; i < patterns.Length; i++)
			{
				if (Regex.IsMatch(text, patterns[i]))
					return Get(key + ".pf" + (i + 1), sheetTitle);
			}
		}
		return Get(key, sheetTitle);
	}

	// The text of key in the current language's sheet (any sheet when none is named), or null when
	// the sheet lacks it. No sheet ships with this build, so every key is lacking.
	private static string Lookup(string key, string sheetTitle)
	{
		return null;
	}

	private static bool TryParse(string language, out LanguageCode code)
	{
		code = DefaultLanguage;
		if (string.IsNullOrEmpty(language)) return false;
		language = language.Trim();
		// "en", "EN", "en-US", "en_GB" all give EN.
		string iso = language.Length > 2 && (language[2] == '-' || language[2] == '_') ? language.Substring(0, 2) : language;
		if (iso.Length == 2 && char.IsLetter(iso[0]) && char.IsLetter(iso[1]) && Enum.TryParse(iso, true, out code)) return true;
		code = DefaultLanguage;
		return false;
	}
}
