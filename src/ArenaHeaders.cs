/*
 * Builds four JSON header sets, one for each mix of cookie and game key, and returns the set
 * chosen by a HeadersType value.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaHeaders 
{
	private Dictionary<string, string>[] _cachedHeaders = new Dictionary<string, string>[0];

	public ArenaHeaders ()
	{
	}
	
	public void UpdateHeaders(string pGameKey, string pCookies)
	{
		_cachedHeaders = new Dictionary<string, string>[4];
		_cachedHeaders [0] = new Dictionary<string, string>(){{"Content-Type", "application/json"}};
		_cachedHeaders [1] = new Dictionary<string, string>(){{"Content-Type", "application/json"}, {"Cookie", pCookies}};
		_cachedHeaders [2] = new Dictionary<string, string>(){{"Content-Type", "application/json"}, {"X-Game-Key", pGameKey}};
		_cachedHeaders [3] = new Dictionary<string, string>(){{"Content-Type", "application/json"}, {"Cookie", pCookies}, {"X-Game-Key", pGameKey}};
	}

	public Dictionary<string, string> GetCachedHeaders(HeadersType type)
	{
		int num = (int)type;
		// The enum value is used as the array index, and a value past the end falls back to slot
		// 0, which holds only Content-Type. For example, index 3 gives Content-Type, Cookie and
		// X-Game-Key together.
		return _cachedHeaders [num < _cachedHeaders.Length ? num : 0] ?? _cachedHeaders [0];
	}
}
