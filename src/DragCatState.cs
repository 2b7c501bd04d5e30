/*
 * Drag interaction for a cat. Enter plays a start clip, Update drags the cat toward the touch
 * collider's drag point, and Interrupt switches to a drop stage that plays an end clip and moves
 * the cat to a drop point before exiting. Clip names are built from the touch collider type.
 * CatTouchAnimations lists fixed clip name strings.
 */
using System;
using UnityEngine;

public class DragCatState : CustomCatState {
    private CatTouchCollider _touchCollider;
    private Vector3 _dropPoint;
    private string animationName;

    public DragCatState(CatController cat, CatTouchCollider touchCollider, AnimationInfoComponent rac) : base(cat, rac) {
        _touchCollider = touchCollider;
        if (_rac) {
            animationName = _rac.animationName;
        }
    }

    public override void Enter() {
        // stageCode only moves from Drag to InterruptDrag; Update branches on it, and Interrupt
        // ignores repeat calls.
        stageCode = StageCode.Drag;
        Cat.catAnimation.Play(_GetStartAnimationName());
        base.Enter();
    }

    public override void Update() {
        if (stageCode == StageCode.Drag) {
            // The single-clip types TailBack and Common never move the cat. Paw starts dragging
            // once its start clip ends or passes 1.5 seconds. The float.MinValue wait makes other
            // types drag at once.
            if (!_SingleAnimation()) {
                if (!Cat.catAnimation.IsPlaying(_GetStartAnimationName()) || Cat.catAnimation[_GetStartAnimationName()].time > _GetWaitTimeBeforeDrag()) {
                    Cat.DragCat(_touchCollider.dragPoint);
                }
            }
            
            base.Update();
        }

        if (stageCode == StageCode.InterruptDrag) {
            // Drag types must report reaching the drop point through DropCat and finish the end
            // clip before Exit.
            if (_SingleAnimation() || Cat.DropCat(_dropPoint)) {
                if (!Cat.catAnimation.IsPlaying(_GetEndAnimationName())) {
                    Exit();
                }
            }
        }
    }

    public override void Interrupt() {
        if (stageCode == StageCode.InterruptDrag) return;

        stageCode = StageCode.InterruptDrag;

        // Single-clip types skip the drop point and end clip change; Update exits once their one
        // clip stops playing, since start and end names match.
        if (_SingleAnimation()) return;

        _dropPoint = Cat.GetDropPoint();
        
        // Blends over 0.2 seconds from a still-running start clip; otherwise the end clip starts
        // immediately.
        if (Cat.catAnimation.IsPlaying(_GetStartAnimationName())) {
            Cat.catAnimation.CrossFade(_GetEndAnimationName(), 0.2f);
        }
        else {
            Cat.catAnimation.Play(_GetEndAnimationName());
        }
    }

    private String _GetStartAnimationName() {
        // Common uses the component's animation name; other types build names, e.g. Paw gives
        // touch_paw_start and TailBack gives touch_tailback.
        return _touchCollider.touchColliderType == CatTouchColliderType.Common ? animationName :
            "touch_" + _GetTypeLower() + (_SingleAnimation() ? String.Empty : "_start");
    }

    private String _GetEndAnimationName() {
        return _touchCollider.touchColliderType == CatTouchColliderType.Common ? animationName : 
                "touch_" + _GetTypeLower() + (_SingleAnimation() ? String.Empty : "_end");
    }
    
    private float _GetWaitTimeBeforeDrag() {
        return _touchCollider.touchColliderType == CatTouchColliderType.Paw ? 1.5f : float.MinValue;
    }

    private bool _SingleAnimation() {
        return _touchCollider.touchColliderType == CatTouchColliderType.TailBack ||
               _touchCollider.touchColliderType == CatTouchColliderType.Common;
    }

    private String _GetTypeLower() {
        return _touchCollider.touchColliderType.ToString().ToLower();
    }
}

/// <summary>
/// Fixed clip names for idle, back, tail and paw touch and drag animations.
/// </summary>
public static class CatTouchAnimations {

    public static String Idle {
        get { return "idle"; }
    }

    public static String BackStart
    {
        get { return "touch_back_start"; }
    }

    public static String BackEnd
    {
        get { return "touch_back_end"; }
    }

    public static String BackDragRight
    {
        get { return "drag_back_r"; }
    }

    public static String BackDragLeft
    {
        get { return "drag_back_l"; }
    }

    public static String TailStart
    {
        get { return "touch_tail_start"; }
    }

    public static String TailEnd
    {
        get { return "touch_tail_end"; }
    }
    
    public static String TailLoop {
        get { return "touch_tail_loop"; }
    }


    public static String PawRightStart
    {
        get { return "touch_paw_right_start"; }
    }

    public static String PawRightEnd
    {
        get { return "touch_paw_right_end"; }
    }
    public static String PawInter
    {
        get { return "touch_paw_inter"; }
    }

    public static String PawUpStart
    {
        get { return "touch_paw_start"; }
    }
    public static String PawUpEnd
    {
        get { return "touch_paw_end"; }
    }

    public static String PawDragRight {
        get { return "drag_paw_r"; }
    }

    public static String PawDragLeft {
        get { return "drag_paw_l"; }
    }
}
