/*
 * Manages global sound state: mute, ad mute, volume and voice preferences kept in PlayerPrefs,
 * background music, and two AudioSources added to the scene's AudioListener, one for one-shot
 * effects and one for loops. Each setting change recomputes the effective volume and broadcasts it
 * through VolumeChange, so listeners get 0.01 while either mute is set and SoundVolume otherwise.
 * Every play method plays nothing while either mute is set.
 */
using System;
using UnityEngine;

public class SoundUtil
{
	/// <summary>
	/// Each key is stored in PlayerPrefs behind the same fixed prefix.
	/// </summary>
	private const string SOUND_VOLUME = "soundVolume";
	private const string SOUND_ON = "soundOn";
	private const string VOICE_ON = "voiceOn";

	public const bool DISABLE_VOLUME_SETUP = true;

    private bool _mute;

	public GameMusic gameMusic;

    public float defaultVolume = 1.0f;
    public float defaultPitch = 1.0f;

    public event OnSoundVolumeChange VolumeChange;
    public event Action<bool> VoiceOptionChange;
    public event Action OnMuteChange;

    private AudioListener mListener;

    private AudioSource _source1;
    private AudioSource _source2;

    private AudioClip _defaultButtonSound;
    private AudioClip _buyItemSound;
	private AudioClip _countingStarsSound;

	private AudioClip[] _starSounds;
	private int _currentStarSoundNum;

    private SoundUtil()
    {
        if (!PlayerPrefs.HasKey("0.59Za." + SOUND_ON))
        {
            PlayerPrefs.SetInt("0.59Za." + SOUND_ON, 1);
        }
        // The first run writes sound on and volume 1, so later reads always find a key.
        Mute = (PlayerPrefs.GetInt("0.59Za." + SOUND_ON) == 0);

        if (!PlayerPrefs.HasKey("0.59Za." + SOUND_VOLUME))
        {
	        PlayerPrefs.SetFloat("0.59Za." + SOUND_VOLUME, 1);
        }
	    // The stored volume collapses to on or off: a saved 0.3 becomes 1, and only 0 stays 0.
	    SoundVolume = PlayerPrefs.GetFloat("0.59Za." + SOUND_VOLUME) > 0 ? 1 : 0;

		gameMusic = (GameObject.Instantiate(Resources.Load("GameMusic")) as GameObject).GetComponent<GameMusic>();
		gameMusic.Init();
    }

	/// <summary>
	/// Built eagerly when the type initializes, which also instantiates the GameMusic prefab; the
	/// null check in Instance is a fallback.
	/// </summary>
	private static SoundUtil _instance = new SoundUtil();
    public static SoundUtil Instance
    {
        get
        {
            if (_instance == null) _instance = new SoundUtil();
            return _instance;
        }
    }

    public static bool InstanceIsNotNull()
    {
        return _instance != null;
    }

    public float SoundVolume { get; private set; }

    public bool AdMute { get; private set; }

    public bool Mute { get; private set; }

    public void SetAdMute(bool value)
    {
        AdMute = value;
        // Music drops to factor 0.01 during an ad and returns to 1 afterward; listeners get 0.01
        // if either mute is set.
        gameMusic.SetVolumeFactor(value ? 0.01f : 1, true);
        var mute = Mute || AdMute;
        if (VolumeChange != null) VolumeChange(mute ? 0.01f : SoundVolume);
    }

    public bool IsVoiceEnabled()
    {
        // Asking also stores the default, voice on, when no value exists yet.
        if (!PlayerPrefs.HasKey("0.59Za." + VOICE_ON))
        {
            PlayerPrefs.SetInt("0.59Za." + VOICE_ON, 1);
        }
        return PlayerPrefs.GetInt("0.59Za." + VOICE_ON) > 0;
    }

    public void SetVoiceEnabled(bool voiceEnabled)
    {
        PlayerPrefs.SetInt("0.59Za." + VOICE_ON, voiceEnabled ? 1 : 0);
    }

    public void OnVoiceOptionChange()
    {
        // Voice is reported on only when both the preference and microphone authorization hold;
        // otherwise the preference is saved as off.
        if (Instance.IsVoiceEnabled() && Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            VoiceOptionChange(true);
        }
        else
        {
            Instance.SetVoiceEnabled(false);
            VoiceOptionChange(false);
        }
    }

    public void SoundMuteSwitch(bool soundOn)
    {
        // Mutes the two owned sources directly, then notifies listeners and saves the choice.
        Mute = !soundOn;

        if (_source1)
        {
            _source1.mute = Mute;
        }
        if (_source2)
        {
            _source2.mute = Mute;
        }

        var mute = Mute || AdMute;
        if (VolumeChange != null) VolumeChange(mute ? 0.01f : SoundVolume);
        PlayerPrefs.SetInt("0.59Za." + SOUND_ON, soundOn ? 1 : 0);
    }

    public void SetSoundVolume(float volume)
	{
		// The value is clamped to 0..1 before it is broadcast and saved, so 1.5 becomes 1.
		SoundVolume = Mathf.Clamp01(volume);
        if (VolumeChange != null) {
            var mute = Mute || AdMute;
            VolumeChange(mute ? 0.01f : SoundVolume);
        }
		PlayerPrefs.SetFloat("0.59Za." + SOUND_VOLUME, SoundVolume);
	}

	public void MusicMuteSwitch(bool musicOn)
	{
		gameMusic.MuteSwitch(musicOn);
	}

	public float GetVolume() {
		return SoundVolume;
	}

