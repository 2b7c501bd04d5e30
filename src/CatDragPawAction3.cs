/*
 * Drives a paw drag by sorting the pointer's normalized offset from the cat into one of three
 * sub-states: moving up, moving right, or standing. Each frame Update recomputes the sub-state. On
 * a change it stores the old value and plays a blend between the paw animations of the two states.
 * The up state runs the swing and drag logic from the base class. The right state slides the cat
 * along its own right axis. The stand state scales the intermediate paw animation by the pointer
 * angle. Leaving the up state starts a drop that Update continues until the cat lands.
 */
using System;
using UnityEngine;

public class CatDragPawAction3 : CatDragAction2 {
    /// <summary>
    /// None only appears right after a reset; a change away from None plays no blend animation.
    /// </summary>
    private enum PawDragStateCode {
        None,
        MovingRight,
        Stand,
        MovingUp
    }

    private PawDragStateCode _prevPawDragState;
    private PawDragStateCode _currentPawDragState;
    private bool _pawAnimStartPlayed;
    /// <summary>
    /// Maps a pointer angle in radians to a blend factor for the stand animation. Example: 45
    /// degrees gives 0.0067*45 + 1.1 = 1.4015, and 0 gives 1.1.
    /// </summary>
    private Func<float, float> _standFunc;
    /// <summary>
    /// Set when the up state is left. Update then calls DropCat each frame until it returns true.
    /// This pauses while the state is up again.
    /// </summary>
    private bool _fallingDown;

    public CatDragPawAction3(CatControllerNew cat, string name, CatTouchCollider touchCollider, TouchMoveType move = TouchMoveType.All, string typeLower = null, bool simulateDragPhysics = false)
        : base(cat, name, touchCollider, move, typeLower, simulateDragPhysics)
    {
        _standFunc = delegate(float rad)
        {
            float degrees = 180.0f / Mathf.PI * rad;
            return 0.0067f * degrees + 1.1f;
        };
    }

    /// <summary>
    /// _ResetState works out the starting sub-state. Because the previous state is None, only the
    /// physics start for an up state can fire here.
    /// </summary>
    public override void Enter()
    {
        _ResetState();

        _StartPlayDragAnimation();
    }

    public override void Update()
    {
        // Once dragged down, moving the pointer left past -0.1 or down past -0.5 in normalized
        // units drops the cat.
        _CheckDragDown();
        if (_draggedDown)
        {
            if (ComplexAction.RelativeOffset.x < -0.1f || ComplexAction.RelativeOffset.y < -0.5f)
            {
                _StartDrop();
            }
        }

        if (_stageCode == StageCode.Drag)
        {
            PawDragStateCode newPawDragState = _GetCurrentPawDragState();
            // Animations are restarted only on a real change, not every frame.
            if (_currentPawDragState != newPawDragState)
            {
                _prevPawDragState = _currentPawDragState;
                _currentPawDragState = newPawDragState;
                _StartPlayDragAnimation();
            }

            if (_currentPawDragState == PawDragStateCode.MovingUp)
            {
                if (!_swingStarted)
                {
                    // While the start clip is still inside its wait window, the accumulated speed
                    // factor is passed on; otherwise the normal speed 1.0 is used.
                    float prevAnimationSourceTime = Cat.catAnimation.IsPlaying(_GetStartAnimationName()) && Cat.catAnimation[_GetStartAnimationName()].time < _GetWaitTimeBeforeDrag()
                        ? _animStartSpeedFactor
                        : 1.0f;
                    // The result is stored, so the start animation is retried each frame until the
                    // controller reports it started.
                    _swingStarted = Cat.catAnimationController.PlayStartDragAnim(_GetStartAnimationName(), prevAnimationSourceTime);
                }

                if (_CanDrag())
                {
                    if (!_draggedDown)
                    {
                        _DragCat();
                    }
                }
                else if (ComplexAction.RelativeOffset.y > 2.0f)
                {
                    // While dragging is blocked and the pointer is high, the start speed grows by
                    // 20 per second up to 5. At 60 fps that is about 0.33 per frame, so it goes
                    // from 1 to the cap in about 0.2 s.
                    _animStartSpeedFactor = Mathf.Min(_animStartSpeedFactor + 20.0f * Time.deltaTime, 5.0f);
                }

                if (_swingStarted)
                {
                    _AnimateSwing();
                }
            }

            if (_currentPawDragState == PawDragStateCode.MovingRight)
            {
                _DragCatRight();
                Cat.catAnimationController.PlayAnimRight();
            }

            if (_currentPawDragState == PawDragStateCode.Stand)
            {
                _ProccessStandState();
            }

            if (_fallingDown && _currentPawDragState != PawDragStateCode.MovingUp)
            {
                _fallingDown = !Cat.DropCat(_dropPoint);
            }
        }

        if (_stageCode == StageCode.InterruptDrag)
        {
            _InterruptDrag();
        }

        // Runs in every stage, including interrupt.
        _RotateAroundDragPoint();
    }

