/*
 * Animation action set up from an AnimationInfoComponent. The component supplies the animation
 * name, sound settings and looping. Its OnEnter, OnUpdate, OnInterrupt and OnExit hooks run before
 * the matching CatSimpleAnimAction step.
 */
using UnityEngine;
using System;

public class CatAdvancedAnimAction : CatSimpleAnimAction 
{	
	protected Action<CatControllerNew> _onEnter;
    protected Action<CatControllerNew> _onUpdate;
    protected Action<CatControllerNew> _onInterrupt;
    protected Action<CatControllerNew> _onExit;

    protected AnimationInfoComponent _animInfo;

    /// <summary>
    /// With a null component the action keeps the base values: an empty animation name and no
    /// hooks.
    /// </summary>
    public CatAdvancedAnimAction(CatControllerNew cat, AnimationInfoComponent animInfo)
        : base(cat, string.Empty, 0.5f, 0.5f, string.Empty)
    {
        _animInfo = animInfo;
        if (_animInfo)
        {
            _animationName = animInfo.animationName;
            _onEnter += _animInfo.OnEnter;
            _onUpdate += _animInfo.OnUpdate;
            _onExit += _animInfo.OnExit;
            _onInterrupt += _animInfo.OnInterrupt;

            _clipName = animInfo.clipName;
            _clipDelay = animInfo.clipDelay;
            _clipVolumeFactor = animInfo.clipVolumeFactor;
            _backgroundMusicClipName = animInfo.bgClipName;
            _bgClipLooped = true;

            // A ping-pong clip is made looped and given twice the clip length as its duration, so
            // a 1.5 second clip runs 3 seconds.
            if (_animInfo.pingPong)
            {
                _isLooped = true;
                _duration = Cat.catAnimation[_animationName].length * 2;
            }
        }
    }

    public override void Enter()
    {
        // The hook runs before the base Enter, so it acts before the enter event is raised.
        if (_onEnter != null)
            _onEnter(Cat);
        base.Enter();
    }

    public override void Update() 
    {
        if (_onUpdate != null)
            _onUpdate(Cat);
        base.Update();
    }

    public override void Interrupt() 
    {
        if (_onInterrupt != null)
            _onInterrupt(Cat);
        base.Interrupt();
    }

    public override void Exit() 
    {
        if (_onExit != null)
            _onExit(Cat);
        base.Exit();
		
    }
}
