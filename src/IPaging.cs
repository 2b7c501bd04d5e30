/// <summary>
/// Declares paging by a signed integer step passed to ChangePageByStep.
/// </summary>
public interface IPaging {
    void ChangePageByStep( int step );
}
