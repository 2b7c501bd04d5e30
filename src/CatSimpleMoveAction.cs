/*
 * Moves a cat's character controller in local space, from where it stands at Enter to a target,
 * within a time window set by path length over velocity. With control points, the path is a cubic
 * Bezier whose inner handles follow the start and target facings. Its length is found by
 * integrating the curve's speed, and each frame the cat is placed on the curve by elapsed time and
 * turned along its step. Without control points, position is lerped and rotation slerped. Only
 * mode 0 and Run move the cat; for those, the move also ends once the cat is as far from the start
 * as the target is.
 */
using System;
using UnityEngine;

public partial class CatSimpleMoveAction : CatAction
{
  private float _targetVelocity;
  private CatMoveMode _moveMode;
  private float _fadeLength;
  private bool _waitIfPathBlocked;
  private float _startTime;
  private Vector3 _startPosition;
  private Quaternion _startRotation;
  private float _endTime;
  private Vector3 _targetDirection;
  private Vector3 _targetPosition;
  private Quaternion _targetRotation;
  private Vector3[] _controlPoints;
  private bool _useControlPoints;
  private Func<float, Vector3> _posFunction;
  private Func<float, Func<Vector3, float>, float> _derivativeFunction;

  /// <summary>
  /// A negative velocity takes the cat's default speed for the mode. Unless useTargetRotation is
  /// set, the cat ends up facing along the way from where it stands now to the target.
  /// </summary>
  public CatSimpleMoveAction(CatControllerNew cat, Vector3 targetPosition, Quaternion targetRotation, CatMoveMode moveMode, float velocity = -1f, bool notInterruptible = false, float fadeLength = 0.5f, bool useTargetRotation = false, bool useControlPoints = true, bool waitIfPathBlocked = false)
    : base(cat, false, notInterruptible)
  {
    _moveMode = moveMode;
    // Any mode other than Run falls back to the walk default.
    _targetVelocity = velocity < 0f ? (moveMode == CatMoveMode.Run ? cat.defaultRunVelocity : cat.defaultWalkVelocity) : velocity;
    _fadeLength = fadeLength;
    _useControlPoints = useControlPoints;
    _waitIfPathBlocked = waitIfPathBlocked;
    _targetPosition = targetPosition;
    Vector3 delta = targetPosition - cat.charController.transform.position;
    // The model's forward is -X, so this turns -X onto the flat direction to the target.
    _targetRotation = useTargetRotation ? targetRotation : Quaternion.LookRotation(new Vector3(delta.z, 0.0f, -delta.x));
  }

  /// <summary>
  /// The way point's world position is converted with _LocalPoint; its rotation is used only when
  /// _useTargetRotationFromTransform is set.
  /// </summary>
  public CatSimpleMoveAction(CatControllerNew cat, Transform wayPoint, CatMoveMode moveMode, float velocity = -1f, bool notInterruptible = false, float fadeLenght = 0.5f, bool _useTargetRotationFromTransform = false, bool useControlPoints = true, bool waitIfPathBlocked = false)
    : this(cat, _LocalPoint(cat, wayPoint.position), wayPoint.rotation, moveMode, velocity, notInterruptible, fadeLenght, _useTargetRotationFromTransform, useControlPoints, waitIfPathBlocked)
  {
  }

