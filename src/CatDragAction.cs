/*
 * Lets the player drag the cat by one touch collider. Enter plays the collider's start clip and
 * hides the avatar. Update moves the cat toward the collider's drag point and turns horizontal
 * mouse speed into left and right drag clips. OnDragEnd switches to the end clip and stores a drop
 * point. IsCompleted then calls Cat.DropCat with that point on every check until it reports true
 * and the end clip has stopped. All clip names are built from the collider type in lower case, so
 * each type needs its own touch and drag clips.
 */
#region

using UnityEngine;

#endregion
/// <summary>
/// Действие перетаскивания кота мышкой за определенный коллайдер
/// </summary>
public class CatDragAction : CatAction
{
    /// <summary>
    /// Threshold on the scaled mouse speed passed to _AnimateDrag; starting a move needs more than
    /// EPS, and turning a backward-running clip forward again needs more than 2 * EPS.
    /// </summary>
    public const float EPS = 1f;
    /// <summary>
    /// Playback speed of the left and right drag clips; its sign decides whether a clip runs
    /// forward or back toward its start.
    /// </summary>
    public const float TOUCH_ANIMATION_SPEED = 0.125f;

    /// <summary>
    /// Drag while the cat follows the mouse, InterruptDrag once OnDragEnd has run; the tail
    /// subclass reads it too.
    /// </summary>
    protected StageCode _stageCode;

    /// <summary>
    /// State of the left/right drag animation machine in _AnimateDrag, reset to Neutral on every
    /// Enter.
    /// </summary>
    private DragStateCode _dragStateCode;
    private Vector3 _dropPoint;

    protected CatTouchCollider _touchCollider;

    protected Vector3 _prevPosition;

    /// <summary>
    /// Horizontal mouse travel summed since the last _AnimateDrag call, negated so leftward
    /// movement adds up as a positive value; _dragDeltaTime holds the time over which it was
    /// gathered.
    /// </summary>
    private float _dragAccamulator;
    private float _dragDeltaTime;
    /// <summary>
    /// Set once an upward drag has sped up the start clip, so the speed-up happens at most once per
    /// Enter.
    /// </summary>
    private bool _draggedUp;

    public CatDragAction(CatControllerNew cat, CatTouchCollider touchCollider) : base(cat, false, false)
    {
        _touchCollider = touchCollider;
    }

    public override void Enter()
    {
        _stageCode = StageCode.Drag;
        _dragStateCode = DragStateCode.Neutral;
        Cat.catAnimation.Play(_GetStartAnimationName());
        if (Cat.goCatAvatar)
        {
            NGUITools.SetActive(Cat.goCatAvatar, false);
        }
        base.Enter();
        // Reset so a new drag carries no travel or timing left over from an earlier one.
        _prevPosition = Vector3.zero;
        _dragAccamulator = 0;
        _dragDeltaTime = 0;
        _draggedUp = false;
    }

    public override void Update()
    {
        if (_stageCode == StageCode.Drag)
        {
            _DragCat();

            // Animation sync ------------------------
            if (!Cat.catAnimation.IsPlaying(_GetStartAnimationName()))
            {
                float deltaX = Input.mousePosition.x - _prevPosition.x;

                _dragAccamulator -= deltaX;
                _dragDeltaTime += Time.deltaTime;

                // Samples mouse speed about every 0.05 s. Example: the mouse moves 30 pixels left
                // in 0.06 s, so the accumulator is 30 and _AnimateDrag gets 30 * 0.17 / 0.06 = 85,
                // well above EPS, which starts the right drag clip.
                if (_dragDeltaTime > 0.05f)
                {
                    _AnimateDrag(_dragAccamulator * 0.17f / _dragDeltaTime);
                    _dragAccamulator = 0f;
                    _dragDeltaTime = 0f;
                }
            }
            _prevPosition = Input.mousePosition;
            // --------------------------------------
        }
    }

