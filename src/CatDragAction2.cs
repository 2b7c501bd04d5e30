/*
 * Drives a cat being lifted by a touch point. Enter resets the state and, if drag physics is on,
 * enables the drag simulator at the collider's drag point. Each Update then plays the start clip,
 * moves the cat with the attach point once that clip has run long enough, and blends the left and
 * right swing clips from the simulator's angle. Pulling the cat back down, or calling Release,
 * makes _StartDrop record a drop point and play the reversed end clip. Update then retries DropCat
 * every frame until it succeeds, which completes the action. All clip names are built from one
 * lowercase type string.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class CatDragAction2 : CatTouchAction
{
  public const float EPS = 1f;
  public const float TOUCH_ANIMATION_SPEED = 0.25f;
  public const float MAX_ROTATE_ANGLE = 20f;
  protected StageCode _stageCode;
  protected CatDragAction2.DragStateCode _dragStateCode;
  protected Vector3 _dropPoint;
  protected CatTouchCollider _touchCollider;
  protected Vector3 _prevPosition;
  protected bool _reverseEndAnim;
  protected float _animStartSpeedFactor;
  private float _dragAccamulator;
  private float _dragDeltaTime;
  protected bool _draggedDown;
  private string _typeLower;
  protected float _currentCatZ;
  protected float _dragAnimTime;
  protected bool _swingStarted;

  public CatDragAction2(CatControllerNew cat, string name, CatTouchCollider touchCollider, TouchMoveType move = TouchMoveType.All, string typeLower = null, bool simulateDragPhysics = false)
    : base(cat, name, null, null, move)
  {
    _animStartSpeedFactor = 1f;
    _touchCollider = touchCollider;
    // The fixed drag point, when the collider has one, wins over the ordinary drag point as the
    // transform the cat follows.
    AttachPoint = !((Object) _touchCollider.dragPointFixed != (Object) null) ? _touchCollider.dragPoint : _touchCollider.dragPointFixed;
    // With typeLower null, the collider type's enum name is lowercased; e.g. Paw gives "paw" and
    // the start clip "touch_paw_start".
    _typeLower = typeLower ?? _touchCollider.touchColliderType.ToString().ToLower();
    SimulateDragPhysics = simulateDragPhysics;
  }

  public bool SimulateDragPhysics { get; protected set; }

  public override void Enter()
  {
    // State is reset before base.Enter so each entry starts in the Drag stage with no swing and a
    // speed factor of 1.
    _ResetState();
    base.Enter();
    if (!SimulateDragPhysics)
      return;
    CatDragPhysisSimulator.EnableDragPhysicsSim(_touchCollider.dragPoint);
  }

  public override void Update()
  {
    if (_stageCode == StageCode.Drag)
    {
      if (!_swingStarted)
      {
        // While the start clip is still inside its wait window, the current speed factor is passed
        // on; past that window, or when the clip is not playing, speed 1 is used.
        float animSpeedFactor = Cat.catAnimation.IsPlaying(_GetStartAnimationName()) && (double) Cat.catAnimation[_GetStartAnimationName()].time < _GetWaitTimeBeforeDrag() ? _animStartSpeedFactor : 1f;
        // The returned flag decides when swinging begins; until it is true, the start clip is
        // requested again each frame.
        _swingStarted = Cat.catAnimationController.PlayStartDragAnim(_GetStartAnimationName(), animSpeedFactor);
      }
      if (_CanDrag())
      {
        _DragCat();
        // A cat no longer held up (IsDraggedUp false with this collider's offset and a 0.25
        // tolerance) counts as dragged down and is dropped.
        _CheckDragDown();
        if (_draggedDown)
          _OnDraggedDown();
      }
      else if ((double) ComplexAction.RelativeOffset.y > 1.5)
      {
        // Reached only while the start clip still blocks dragging and the touch has moved more
        // than 1.5 up relative to the press; the playing clip speeds up by 10% per frame.
        _SpeedUpAnimation();
        _animStartSpeedFactor = Mathf.Min(_animStartSpeedFactor + 30f * Time.deltaTime, 5f);
        _animStartSpeedFactor = 5f;
      }
      if (_swingStarted)
        _AnimateSwing();
    }
    // Checked after the Drag block, so a drop started this frame already tries DropCat in the same
    // Update.
    if (_stageCode == StageCode.InterruptDrag)
      _InterruptDrag();
    // Runs in every stage; outside a started swing it sets _currentCatZ back to 0.
    _RotateAroundDragPoint();
  }

  public override bool IsCompleted()
  {
    // Completion comes only from _InterruptDrag succeeding.
    return _stageCode == StageCode.EndDrag;
  }

  public override void Exit()
  {
    base.Exit();
    if (!SimulateDragPhysics)
      return;
    // Disabling uses the same flag as Enter, so enable and disable calls pair up.
    CatDragPhysisSimulator.DisableDragPhysicsSim(_touchCollider.dragPoint);
  }

  public override void Release()
  {
    // Release takes the same drop path as a downward drag.
    _StartDrop();
  }

  protected virtual void _ResetState()
  {
    _stageCode = StageCode.Drag;
    _dragStateCode = CatDragAction2.DragStateCode.Neutral;
    _prevPosition = Vector3.zero;
    _dragAccamulator = 0.0f;
    _dragDeltaTime = 0.0f;
    _draggedDown = false;
    _currentCatZ = 0.0f;
    _dragAnimTime = 0.0f;
    _swingStarted = false;
    _animStartSpeedFactor = 1f;
  }

  protected virtual void _DragCat()
  {
    Cat.DragCat(AttachPoint, _GetAdditionalDragOffset(), _touchCollider.dragOffsetFixed);
  }

  protected bool _CanDrag()
  {
    // For a paw, the start clip must pass 1.96 s before the cat follows the touch; other types
    // wait 0.25 s.
    return !Cat.catAnimation.IsPlaying(_GetStartAnimationName()) || (double) Cat.catAnimation[_GetStartAnimationName()].time > _GetWaitTimeBeforeDrag();
  }

  protected void _CheckDragDown()
  {
    _draggedDown = !Cat.IsDraggedUp(AttachPoint, _GetDragPointOffset(), 0.25f);
  }

  protected virtual void _OnDraggedDown()
  {
    _StartDrop();
  }

  protected void _SpeedUpAnimation()
  {
    if (!Cat.catAnimation.IsPlaying(_GetStartAnimationName()))
      return;
    Cat.catAnimation[_GetStartAnimationName()].speed *= 1.1f;
  }

  protected void _StartDrop()
  {
    // Guards against a second drop, so the drop point and reverse clip are captured only once.
    if (_stageCode == StageCode.InterruptDrag)
      return;
    _stageCode = StageCode.InterruptDrag;
    _dropPoint = Cat.GetDropPoint();
    _PlayDropAnimation();
  }

  protected virtual void _PlayDropAnimation()
  {
    // The end clip is played as a reverse of the start clip at 1.5 speed.
    Cat.catAnimationController.ReverseDragAnim(_GetEndAnimationName(), _GetStartAnimationName(), 1.5f);
  }

  protected bool _InterruptDrag()
  {
    // A false result keeps the stage at InterruptDrag, so Update calls this again next frame.
    if (!Cat.DropCat(_dropPoint))
      return false;
    _stageCode = StageCode.EndDrag;
    return true;
  }

  protected void _AnimateSwing()
  {
    float angle = CatDragPhysisSimulator.Instance.GetAngle();
    float num = _dragAnimTime;
    // The simulator angle divided by MAX_ROTATE_ANGLE (20) is the target blend passed to
    // AnimateSwing; e.g. an angle of 10 gives 0.5.
    float value = angle / 20f;
    if ((double) _dragAnimTime > (double) value)
      _dragAnimTime = Mathf.Min(_dragAnimTime + 0.25f * Time.deltaTime, value);
    else
      _dragAnimTime = Mathf.Max(_dragAnimTime - 0.25f * Time.deltaTime, value);
    Cat.catAnimationController.AnimateSwing(_GetLeftDragAnimationName(), _GetRightDragAnimationName(), _dragAnimTime);
  }

  private float _GetAdditionalDragOffset()
  {
    // Back drags pass an extra offset of 3 to DragCat; every other type passes 0.
    return _touchCollider.touchColliderType != CatTouchColliderType.Back ? 0.0f : 3f;
  }

  private float _GetDragPointOffset()
  {
    // Offsets for the dragged-down test: back -2.8, paw -4.7, anything else 0.
    if (_touchCollider.touchColliderType == CatTouchColliderType.Back)
      return -2.8f;
    if (_touchCollider.touchColliderType == CatTouchColliderType.Paw)
      return -4.7f;
    return 0.0f;
  }

  protected string _GetStartAnimationName()
  {
    return "touch_" + _typeLower + "_start";
  }

  protected string _GetEndAnimationName()
  {
    return "touch_" + _typeLower + "_end";
  }

  protected string _GetLoopAnimationName()
  {
    return "touch_" + _typeLower + "_loop";
  }

  private string _GetLeftDragAnimationName()
  {
    return "drag_" + _typeLower + "_l";
  }

  private string _GetRightDragAnimationName()
  {
    return "drag_" + _typeLower + "_r";
  }

  private AnimationState _GetLeftDragAnimState()
  {
    return Cat.catAnimation[_GetLeftDragAnimationName()];
  }

  private AnimationState _GetRightDragAnimState()
  {
    return Cat.catAnimation[_GetRightDragAnimationName()];
  }

  protected float _GetWaitTimeBeforeDrag()
  {
    if (_touchCollider.touchColliderType == CatTouchColliderType.Paw)
      return 1.96f;
    return 0.25f;
  }

  private string _GetTypeLower()
  {
    return _touchCollider.touchColliderType.ToString().ToLower();
  }

  protected virtual void _CalculateZAngle()
  {
    // While swinging in the Drag stage, _currentCatZ follows the simulator angle; in any other
    // case it is 0.
    if (_stageCode == StageCode.Drag && _swingStarted)
    {
      float angle = CatDragPhysisSimulator.Instance.GetAngle();
      if ((double) _currentCatZ > (double) angle)
        _currentCatZ = Mathf.Min(_currentCatZ + 0.4f * Time.deltaTime, angle);
      else
        _currentCatZ = Mathf.Max(_currentCatZ - 0.4f * Time.deltaTime, angle);
    }
    else
      _currentCatZ = 0.0f;
  }

  protected void _RotateAroundDragPoint()
  {
    float num = Cat.transform.rotation.eulerAngles.z;
    _CalculateZAngle();
    Vector3 position = AttachPoint.position;
    position.z = 0.0f;
  }

  protected enum DragStateCode
  {
    Neutral,
    Right,
    Left,
    FromNeutralToRight,
    FromNeutralToLeft,
  }
}
