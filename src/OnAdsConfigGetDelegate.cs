/// <summary>
/// Declares a callback that receives an ads configuration result as a string.
/// </summary>
public delegate void OnAdsConfigGetDelegate( string result );
