/*
 * Loops an animation for exactly twice its clip length, so a 1.5 s clip plays for 3 s.
 */
using UnityEngine;

/// <summary>
/// Действие, похожее на CatLoopAnimAction, но длительность которого равна двойной длине анимации
/// </summary>
public class CatPingPongAnimAction : CatLoopAnimAction
{
    public CatPingPongAnimAction(
        CatControllerNew cat,
        string animName,
        float fadeLength = 0,
        bool notInterruptible = false,
        string clipName = "",
        float clipDelay = -1,
        float clipVolumeFactor = 1,
        bool clipLooped = false
    ) : base(
        cat,
        animName,
        0,
        fadeLength,
        notInterruptible,
        clipName,
        clipDelay,
        clipVolumeFactor,
        clipLooped
    )
    {
        // Replaces the zero duration passed to the base; this takes effect because the loop base
        // reads _duration only in Enter.
        _duration = Cat.catAnimation[animName].length * 2;
    }
}
