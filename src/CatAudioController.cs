/*
 * Plays a cat's named clips on two sources: the object's own audio for one-shots and
 * audioSourceLoop for loops. Volume is the clip factor × global sound volume ×
 * globalCatVolumeScale, clamped to 0..1. Each per-source factor is kept, so the VolumeChange
 * handler subscribed in Start can recompute volume. Stopping a loop fades it: StopSound sets a
 * flag, and FixedUpdate scales the volume by 0.9 each step until it is at or below 0.1, then stops
 * the source.
 */
using UnityEngine;

public class CatAudioController : MonoBehaviour {
	
	public float globalCatVolumeScale = 1.0f;
	
	public AudioClip[] catClips;
	public AudioSource audioSource;
	public AudioSource audioSourceLoop;
	
	float _currentClipVolumeFactor = 1.0f;
	float _currentClipVolumeFactorLoop = 1.0f;
	
	bool _fadeOutLoop = false;
	bool _isCatMusicPlaying;
	
	void Start()
	{
		SoundUtil.Instance.VolumeChange += _OnVolumeChange;
	}
	
	void OnDestroy()
	{
		if (SoundUtil.InstanceIsNotNull())
		{
			SoundUtil.Instance.VolumeChange -= _OnVolumeChange;
		}
	}
	
	/// <summary>
	/// With playOnlyIfBackgroundMusicOff, a clip plays only when game music is muted and no cat
	/// music is flagged. This cat then holds the flag until StopSound with a loop clears it. An
	/// unknown clip name plays nothing.
	/// </summary>
	public void PlaySound(string clipName, bool loop = false, float volumeFactor = 1.0f, bool playOnlyIfBackgroundMusicOff = false)
	{	
		if(playOnlyIfBackgroundMusicOff)
		{
			if(SoundUtil.Instance.gameMusic.Mute && !SoundUtil.Instance.gameMusic.IsCatMusicPlaying)
			{
				SoundUtil.Instance.gameMusic.IsCatMusicPlaying = true;
				_isCatMusicPlaying = true;
			}
			else
			{
				return;
			}
		}
		
		foreach(AudioClip clip in catClips)
		{
			if(clipName.Equals(clip.name))
			{
				_PlaySound(clip, loop, volumeFactor);
				return;
			}
		}
	}
	
	void FixedUpdate()
	{
		if(_fadeOutLoop)
		{
			float currVolume = audioSourceLoop.volume;
			
			// For example, starting from 1.0 the volume takes 22 reductions (0.9^22 ≈ 0.098)
			// before the stop.
			if(currVolume > 0.1f)
			{
				currVolume *= 0.9f;
				audioSourceLoop.volume = currVolume;
			}
			else
			{
				audioSourceLoop.Stop();
				_fadeOutLoop = false;
			}
		}
	}
	
	public void StopSound(bool stopLoopSound = false, bool stopImmediately = false)
	{
		if (stopLoopSound && audioSourceLoop)
		{
			_fadeOutLoop = true;
			
			if(_isCatMusicPlaying)
			{
				SoundUtil.Instance.gameMusic.IsCatMusicPlaying = false;
				_isCatMusicPlaying = false;
			}
		}
		else
		{
			audioSource = this.audio;
			audioSource.Stop();
		}
	}
	
	/// <summary>
	/// Acts only when the clip's state differs from the request, so calling it every frame does not
	/// restart a playing clip. Stopping a loop goes through the fade.
	/// </summary>
	public void ProcessSound(string clipName, bool play, bool loop = false, float volumeScale = 1.0f)
	{
		if(play && !_IsClipPlaying(clipName, loop))
		{	
			PlaySound(clipName, loop, volumeScale);
		}
		else if(!play && _IsClipPlaying(clipName, loop))
		{
			StopSound(loop);
		}
	}
	
	public float _GetClipLength(string clipName)
	{
		foreach(AudioClip clip in catClips)
		{
			if(clipName.Equals(clip.name))
			{
				return clip.length;
			}
		}
		
		// Returns 0 when no clip matches the name.
		return 0;
	}
	
	
	void _PlaySound(AudioClip clip, bool loop = false, float volumeFactor = 1.0f)
	{		
		if(loop && audioSourceLoop)
		{
			audioSourceLoop.clip = clip;
			
			_currentClipVolumeFactorLoop = volumeFactor;
			SoundUtil.Instance.PlaySoundLoop(audioSourceLoop, 1.0f);
			// Volume is assigned after the play call, so the cat formula is the value left on the
			// source.
			audioSourceLoop.volume = Mathf.Clamp01(_currentClipVolumeFactorLoop * SoundUtil.Instance.SoundVolume * globalCatVolumeScale);

			// Cancels any pending fade, so the new loop is not faded out.
			_fadeOutLoop = false;
		}
		else
		{
			audioSource = audio;
	        audioSource.clip = clip;
			
			_currentClipVolumeFactor = volumeFactor;
            SoundUtil.Instance.PlaySound(audioSource, 1.0f);
			
			audioSource.volume = Mathf.Clamp01(_currentClipVolumeFactor * SoundUtil.Instance.SoundVolume * globalCatVolumeScale);
		}
	}
	
	bool _IsClipPlaying(string clipName, bool loop = false)
	{
		if(loop && audioSourceLoop)
		{
			return audioSourceLoop.clip && audioSourceLoop.clip.name.Equals(clipName) && audioSourceLoop.isPlaying;
		}
		else
		{
			audioSource = this.audio;
			return audioSource.clip && audioSource.clip.name.Equals(clipName) && audioSource.isPlaying;
		}
	}
	
	void _OnVolumeChange(float volume)
	{
		if(audio)
			audio.volume = Mathf.Clamp01(_currentClipVolumeFactor * volume * globalCatVolumeScale);
		
		if (audioSourceLoop)
		{
			audioSourceLoop.volume = Mathf.Clamp01(_currentClipVolumeFactorLoop * volume * globalCatVolumeScale);
		}
	}
}
