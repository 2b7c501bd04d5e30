/*
 * Steam settings: the rating link points to a fan page, login is automatic only, friendly
 * achievements are off, and the antialiasing limit stays at the base value of 8.
 */
using Steamworks;

public class SteamPlatformSettings : BasePlatformSettings
{
	public override string GetRatePageURL()
	{
        return "https://facebook.com/LetCatIn";
	}

    public override int GetMaxAAForRenderTextures()
    {
        return base.GetMaxAAForRenderTextures();
    }

    public override string GetPlatformId()
    {
        return "steam";
    }

    public override bool AutoLoginOnly()
    {
        return true;
    }

    public override bool IsFriendlyAchievmentEnabled()
    {
        return false;
    }
}
