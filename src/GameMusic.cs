/*
 * Persistent music player whose mute flag and volume are saved in PlayerPrefs under prefixed keys.
 * Init must run first: it loads the saved settings, makes the object survive scene loads and picks
 * the clip for the current scene. The menu clip plays in the Menu and Hall scenes and a random
 * game clip plays elsewhere. The clip changes only when a load crosses between those two groups,
 * and volume changes either apply at once or are faded by Update toward a target.
 */
using UnityEngine;

public class GameMusic : MonoBehaviour
{
	public bool Mute { get; private set; }
	public bool IsCatMusicPlaying { get; set; }
	
	public float VolumeFromUserPrefs
	{
		get
		{
			return _prefsVolume;
		}
		
		set
		{
			_prefsVolume = value;
			PlayerPrefs.SetFloat("0.59Za." + MUSIC_VOLUME, _prefsVolume);
		}
	}

	/// <summary>
	/// A copy that is not the instance held by SoundUtil destroys its own GameObject.
	/// </summary>
	private void Start()
	{
		if(SoundUtil.Instance.gameMusic != this)
		{
			Destroy(gameObject);
		}
	}
	
	public void Init()
	{
		//load saved vars
		if(!PlayerPrefs.HasKey("0.59Za." + MUSIC_ON))
		{
			PlayerPrefs.SetInt("0.59Za." + MUSIC_ON, 1);
		}
		Mute = PlayerPrefs.GetInt("0.59Za." + MUSIC_ON) == 0;
		
		if(!PlayerPrefs.HasKey("0.59Za." + MUSIC_VOLUME))
		{
			PlayerPrefs.SetFloat("0.59Za." + MUSIC_VOLUME, 1);
		}
		// The saved volume is reduced to on or off: any positive value becomes full volume 1, and
		// zero stays 0. SetVolume also writes that result back to the saved value.
		SetVolume(PlayerPrefs.GetFloat("0.59Za." + MUSIC_VOLUME) > 0 ? 1 : 0);
		
		DontDestroyOnLoad(gameObject);
		
		_levelLoaded = Application.loadedLevelName;
		
		_ChangeClip(_IsMenuLevel(_levelLoaded));
	}

	public void SetVolume(float volume, bool immediately = true)
	{
		volume = Mathf.Clamp01(volume);
		_targetVolume = volume;
		VolumeFromUserPrefs = volume;

		//if immediately
		if(immediately)
		{
			audio.volume = volume;
		}
	}

	public float GetVolume()
	{
		return audio.volume;
	}
	
	/// <summary>
	/// The factor scales the saved volume without changing it; a saved volume of 0.8 with a factor
	/// of 0.5 gives a target of 0.4.
	/// </summary>
	public void SetVolumeFactor(float factor, bool immediately = true)
	{
		factor = Mathf.Clamp01(factor);

		//if immediately
		_targetVolume = VolumeFromUserPrefs * factor;
		if(immediately)
		{
			audio.volume = VolumeFromUserPrefs * factor;
		}
	}

	public void MuteSwitch(bool musicOn)
	{
		// The state changes only when it differs; if Mute already equals !musicOn, the call
		// returns.
		if (Mute != musicOn)
		{
			return;
		}

		Mute = !musicOn;
		PlayerPrefs.SetInt("0.59Za." + MUSIC_ON, musicOn ? 1 : 0);

		//need for launching music
		if(!Mute)
		{
			_PlayMusic();
		}
		else
		{
			_StopMusic();
		}
	}

	public void Update()
	{
		//distortion for actualization with audio settings
		if(_targetVolume > audio.volume)
		{
			// Volume moves at 0.2 per second and is clamped so it never passes the target; a fade
			// from 1 to 0.4 takes 3 seconds.
			audio.volume = Mathf.Clamp(audio.volume + Time.deltaTime * DELTA_VOLUME, audio.volume, _targetVolume);
		}
		else if(_targetVolume < audio.volume)
		{
			audio.volume = Mathf.Clamp(audio.volume - Time.deltaTime * DELTA_VOLUME, _targetVolume, audio.volume);
		}
	}

	private void OnLevelWasLoaded(int level)
	{
		string currLevel = Application.loadedLevelName;
		
		if (_IsMenuLevel(currLevel) != _IsMenuLevel(_levelLoaded))
		{
			_ChangeClip(_IsMenuLevel(currLevel));
		}
		
		_levelLoaded = currLevel;
		
		// After each scene load the target goes back to the saved volume without a jump, and
		// Update fades toward it.
		SetVolumeFactor(1, false);
	}

	#region private

	private bool _IsMenuLevel(string levelName)
	{
		return ApplicationUtil.MENU_LEVEL.Equals(levelName) || ApplicationUtil.HALL_LEVEL.Equals(levelName);
	}

	private void _ChangeClip(bool isMenu)
	{
		if (isMenu)
		{
			audio.clip = menuClip;
		}
		else
		{
			audio.clip = gameClips[Random.Range(0, gameClips.Length)];
		}

		_StopMusic();

		if(!Mute)
		{
			_PlayMusic();
		}
	}

	private void _PlayMusic()
	{
		audio.Play();
	}

	private void _StopMusic()
	{
		audio.Stop();
	}
	#endregion

	#region member
	//audio
	public AudioClip menuClip;
	public AudioClip[] gameClips;

	private string _levelLoaded;

	//volume variables
	private float _targetVolume = 1;
	private float _prefsVolume = 1;
	//sqeeze of volume at sec
	private const float DELTA_VOLUME = 0.2f;
	
	private const string MUSIC_VOLUME = "musicVolume";
	private const string MUSIC_ON = "musicOn";

	#endregion

}