    protected override void _ResetState()
    {
        base._ResetState();
        _prevPawDragState = PawDragStateCode.None;
        // Cleared before recomputing, so the sticky up check in _GetCurrentPawDragState cannot see
        // a stale up state left from an earlier drag.
        _currentPawDragState = PawDragStateCode.None;
        _currentPawDragState = _GetCurrentPawDragState();
        _fallingDown = false;

    }

    private PawDragStateCode _GetCurrentPawDragState()
    {
        // Once up and not dragged down, the state stays up whatever the offset.
        if (!_draggedDown && _currentPawDragState == PawDragStateCode.MovingUp)
        {
            return PawDragStateCode.MovingUp;
        }

        var yUpLimit = 1.73f*ComplexAction.RelativeOffset.x;
        var yDownLimit = 0.27f*ComplexAction.RelativeOffset.x;
        var yDragLimit = 0.13f*ComplexAction.RelativeOffset.x;

        // Example: offset (0.5, 2.2) is not dragged down, |2.2| >= |0.865|, and 2.2 > 2, so the
        // state is up.
        if (!_draggedDown)
        {
            if (Mathf.Abs(ComplexAction.RelativeOffset.y) >= Mathf.Abs(yUpLimit))
            {
                if (ComplexAction.RelativeOffset.y > 2.0f)
                {
                    return PawDragStateCode.MovingUp;
                }
            }
        }

        if (ComplexAction.RelativeOffset.y > 0)
        {
            // Example: (1, 0.5) passes 0.5 >= 0.13, stays below 2.5, and |1| < 2, so it is Stand.
            // (3, 1) gives MovingRight because |3| >= 2.
            if (ComplexAction.RelativeOffset.y >= yDragLimit && ComplexAction.RelativeOffset.y <= float.PositiveInfinity)
            {
                if (ComplexAction.RelativeOffset.y >= 2.5f)
                {
                    return PawDragStateCode.MovingUp;
                }

                if (Mathf.Abs(ComplexAction.RelativeOffset.x) >= 2.0f)
                {
                    return PawDragStateCode.MovingRight;
                }
                else
                {
                    return PawDragStateCode.Stand;
                }
            }
        }

        // Every other case falls here, including any offset with y <= 0.
        return PawDragStateCode.MovingRight;
    }

    private void _StartPlayDragAnimation()
    {

        // Entering the up state with physics simulation on starts the simulator at the drag point
        // and resets the drag animation time.
        if (SimulateDragPhysics && _currentPawDragState == PawDragStateCode.MovingUp)
        {
            CatDragPhysisSimulator.EnableDragPhysicsSim(_touchCollider.dragPoint);
            _dragAnimTime = 0;
        }

        if (_prevPawDragState == PawDragStateCode.MovingUp)
        {
            _fallingDown = true;
            _animStartSpeedFactor = 1.0f;
            _dropPoint = Cat.GetDropPoint();
            // _PlayDropAnimation branches on the new current state, so leaving up for right calls
            // ReverseAnimRight, and leaving up for stand calls ReverseAnimInter.
            _PlayDropAnimation();
        }



        // In each blend, the source clip comes from the previous state and the target clip from
        // the new state.
        if (_currentPawDragState == PawDragStateCode.MovingUp && _prevPawDragState != PawDragStateCode.None)
        {
            Cat.catAnimationController.TransitBetweenPawAnimations(_prevPawDragState == PawDragStateCode.MovingRight ? _GetPawRightStartAnimationName() : _GetPawIntermediateAnimationName(), _GetStartAnimationName());
        }
        if (_currentPawDragState == PawDragStateCode.Stand && _prevPawDragState != PawDragStateCode.None)
        {
            Cat.catAnimationController.TransitBetweenPawAnimations(_prevPawDragState == PawDragStateCode.MovingRight ? _GetPawRightStartAnimationName() : _GetStartAnimationName(), _GetPawIntermediateAnimationName());
        }
        if (_currentPawDragState == PawDragStateCode.MovingRight && _prevPawDragState != PawDragStateCode.None)
        {
            Cat.catAnimationController.TransitBetweenPawAnimations(_prevPawDragState == PawDragStateCode.MovingUp ? _GetStartAnimationName() : _GetPawIntermediateAnimationName(), _GetPawRightStartAnimationName());
        }
    }

