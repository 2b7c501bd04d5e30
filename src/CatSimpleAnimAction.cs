/*
 * Plays one animation on the cat's model, optionally with an extra clip on the cat's own Animation
 * component, a sound clip started after a delay, and background music. A plain action completes
 * _fadeLenghtNext seconds before its clip ends, leaving that time for the next action to blend in.
 * A looped action set up by a subclass completes after _duration. Interrupt and Exit both stop the
 * sounds it started.
 */
#region

using UnityEngine;

#endregion
/// <summary>
/// Простое анимационное действие, которое проигрывает одну анимацию замиксованную с анимацией неподвижного состояния
/// </summary>
public class CatSimpleAnimAction : CatAction
{
    protected string _animationName;
    protected float _fadeLength, _fadeLenghtNext;
    protected string _additionalAnimName;

    private float _startTime;
    /// <summary>
    /// Set only by subclasses; it switches IsCompleted from the clip length to _duration and makes
    /// Enter always crossfade.
    /// </summary>
    protected bool _isLooped;
    protected float _duration;

    protected string _clipName;
    /// <summary>
    /// Seconds after Enter before the clip plays; the default of -1 plays it on the first Update.
    /// </summary>
    protected float _clipDelay;
    protected bool _clipPlayed;
    protected bool _clipLooped;
    protected float _clipVolumeFactor;

    protected string _backgroundMusicClipName;
    protected bool _bgClipLooped;

    public CatSimpleAnimAction(CatControllerNew cat, string animationName, float fadeLength = 0.5f, float fadeLenghtNext = 0.5f, string additionalAnimName = "", bool notInterruptible = false, string clipName = null, float clipDelay = -1, float clipVolumeFactor = 1, bool clipLooped = false, string backgroundMusicClipName = null,
                               bool bgClipLooped = true) : base(cat, true, notInterruptible)
    {
        _animationName = animationName;
        _fadeLength = fadeLength;
        _fadeLenghtNext = fadeLenghtNext;
        _additionalAnimName = additionalAnimName;
        _clipName = clipName;
        _clipDelay = clipDelay;
        _clipVolumeFactor = clipVolumeFactor;
        _clipLooped = clipLooped;
        _backgroundMusicClipName = backgroundMusicClipName;
        _bgClipLooped = bgClipLooped;
    }

    public override void Enter()
    {
        base.Enter();
        _startTime = Time.time;

        if (_fadeLength > 0)
        {
            // A clip that is already playing and not looped is stopped and played again, so it
            // starts over instead of continuing.
            if (_isLooped || !Cat.catAnimation.IsPlaying(_animationName))
            {
                Cat.catAnimation.CrossFade(_animationName, _fadeLength);
            }
            else
            {
                Cat.catAnimation.Stop();
                Cat.catAnimation.Play(_animationName);
            }
        }
        else
        {
            // With no fade length the clip plays at once, without a blend.
            Cat.catAnimation.Play(_animationName);
        }

        if (!string.IsNullOrEmpty(_additionalAnimName))
        {
            Cat.animation.Play(_additionalAnimName);
        }
        _clipPlayed = false;
        PlayBgMusic();
    }

    public override void Update()
    {
        PlayClip();
    }

    public override bool IsCompleted()
    {
        // Example: a 2 s clip with _fadeLenghtNext 0.5 completes 1.5 s after Enter.
        return _isLooped && Time.time > _startTime + _duration || !_isLooped && Time.time > _startTime + Cat.catAnimation[_animationName].length - _fadeLenghtNext;
    }

    public override void Interrupt()
    {
        StopClips();
    }

    public override void Exit()
    {
        base.Exit();
        if (!string.IsNullOrEmpty(_additionalAnimName))
        {
            Cat.animation.Stop(_additionalAnimName);
            // Samples the extra clip's last frame after stopping it, so the model keeps that
            // clip's end pose.
            Cat.gameObject.SampleAnimation(Cat.animation.GetClip(_additionalAnimName), Cat.animation[_additionalAnimName].length);
        }

        StopClips();
    }

    public void PlayBgMusic()
    {
        if (!string.IsNullOrEmpty(_backgroundMusicClipName))
        {
            Cat.audioController.PlaySound(_backgroundMusicClipName, _bgClipLooped, _clipVolumeFactor, true);
        }
    }

    public void PlayClip()
    {
        // _clipPlayed limits the clip to one start per Enter.
        if (!_clipPlayed && !string.IsNullOrEmpty(_clipName) && Time.time > _clipDelay + _startTime)
        {
            Cat.audioController.PlaySound(_clipName, _clipLooped, _clipVolumeFactor, false);
            _clipPlayed = true;
        }
    }

    public void StopClips()
    {
        if (!string.IsNullOrEmpty(_clipName))
        {
            // A looped clip is always stopped; a one-shot clip is stopped only when the action
            // ends early, and is otherwise left to finish.
            if (_clipLooped || !IsCompleted())
            {
                Cat.audioController.StopSound(_clipLooped, false);
            }
        }
        if (!string.IsNullOrEmpty(_backgroundMusicClipName))
        {
            Cat.audioController.StopSound(_bgClipLooped, false);
        }
    }
}
