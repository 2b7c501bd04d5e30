/// <summary>
/// Enumerates selection modes with explicit values 0 to 4, with None as zero.
/// </summary>
public enum SelectMode
{
    None = 0,
    Press = 1,
    Follow = 2,
    Select = 3,
    ClickAndDrag = 4
}
