/// <summary>
/// Enumerates four load modes with fixed values 0 to 3, which SaveMode reuses.
/// </summary>
public enum LoadMode
{
    EditMode = 0,
    GameMode = 1,
    HelpMode = 2,
    HistoryMode = 3,
}
