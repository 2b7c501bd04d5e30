/// <summary>
/// Ranks dialog priorities Low, Normal and High as 1, 3 and 5, leaving gaps between them.
/// </summary>
public enum UniversalDialogPriority {
    Low = 1,
    Normal = 3,
    High = 5
}
