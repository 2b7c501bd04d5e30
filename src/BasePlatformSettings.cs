/*
 * Holds the default answer to each platform question asked through IPlatformSettings: feature
 * switches, the antialiasing limit for render textures, text keys, the arena base URL and how the
 * fan page opens. Platform subclasses override only what differs. Each subclass must supply a
 * platform id, which is the one abstract member.
 */
using UnityEngine;

public abstract class BasePlatformSettings : IPlatformSettings 
{
    public virtual string GetRatePageURL()
    {
        // Null means this platform has no rating page.
        return null;
    }

    public virtual bool UseExtentedFriendsListForLevelUnlock()
    {
        return true;
    }

    public virtual bool IsResetProgressEnabled()
    {
        return true;
    }

    public virtual bool IsLanguageSettingsEnabled()
    {
        return true;
    }

    /// <summary>
    /// Upper bound on antialiasing samples for render textures. Subclasses can override it.
    /// </summary>
    public virtual int GetMaxAAForRenderTextures()
    {
        return 8;
    }

	public virtual bool IsAdsFree()
	{
		return true;
	}

	public virtual bool AutoLoginOnly()
	{
		return false;
	}

    public virtual bool BlackScreenOnPause()
    {
        return false;
    }

    public virtual bool ShouldSaveIntermediateLevelSetupToPrefs()
    {
        return false; 
    }

    public virtual bool IsFriendlyAchievmentEnabled()
    {
        return true;
    }

    public virtual string GetCharityTextKey()
    {
        return "charity_text";
    }

    public virtual string GetArenaGameKey()
    {
        return "cat";
    }

    public virtual string GetDefaultArenaBaseURL()
    {
        return "https://arena.example/";
    }

    public virtual void OpenFanPage()
    {
        ApplicationUtil.OpenURL("https://www.facebook.com/30172473681905");
    }

    public abstract string GetPlatformId();
}