  public override void Enter()
  {
    CharacterController charController = Cat.charController;
    // Start time, position and rotation are captured here, so the path begins wherever the cat is
    // when the action starts.
    _startTime = Time.time;
    _startPosition = charController.transform.localPosition;
    _startRotation = charController.transform.rotation;
    Vector3 vector3_1 = _targetPosition - Cat.charController.transform.localPosition;
    // The straight-line distance is the default path length for timing.
    float num1 = vector3_1.magnitude;
    base.Enter();
    if (_useControlPoints)
    {
      _CalculateControlPoints();
      // Speed is the length of the curve's X/Z derivative, so height is left out of the path
      // length.
      Func<float, float> speedFunction = (Func<float, float>) (t =>
      {
        Func<float, float> derivativeX = (Func<float, float>) (t1 => _derivativeFunction(t1, (Func<Vector3, float>) (v3 => v3.x)));
        Func<float, float> derivativeZ = (Func<float, float>) (t1 => _derivativeFunction(t1, (Func<Vector3, float>) (v3 => v3.z)));
        Func<float, Func<float, float>, float> square = (Func<float, Func<float, float>, float>) ((t1, f) =>
        {
          float num4 = f(t1);
          return num4 * num4;
        });
        return Mathf.Sqrt(square(t, derivativeX) + square(t, derivativeZ));
      });
      // The arc length is the integral of that speed over t from 0 to 1, with 8 passed as the last
      // argument; it replaces the straight distance.
      float num2 = MathUtil.Integral(speedFunction, 0.0f, 1f, 8);
      num1 = num2;
    }
    // E.g. a length of 6 at velocity 3 puts the end time 2 s after Enter.
    _endTime = Time.time + num1 / _targetVelocity;
  }

  public override void Interrupt()
  {
  }

  public override void Update()
  {
    // Other modes leave the cat where it is and only wait for the end time in IsCompleted.
    if (_moveMode != 0 && _moveMode != CatMoveMode.Run)
      return;
    CharacterController charController = Cat.charController;
    if (_useControlPoints)
    {
      Vector3 targetPositionByTime = GetTargetPositionByTime();
      Vector3 vector3 = targetPositionByTime - charController.transform.localPosition;
      // When another cat blocks the step, the whole time window shifts forward by the frame time,
      // so the curve position holds still; the cat crossfades to idle and moving=false goes to the
      // sound.
      if (_waitIfPathBlocked && _CheckCollisions(vector3))
      {
        _startTime += Time.deltaTime;
        _endTime += Time.deltaTime;
        _Animate(false);
        _ProcessSound(false);
      }
      else
      {
        charController.transform.localPosition = targetPositionByTime;
        // Vector3.left is turned onto this frame's step direction, so the cat faces along its
        // motion.
        charController.transform.localRotation = Quaternion.FromToRotation(Vector3.left, vector3);
        _Animate();
        _ProcessSound();
      }
    }
    else
    {
      charController.transform.localPosition = GetTargetPositionByTime();
      charController.transform.localRotation = GetTargetRotationByTime();
      _Animate();
      _ProcessSound();
    }
  }

  public override bool IsCompleted()
  {
    if (_moveMode != 0 && _moveMode != CatMoveMode.Run)
      return (double) Time.time > _endTime;
    CharacterController charController = Cat.charController;
    // E.g. start at 0 and target at 10 along X: a cat at 10.2 completes even if time remains.
    return (double) Time.time > _endTime || (double) Vector3.Distance(_startPosition, charController.transform.localPosition) >= (double) Vector3.Distance(_startPosition, _targetPosition);
  }

  public override void Exit()
  {
    base.Exit();
    if (_moveMode != CatMoveMode.Run)
      return;
    // The run sound handled in _ProcessSound is stopped only in Run mode.
    Cat.audioController.StopSound(true);
  }

