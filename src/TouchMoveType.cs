/// <summary>
/// Freezed, Right and Left take 0, 1 and 2, while All is set explicitly to 7.
/// </summary>
public enum TouchMoveType {
    Freezed,
    Right,
    Left,
    All = 7
}
