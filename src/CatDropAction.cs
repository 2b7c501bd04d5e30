/*
 * Lands the cat after a drag. Enter stops all clips and poses the cat at the first frame of
 * touch_back_end. Update starts that clip after 0.35 s and asks Cat.DropCat every frame. The
 * action completes on the first frame that DropCat returns true.
 */
#region

using UnityEngine;

#endregion
/// <summary>
/// Действие приземления кота после перетаскивания мышкой
/// </summary>
public class CatDropAction : CatAction
{
    private Vector3 _dropPoint;
    private bool _isLanded;
    private float _delay;
    private float _startTime;

    public CatDropAction(CatControllerNew cat, Vector3 dropPoint) : base(cat, false, false)
    {
        _dropPoint = dropPoint;
        _delay = 0.35f;
    }

    public override void Enter()
    {
        Cat.catAnimation.Stop();
        Cat.catAnimation.gameObject.SampleAnimation(Cat.catAnimation["touch_back_end"].clip, 0f);
        _isLanded = false;
        _startTime = Time.time;
    }

    public override bool IsCompleted()
    {
        return _isLanded;
    }

    public override void Update()
    {
        // Also restarts the clip if it ends before the cat has landed.
        if (Time.time > _startTime + _delay && !Cat.catAnimation.IsPlaying("touch_back_end"))
        {
            Cat.catAnimation.Play("touch_back_end");
        }
        _isLanded = Cat.DropCat(_dropPoint);
    }
}