    public void InitListener()
    {
        if (mListener == null)
        {
            // Reuses any AudioListener in the scene, and only if there is none creates a
            // persistent one that follows the main camera; the result is cached in mListener.
            mListener = UnityEngine.Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
            if(mListener == null)
            {
                GameObject go = new GameObject("MainAudioListener");
                GameObject.DontDestroyOnLoad(go);

                if (Camera.main)
                {
	                go.transform.position = Camera.main.transform.position;
                }
                go.AddComponent<FollowMainCameraScript>();
                mListener = go.AddComponent<AudioListener>();
            }
        }
    }
    
    public AudioSource PlayDefaultButtonSound()
    {
	    return _DefaultButtonSound ? PlaySound(_DefaultButtonSound, 1) : null;
    }

    public void PlayStarSound(AudioSource source)
    {
        _PlaySoundWithSource1(source, _NextStarSound, true, 1);
    }

    public AudioSource PlayBuyItemSound()
    {
		return _BuyItemSound ? PlaySound(_BuyItemSound, 1) : null;
    }

    public AudioSource PlaySound(AudioClip audioClip, float volumeFactor = 1)
    {
	    return _PlaySoundWithSource1(audioClip, defaultVolume * volumeFactor, defaultPitch);
    }

    public void PlaySound(AudioSource source, float volumeFactor = 1)
    {
        var volume = volumeFactor;
        // Here volumeFactor scales the one-shot clip while source.volume is set to SoundVolume, so
        // the two multiply.
        _PlaySoundWithSource1(source, source.clip, true, volume);
    }


    public AudioSource PlaySoundLoop(AudioClip audioClip, float volumeFactor = 1)
    {
        return _PlaySoundWithSource2(audioClip, defaultVolume * volumeFactor, defaultPitch);                
    }

    public void PlaySoundLoop(AudioSource source, float volumeFactor = 1)
    {
        if (Mute || AdMute) return;
        
        InitListener();

        if (source) {
            // Scales SoundVolume by the factor: volume 0.5 with factor 0.4 gives 0.2.
            source.volume = SoundVolume * volumeFactor;
            source.Play();
        }
    }

    public void StopPlaySound(AudioSource source) {
        if (source) {
            source.Stop();
        }
    }

    private void _PlaySoundWithSource1(AudioSource source, AudioClip clip, bool oneShot = true, float volumeFactor = 1) {
        if (Mute || AdMute) return;

		var soundVolume = SoundVolume;
		InitListener();
		source.volume = soundVolume;
		source.PlayOneShot(clip, volumeFactor);
    }

    private AudioSource _PlaySoundWithSource1(AudioClip clip, float volume, float pitch) 
    {
        // Requests at or below 0.01 are dropped: defaultVolume 1 with factor 0.005 returns null
        // and plays nothing.
        if (clip != null && volume > 0.01f)
        {
            InitListener();

            // Plays only through an enabled, active listener; _source1 is added to it once and
            // then shared by every one-shot.
            if (!Mute && !AdMute && mListener != null && mListener.enabled && NGUITools.GetActive(mListener.gameObject))
            {
                if (_source1 == null)
                {
                    _source1 = mListener.gameObject.AddComponent<AudioSource>();
                }

                _source1.pitch = pitch;
                _source1.volume = SoundVolume;
                _source1.PlayOneShot(clip, volume);

                return _source1;
            }
        }
        return null;
    }

    private AudioSource _PlaySoundWithSource2(AudioClip clip, float volume, float pitch) {
        if (clip != null && volume > 0.01f) {
            InitListener();

            if (!Mute && !AdMute && mListener != null && mListener.enabled && NGUITools.GetActive(mListener.gameObject)) {
                if (_source2 == null) {
                    _source2 = mListener.gameObject.AddComponent<AudioSource>();
                }

                _source2.pitch = pitch;
                // Unlike the one-shot path, the loop source takes the requested volume directly
                // rather than SoundVolume, and it restarts only when it isn't already playing.
                _source2.volume = volume;
                _source2.clip = clip;
                if (!_source2.isPlaying) {
                    _source2.Play();
                }
                return _source2;
            }
        }
        return null;
    }

    private AudioClip _DefaultButtonSound
    {
        get {
            // Clips load from Resources on first use and are kept once loaded.
            if (_defaultButtonSound == null)
            {
                _defaultButtonSound = Resources.Load("button_tap") as AudioClip;
            }
            return _defaultButtonSound;
        }
    }

    private AudioClip _BuyItemSound
    {
        get {
            if (_buyItemSound == null)
            {
                _buyItemSound = Resources.Load("buy_item") as AudioClip;
            }
            return _buyItemSound;
        }
    }

	public  AudioClip CountingStarsSound
	{
		get {
			if (_countingStarsSound == null)
			{
				_countingStarsSound = Resources.Load("count_loop") as AudioClip;
			}
			return _countingStarsSound;
		}
	}

	private AudioClip _NextStarSound
	{
        get {
            if (_starSounds == null)
            {
                _starSounds = new[]
                              {
                                  Resources.Load("star1") as AudioClip,
                                  Resources.Load("star2") as AudioClip,
                                  Resources.Load("star3") as AudioClip
                              };
            }
            // Advances before returning and wraps after the third clip: from the start, successive
            // calls give star2, star3, star1, star2.
            _currentStarSoundNum = _currentStarSoundNum < _starSounds.Length - 1 ? _currentStarSoundNum + 1 : 0;
            return _starSounds[_currentStarSoundNum];
		}
	}
}
