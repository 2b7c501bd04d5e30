/// <summary>
/// Takes its values from LoadMode, so casting between the two keeps EditMode at 0 and HistoryMode
/// at 3.
/// </summary>
public enum SaveMode
{
    EditMode = LoadMode.EditMode,
    HistoryMode = LoadMode.HistoryMode
}
