/// <summary>
/// Level editor settings: only the platform id "level_editor" differs from the base defaults.
/// </summary>
public class LevelEditorPlatformSettings : BasePlatformSettings
{
    public override string GetPlatformId()
    {
        return "level_editor";
    }
}
