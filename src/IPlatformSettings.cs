/// <summary>
/// Declares per-platform settings read at runtime: feature switches, identifiers, text keys, the
/// rate-page URL, the default arena base URL and the anti-aliasing limit for render textures, plus
/// one action, OpenFanPage.
/// </summary>
public interface IPlatformSettings {

    string GetRatePageURL();

    bool UseExtentedFriendsListForLevelUnlock();

    bool IsResetProgressEnabled();

    bool IsLanguageSettingsEnabled();

    int GetMaxAAForRenderTextures();

    bool IsAdsFree();

    string GetPlatformId();

    bool AutoLoginOnly();

    bool BlackScreenOnPause();

    bool ShouldSaveIntermediateLevelSetupToPrefs();

    bool IsFriendlyAchievmentEnabled();

    string GetCharityTextKey();

    string GetArenaGameKey();

    string GetDefaultArenaBaseURL();

    void OpenFanPage();
}
