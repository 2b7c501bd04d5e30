/// <summary>
/// iOS settings: supplies a store rating page, hides language settings, uses an iOS-specific
/// charity text key, saves intermediate level setup to prefs, and opens the fan page through the
/// iOS plugin's URL-scheme call with both an app scheme and a web address.
/// </summary>
public class IOSPlatformSettings : BasePlatformSettings
{
    public override string GetRatePageURL()
    {
        return "https://itunes.apple.com/us/app/let-the-cat-in/id876426151";
    }

    public override bool IsLanguageSettingsEnabled()
    {
        return false;
    }

    public override string GetPlatformId()
    {
        return "ios";
    }

    public override bool ShouldSaveIntermediateLevelSetupToPrefs()
    {
        return true;
    }

    public override string GetCharityTextKey()
    {
        return "charity_text.ios";
    }

    public override void OpenFanPage()
    {
        ISN_Singleton<IOSSharedApplication>.Instance.OpenUrlScheme("fb://profile/730172473681905", "https://www.facebook.com/30172473681905");
    }
}
