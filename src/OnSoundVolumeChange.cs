/// <summary>
/// Declares a callback that receives the new sound volume as a float.
/// </summary>
public delegate void OnSoundVolumeChange( float volume );