    public override bool IsCompleted()
    {
        if (_stageCode == StageCode.InterruptDrag)
        {
            if (Cat.catAnimation.IsPlaying(_GetEndAnimationName()))
            {
                AnimationState state = Cat.catAnimation[_GetEndAnimationName()];
                // In the last half second of the end clip, blend into idle ahead of the clip's
                // end.
                if (state.time > state.length - 0.5f)
                {
                    Cat.catAnimation.CrossFade(CatTouchAnimations.Idle, 0.4f);
                }
            }

            // Completion needs both the landing that DropCat reports and the end clip having
            // stopped playing.
            if (Cat.DropCat(_dropPoint))
            {
                if (!Cat.catAnimation.IsPlaying(_GetEndAnimationName()))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override void Exit()
    {
        if (Cat.goCatAvatar)
        {
            NGUITools.SetActive(Cat.goCatAvatar, true);
        }
        base.Exit();
    }

    public virtual void OnDragEnd()
    {
        // A second call is ignored, so the drop point and end clip are set only once per drag.
        if (_stageCode == StageCode.InterruptDrag)
        {
            return;
        }

        _stageCode = StageCode.InterruptDrag;
        _dropPoint = Cat.GetDropPoint();

        // Animation sync ------------------------
        if (Cat.catAnimation.IsPlaying(_GetStartAnimationName()))
        {
            Cat.catAnimation.CrossFade(_GetEndAnimationName(), 0.2f);
        }
        else
        {
            Cat.catAnimation.Play(_GetEndAnimationName());
        }
        // ---------------------------------------
    }

    #region Private methods

    private void _DragCat()
    {
        // The cat follows the drag point once the start clip is over or has played longer than
        // _GetWaitTimeBeforeDrag; for non-paw colliders that wait is float.MinValue, so any clip
        // time passes and following begins at once.
        if (!Cat.catAnimation.IsPlaying(_GetStartAnimationName()) || (Cat.catAnimation[_GetStartAnimationName()].time > _GetWaitTimeBeforeDrag()))
        {
            Cat.DragCat(_touchCollider.dragPoint, _GetAdditionalDragOffset());
        }
        else if (!_draggedUp && Cat.IsDraggedUp(_touchCollider.dragPoint, _GetDragPointOffset()))
        {
            _draggedUp = true;
            Cat.catAnimation[_GetStartAnimationName()].speed = 2;
        }
    }

    private float _GetAdditionalDragOffset()
    {
        // Extra offset handed to DragCat: 3 for the back collider, 0 for any other.
        return _touchCollider.touchColliderType == CatTouchColliderType.Back ? 3f : 0f;
    }

    private float _GetDragPointOffset()
    {
        // Offset handed to IsDraggedUp: -2.8 for back, -4.7 for paw, 0 otherwise.
        if (_touchCollider.touchColliderType == CatTouchColliderType.Back)
        {
            return -2.8f;
        }
        if (_touchCollider.touchColliderType == CatTouchColliderType.Paw)
        {
            return -4.7f;
        }
        return 0f;
    }

    protected string _GetStartAnimationName()
    {
        // For collider type Back this yields touch_back_start.
        return "touch_" + _GetTypeLower() + "_start";
    }

    protected string _GetEndAnimationName()
    {
        return "touch_" + _GetTypeLower() + "_end";
    }

    private string _GetLeftDragAnimationName()
    {
        return "drag_" + _GetTypeLower() + "_l";
    }

    private string _GetRightDragAnimationName()
    {
        return "drag_" + _GetTypeLower() + "_r";
    }

    private AnimationState _GetLeftDragAnimState()
    {
        return Cat.catAnimation[_GetLeftDragAnimationName()];
    }

    private AnimationState _GetRightDragAnimState()
    {
        return Cat.catAnimation[_GetRightDragAnimationName()];
    }

    /// <summary>
    /// Какое время должен проиграться основной начальный анимационный клип, прежде чем кот может отзываться на перетаскивание
    /// </summary>
    /// <returns></returns>
    private float _GetWaitTimeBeforeDrag()
    {
        return _touchCollider.touchColliderType == CatTouchColliderType.Paw ? 1.5f : float.MinValue;
    }

    private string _GetTypeLower()
    {
        return _touchCollider.touchColliderType.ToString().ToLower();
    }

    private void _AnimateDrag(float deltaX)
    {
        // Neutral starts the left or right clip forward from time 0. Right and Left hold until the
        // speed falls to EPS or less in their direction, then play their clip backward from its
        // end. The FromNeutral states settle into Right or Left when a forward clip stops, or into
        // Neutral when a backward clip stops, and flip the clip's direction while it runs as the
        // speed changes.
        switch (_dragStateCode)
        {
            case DragStateCode.Neutral:
                if (deltaX > EPS)
                {
                    _dragStateCode = DragStateCode.FromNeutralToRight;
                    _GetRightDragAnimState().speed = TOUCH_ANIMATION_SPEED;
                    _GetRightDragAnimState().time = 0f;
                    Cat.catAnimation.Play(_GetRightDragAnimationName());
                }
                else if (deltaX < -EPS)
                {
                    _dragStateCode = DragStateCode.FromNeutralToLeft;
                    _GetLeftDragAnimState().speed = TOUCH_ANIMATION_SPEED;
                    _GetLeftDragAnimState().time = 0f;
                    Cat.catAnimation.Play(_GetLeftDragAnimationName());
                }
                break;

            case DragStateCode.Right:
                if (deltaX <= EPS)
                {
                    _dragStateCode = DragStateCode.FromNeutralToRight;
                    _GetRightDragAnimState().speed = -TOUCH_ANIMATION_SPEED;
                    // Starts 0.01 s before the end so the backward run begins inside the clip.
                    _GetRightDragAnimState().time = _GetRightDragAnimState().length - 0.01f;
                    Cat.catAnimation.Play(_GetRightDragAnimationName());
                }
                break;

            case DragStateCode.FromNeutralToRight:
                if (!Cat.catAnimation.IsPlaying(_GetRightDragAnimationName()))
                {
                    _dragStateCode = _GetRightDragAnimState().speed > 0 ? DragStateCode.Right : DragStateCode.Neutral;
                }
                else
                {
                    // The clip reverses as soon as the speed is zero or against it, but going
                    // forward again needs more than 2 * EPS, which keeps small jitter from
                    // flipping the clip at every sample.
                    if (_GetRightDragAnimState().speed > 0 && deltaX <= 0)
                    {
                        _GetRightDragAnimState().speed = -TOUCH_ANIMATION_SPEED;
                    }
                    else if (_GetRightDragAnimState().speed < 0 && deltaX > 2 * EPS)
                    {
                        _GetRightDragAnimState().speed = TOUCH_ANIMATION_SPEED;
                    }
                }
                break;

            case DragStateCode.Left:
                if (deltaX >= -EPS)
                {
                    _dragStateCode = DragStateCode.FromNeutralToLeft;
                    _GetLeftDragAnimState().speed = -TOUCH_ANIMATION_SPEED;
                    _GetLeftDragAnimState().time = _GetLeftDragAnimState().length - 0.01f;
                    Cat.catAnimation.Play(_GetLeftDragAnimationName());
                }
                break;

            case DragStateCode.FromNeutralToLeft:
                if (!Cat.catAnimation.IsPlaying(_GetLeftDragAnimationName()))
                {
                    _dragStateCode = _GetLeftDragAnimState().speed > 0 ? DragStateCode.Left : DragStateCode.Neutral;
                }
                else
                {
                    if (_GetLeftDragAnimState().speed > 0 && deltaX >= 0)
                    {
                        _GetLeftDragAnimState().speed = -TOUCH_ANIMATION_SPEED;
                    }
                    else if (_GetLeftDragAnimState().speed < 0 && deltaX < -2 * EPS)
                    {
                        _GetLeftDragAnimState().speed = TOUCH_ANIMATION_SPEED;
                    }
                }
                break;
        }
    }

    private enum DragStateCode
    {
        Neutral,

        Right,
        Left,

        FromNeutralToRight,
        FromNeutralToLeft
    }
    #endregion
}
