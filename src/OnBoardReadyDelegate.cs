/// <summary>
/// Declares a parameterless callback with no result, used when a board is ready.
/// </summary>
public delegate void OnBoardReadyDelegate();
