#region

using UnityEngine;

#endregion
/// <summary>
/// Действие, похожее на CatSimpleAnimAction, но когда анимация закончится, она воспроизводится снова в течение всего отведенного для проигрывания времени
/// </summary>
public partial class CatLoopAnimAction : CatSimpleAnimAction
{
    private float _endTime;

    /// <summary>
    /// Loops the animation for duration seconds (by default until something else interrupts it).
    /// </summary>
    public CatLoopAnimAction(CatControllerNew cat, string animationName, float duration = float.MaxValue, float fadeLength = 0.5f, bool notInterruptible = false, string clipName = "", float clipDelay = -1, float clipVolumeFactor = 1, bool clipLooped = false)
        : base(cat, animationName, fadeLength, notInterruptible: notInterruptible, clipName: clipName, clipDelay: clipDelay, clipVolumeFactor: clipVolumeFactor, clipLooped: clipLooped)
    {
        _isLooped = true;
        _duration = duration;
    }

    public override void Enter()
    {
        base.Enter();
        // _duration must be set before Enter; the end time is fixed here.
        _endTime = Time.time + _duration;
    }

    public override void Update()
    {
        base.Update();
        // Restart the clip whenever it stops. Completion depends only on _endTime, not on clip
        // length.
        if (!Cat.catAnimation.IsPlaying(_animationName))
        {
            Cat.catAnimation.Play(_animationName);
        }
    }

    public override bool IsCompleted()
    {
        return Time.time > _endTime;
    }
}