  private void _CalculateControlPoints()
  {
    // Each yaw becomes the direction of the model's -X axis after that yaw: (-cos, 0, sin).
    float f1 = _startRotation.eulerAngles.y * ((float) Math.PI / 180f);
    Vector3 vector3_1 = new Vector3(-Mathf.Cos(f1), 0.0f, Mathf.Sin(f1));
    float f2 = _targetRotation.eulerAngles.y * ((float) Math.PI / 180f);
    Vector3 vector3_2 = new Vector3(-Mathf.Cos(f2), 0.0f, Mathf.Sin(f2));
    Vector3 vector3_3 = _targetPosition - Cat.charController.transform.localPosition;
    float num = vector3_3.magnitude;
    // The inner handles sit 30% of the straight distance out from the start along its facing, and
    // back from the target against its facing; e.g. a distance of 10 puts them 3 units away, so
    // the curve leaves and arrives along those facings.
    _controlPoints = new Vector3[] {_startPosition, _startPosition + vector3_1 * 0.3f * num, _targetPosition - vector3_2 * 0.3f * num, _targetPosition};
    _posFunction = (Func<float, Vector3>) (t =>
    {
      float num2 = 1f - t;
      // Cubic Bezier B(t) over the four points, for t in [0,1].
      return _controlPoints[0]*num2*num2*num2 + _controlPoints[1]*3f*t*num2*num2 + _controlPoints[2]*3f*t*t*num2 + _controlPoints[3]*t*t*t;
    });
    // Derivative of that Bezier for one axis, chosen by axisFunc, with the Bernstein terms
    // expanded in t.
    _derivativeFunction = (Func<float, Func<Vector3, float>, float>) ((t, axisFunc) => (float) ((double) axisFunc(_controlPoints[0]) * (-3.0 + 6.0 * (double) t - 3.0 * (double) t * (double) t) + (double) axisFunc(_controlPoints[1]) * (3.0 - 12.0 * (double) t + 9.0 * (double) t * (double) t) + (double) axisFunc(_controlPoints[2]) * (6.0 * (double) t - 9.0 * (double) t * (double) t) + (double) axisFunc(_controlPoints[3]) * (3.0 * (double) t * (double) t)));
  }

  private Vector3 GetTargetPositionByTime()
  {
    float time = Time.time;
    // InverseLerp clamps t to [0,1], so after the end time the cat holds at the target.
    float t = Mathf.InverseLerp(_startTime, _endTime, time);
    if (_useControlPoints)
      return _posFunction(t);
    return Vector3.Lerp(_startPosition, _targetPosition, t);
  }

  private Quaternion GetTargetRotationByTime()
  {
    float time = Time.time;
    float t = Mathf.InverseLerp(_startTime, _endTime, time);
    return Quaternion.Slerp(_startRotation, _targetRotation, t);
  }

  private bool _CheckCollisions(Vector3 currentDirection)
  {
    // Checks only other active cats among the interactive objects.
    foreach (CatControllerNew catControllerNew in BaseSceneCatsController.Current.GetAllInteractiveObjects().FindAll((Predicate<CatInteractiveObject>) (x =>
    {
      if (x is CatControllerNew && x != Cat)
        return NGUITools.GetActive(x.gameObject);
      return false;
    })))
    {
      CatControllerNew cat = catControllerNew;
      Vector3 position = cat.charController.transform.position;
      float num1 = cat.charController.radius;
      float num2 = Vector3.Distance(Cat.transform.position, position);
      // A cat counts only if it is closer than 1.75 of its radius. The step is blocked if a point
      // one radius ahead gets nearer to it; e.g. radius 2 at distance 3 probes 2 units ahead and
      // is blocked if that point is under 3 away.
      if ((double) num2 < 1.75 * (double) num1)
      {
        float magnitude = Vector3.Distance(Cat.transform.position + num1 * currentDirection.normalized, position);
        // A blocker that has idled for more than 0.1 s is flagged as an obstacle.
        if ((double) magnitude < (double) num2 && (double) cat.idleTimer > 0.100000001490116)
          cat.IsObstacle = true;
        // Returns on the first close cat, so no later cats are checked.
        return (double) magnitude < (double) num2;
      }
    }
    return false;
  }

  private void _Animate(bool moving = true)
  {
    string str = _moveMode == CatMoveMode.Run ? "run" : "walk";
    Animation catAnimation = Cat.catAnimation;
    if (moving)
    {
      // Starting the clip fades over _fadeLength; while it already plays, CrossFade uses its
      // default fade.
      if (!catAnimation.IsPlaying(str))
        catAnimation.CrossFade(str, _fadeLength);
      else
        catAnimation.CrossFade(str);
    }
    else
    {
      // When blocked, the cat crossfades to idle unless idle is already playing.
      if (catAnimation.IsPlaying(CatTouchAnimations.Idle))
        return;
      catAnimation.CrossFade(CatTouchAnimations.Idle);
    }
  }

  private void _ProcessSound(bool moving = true)
  {
    if (_moveMode != CatMoveMode.Run)
      return;
    Cat.audioController.ProcessSound("CatSound_run", moving, true, 0.84f);
  }
}
