using UnityEngine;

/// <summary>
/// Plays background loop music
/// </summary>
public class BackgroundSound : MonoBehaviour
{
	/// <summary>
	/// Per frame update
	/// </summary>
	private void Update()
	{
		//check for actualization
		if(audio.isPlaying && SoundUtil.Instance.Mute)
		{
			// Checked every frame, so the music follows SoundUtil's mute flag within one frame.
			audio.Stop();
		}
		else if (!audio.isPlaying && !SoundUtil.Instance.Mute)
		{
			// Play after Stop starts the clip from the beginning.
			audio.Play();
		}
	}
}
