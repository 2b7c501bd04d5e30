/// <summary>
/// Android settings: supplies a store rating page, hides language settings and reports the platform
/// id "android". Every other answer comes from the base defaults.
/// </summary>
public class AndroidPlatformSettings : BasePlatformSettings
{
    public override string GetRatePageURL()
    {
        return "https://play.google.com/store/apps/details?id=com.nortato.ltcip";
    }

    public override bool IsLanguageSettingsEnabled()
    {
        return false;
    }

    public override string GetPlatformId()
    {
        return "android";
    }
}
