#region

using UnityEngine;

#endregion
/// <summary>
/// Действие, похожее на CatSimpleAnimAction, но когда анимация закончится, она воспроизводится снова в течение всего отведенного для проигрывания времени
/// </summary>
public partial class CatLoopAnimAction : CatSimpleAnimAction
{
    private float _endTime;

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