    private void _ProccessStandState()
    {
        float time = _GetPawIntermediateAnimState().time;
		// The pointer angle from atan2. Example: offset (1, 1) gives pi/4, which the stand
		// function turns into 1.4015.
		float angle = Mathf.Atan2(ComplexAction.RelativeOffset.y, ComplexAction.RelativeOffset.x);
		float coef = _standFunc.Invoke(angle);
        Cat.catAnimationController.AnimatePawStand(_GetPawIntermediateAnimationName(), coef);
    }

    protected override void _PlayDropAnimation()
    {
        if (_currentPawDragState == PawDragStateCode.MovingUp)
        {
            base._PlayDropAnimation();
        }
        else if (_currentPawDragState == PawDragStateCode.MovingRight)
        {
            Cat.catAnimationController.ReverseAnimRight();
        }
        else if (_currentPawDragState == PawDragStateCode.Stand)
        {
            Cat.catAnimationController.ReverseAnimInter();
        }

    }

    private void _DragCatRight()
    {
        Transform catTransform = Cat.transform;
        Transform dragPoint = _touchCollider.dragPoint;

        // The pointer is cast onto a plane through the drag point facing the Z axis. It is then
        // shifted by the cat-to-drag-point offset, so the cat moves while the grabbed point stays
        // under the pointer.
        Plane targetPlane = new Plane(Vector3.forward, dragPoint.position);
        Ray targetRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        float distance;
        if (targetPlane.Raycast(targetRay, out distance))
        {
            Vector3 worldPos = targetRay.GetPoint(distance);
            var localDragPoint = catTransform.position - dragPoint.position;
            worldPos += localDragPoint;
            float localCatX = worldPos.x - catTransform.position.x;
            // Only the world X difference is kept, applied along the cat's rotated right axis.
            worldPos = catTransform.position + catTransform.rotation * (Vector3.right * localCatX);
            Vector3 targetCatPosition = Cat.FixTargetPosition(worldPos);
            Vector3 diff = catTransform.position - targetCatPosition;
            // A target more than one unit toward +X ends the drag with a drop.
            if (diff.x < -1.0f)
            {
                _StartDrop();
                return;
            }

            // The cat only moves toward -X, and only if the Y change is under 1 and the Z change
            // is under 1.7 times the X change. Each frame it covers 3.6*deltaTime of the remaining
            // gap, about 6% at 60 fps.
            if (diff.x > 0 && Mathf.Abs(diff.y) < 1 && Mathf.Abs(diff.z) < 1.7f * Mathf.Abs(diff.x))
            {
                catTransform.position = Vector3.Lerp(catTransform.position, targetCatPosition, 3.6f * Time.deltaTime);
            }
        }
    }

    private AnimationState _GetPawRightStartAnimState()
    {
        return Cat.catAnimation[_GetPawRightStartAnimationName()];
    }

    private AnimationState _GetPawIntermediateAnimState()
    {
        return Cat.catAnimation[_GetPawIntermediateAnimationName()];
    }

    private AnimationState _GetPawUpStartAnimState()
    {
        return Cat.catAnimation[_GetStartAnimationName()];
    }

    private string _GetPawRightStartAnimationName()
    {
        return "touch_paw_right_start";
    }

    private string _GetPawIntermediateAnimationName()
    {
        return "touch_paw_inter";
    }

    /// <summary>
    /// The Z tilt from the base class only applies while moving up; the other states keep the cat
    /// level.
    /// </summary>
    protected override void _CalculateZAngle()
    {
        if (_currentPawDragState == PawDragStateCode.MovingUp)
        {
            base._CalculateZAngle();
        }
        else
        {
            _currentCatZ = 0.0f;
        }
    }
}
