/*
 * Maps a number string to a plural-form key using semicolon-separated regex patterns read from the
 * "plural_forms" entry.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class PluralisationForms
{
	public PluralisationForms ()
	{
		var parts = Language.Get ("plural_forms").Split (new char[] { ';' });
		_regexs = new Regex[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			_regexs [i] = new Regex (parts [i]);
		}
	}
	
	public string GetPluralizedKey (string key, string number)
	{
		for (var i = 0; i < _regexs.Length; i++) {
			// The first matching pattern decides the suffix, for example a match on the second
			// pattern turns "apple" into "apple.pf2". With no match, the key comes back unchanged.
			if (_regexs [i].IsMatch (number))
				return key + ".pf" + (i + 1);
		}
		
		return key;
	}
	
	Regex[] _regexs;
}
