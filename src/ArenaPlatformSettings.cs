/// <summary>
/// Arena settings: only the platform id and the arena game key differ from the base defaults.
/// </summary>
public class ArenaPlatformSettings : BasePlatformSettings
{
    public override string GetPlatformId()
    {
        return "arena";
    }

    public override string GetArenaGameKey()
    {
        return "cat_web";
    }
}
