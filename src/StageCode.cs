/// <summary>
/// Enumerates interaction stages: None is 0, and the rest count up from 1 to 5.
/// </summary>
public enum StageCode
{
    None = 0,
    Click,
    Drag,
    InterruptDrag,
    EndDrag,
    Intermmediate
}
