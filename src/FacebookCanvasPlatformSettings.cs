/*
 * Facebook canvas settings: login is automatic only, language settings are hidden, and the arena
 * base URL is derived from the address the player was loaded from.
 */
using System.Text.RegularExpressions;

using UnityEngine;

public class FacebookCanvasPlatformSettings : BasePlatformSettings
{
    public override bool UseExtentedFriendsListForLevelUnlock()
    {
        return true;
    }

    public override bool IsLanguageSettingsEnabled()
    {
        return false;
    }

    public override string GetPlatformId()
    {
        return "facebook";
    }

	public override bool AutoLoginOnly()
	{
		return true;
	}

    public override string GetDefaultArenaBaseURL()
    {
        ExternalJS.Log("App absolute url = " + Application.absoluteURL);

        // Strips a trailing "games/<name>/build.unity3d" path, with an optional "assets/" before
        // it, e.g. "h/assets/games/cat/build.unity3d" becomes "h/". If the pattern does not match,
        // the URL is returned unchanged.
        string index = Regex.Replace(Application.absoluteURL, @"(assets\/)?games\/.+\/build.unity3d$", string.Empty);

        ExternalJS.Log("Arena base url = " + index);

        return index;
    }
}
