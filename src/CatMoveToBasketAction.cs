/*
 * Walks or runs the cat through a list of waypoints to a bed, then hands over to a jump action and
 * after it to a sleep action. Stages go None, Move, Jump, Sleep. None waits until there is no
 * pursued cat or it is far enough away along x. Move follows a cubic Bezier curve rebuilt at each
 * waypoint. The jump and sleep actions are driven from this action's own Update and Exit.
 * IsCompleted always returns false, so the action ends only from outside, and Exit cleans up
 * whichever stage was active.
 */
#region

using System;
using UnityEngine;

#endregion
/// <summary>
/// Экшн перемещения кота в корзину
/// </summary>
public class CatMoveToBasketAction : CatAction
{
    /// <summary>
    /// Gap along x the pursued cat must open before moving starts; the larger value applies when
    /// running with the prankster model.
    /// </summary>
    private const float DISTANCE_TO_PURSUED_CAT = 3.5f;
    private const float DISTANCE_TO_PURSUED_CAT_RUNNING = 5f;
    private readonly float _walkSpeedFactor;

    #region Private fields

    /// <summary>
    /// Expected in order of falling x: progress is measured by the cat's x dropping to each point,
    /// and reaching the last entry triggers the jump.
    /// </summary>
    private readonly Transform[] _wayPoints;
    private readonly CatBed _catBed;
    private readonly GameCatController _gameCat;
    private BasketStageCode _basketStageCode;

    protected Transform _nextPoint;

    private Vector3 _targetDirection;
    private Quaternion _targetRotation;

    private readonly CatAction _jumpAction;
    private readonly CatAction _sleepAction;

    /// <summary>
    /// Run state on the previous frame, so the run sound starts or stops only when it changes.
    /// </summary>
    private bool _isRunPrev;

    #endregion

    #region Private precalculated fields

    /// <summary>
    /// Position along the current curve, 0 at its start and 1 at the waypoint; reset whenever a new
    /// curve is built.
    /// </summary>
    private float _currentT;
    private Vector3[] _tempControlPoints;

    /// <summary>
    /// Approximate length of the current curve in world units, used to turn velocity into a step in
    /// _currentT.
    /// </summary>
    private float _currentCurveLength;

    private Func<float, Vector3> _posFunction;
    private Func<float, Func<Vector3, float>, float> _derivativeFunction;

    #endregion

    public CatMoveToBasketAction(GameCatController gameCat, CatBed catBed, Transform[] wayPoints, CatAction jumpAction, CatAction sleepAction, float walkSpeedFactor = 1) : base(gameCat.catController, true, false)
    {
        _gameCat = gameCat;
        _catBed = catBed;
        _wayPoints = wayPoints;
        _jumpAction = jumpAction;
        _sleepAction = sleepAction;
        _walkSpeedFactor = walkSpeedFactor;
    }

    public override void Enter()
    {
        base.Enter();

        _basketStageCode = BasketStageCode.None;
    }

    public override void Update()
    {
        bool isRun = RoomCatsController.CurrentR.IsRun;

        if (_basketStageCode == BasketStageCode.None)
        {
            GameCatController pursuedCat = _gameCat.PursuedCat;

            float runningDistance = isRun && "prankster".Equals(Cat.Customizer.catModelKey) ? DISTANCE_TO_PURSUED_CAT_RUNNING : DISTANCE_TO_PURSUED_CAT;

            // With no pursued cat, moving starts at once; the check runs every frame while in
            // None, and Move begins in that same frame.
            if (!pursuedCat || Mathf.Abs(Cat.transform.position.x - pursuedCat.catController.transform.position.x) > runningDistance)
            {
                _basketStageCode = BasketStageCode.Move;
                // Turned back on here because _StartJump turns it off.
                Cat.charController.enabled = true;

                _nextPoint = _wayPoints[0];
                SetTargetRotation(_nextPoint.position);
                _isRunPrev = isRun;
            }
        }

        if (_basketStageCode == BasketStageCode.Move)
        {
            _MoveToBasket(isRun);
        }
        else if (_basketStageCode == BasketStageCode.Jump)
        {
            _jumpAction.Update();
            if (_jumpAction.IsCompleted())
            {
                _StartSleep();
            }
        }
        else if (_basketStageCode == BasketStageCode.Sleep)
        {
            _sleepAction.Update();
        }
    }

    public override bool IsCompleted()
    {
        return false;
    }

    public override void Exit()
    {
        base.Exit();

        // Only the looped run sound of Move is stopped here; jump and sleep leave cleanup to their
        // own actions.
        if (_basketStageCode == BasketStageCode.Move)
        {
            Cat.audioController.StopSound(true, false);
        }
        if (_basketStageCode == BasketStageCode.Jump)
        {
            _jumpAction.Exit();
        }
        if (_basketStageCode == BasketStageCode.Sleep)
        {
            _sleepAction.Exit();
        }
        // Back to None, so a later Enter waits for the pursued cat again.
        _basketStageCode = BasketStageCode.None;
    }

    public BasketStageCode CurrentBasketStageCode()
    {
        return _basketStageCode;
    }

    #region Private methods

    protected void _MoveToBasket(bool isRun)
    {
        string animName = isRun ? "run" : "walk";
        float velocity = isRun ? Cat.defaultRunVelocity : Cat.defaultWalkVelocity;
        // The walk factor scales walking only; running always uses factor 1, and the clip speed
        // follows the same factor as the velocity.
        float walkSpeedFactor = isRun ? 1 : _walkSpeedFactor;
        velocity *= walkSpeedFactor;

        Cat.catAnimation[animName].speed = walkSpeedFactor;
        
        if (!Cat.catAnimation.IsPlaying(animName))
        {
            Cat.catAnimation.CrossFade(animName, 0.1f);
        }
        else
        {
            Cat.catAnimation.CrossFade(animName);
        }

        // Example: curve length 10, walk velocity 2 and deltaTime 0.05 add 0.01 per frame, so the
        // curve takes 100 frames; the clamp keeps the point at the waypoint once t passes 1.
        _currentT += velocity*Time.deltaTime/_currentCurveLength;
        Vector3 curvePoint = _posFunction(Mathf.Clamp01(_currentT));

        // Horizontal vector to the curve point; the first Move covers it in one step, and the
        // second presses the controller 0.3 downward.
        Vector3 dir = curvePoint - Cat.charController.transform.localPosition;
        dir.y = 0;

        if (dir != Vector3.zero)
        {
            // The model faces negative x, so its yaw is measured from Vector3.left; yaw changes
            // only while the local height is below 0.1.
            Quaternion yAngle = Quaternion.FromToRotation(Vector3.left, dir);
            if (Cat.charController.transform.localPosition.y < 0.1f)
            {
                Cat.charController.transform.localRotation = Quaternion.Euler(Cat.charController.transform.localRotation.eulerAngles.x, yAngle.eulerAngles.y, Cat.charController.transform.localRotation.eulerAngles.z);
            }

            Cat.charController.Move(dir);
            Cat.charController.Move(new Vector3(0, -.3f, 0));
        }

        if (isRun != _isRunPrev)
        {
            if (isRun)
            {
                Cat.audioController.PlaySound("CatSound_run", true, 0.84f, false);
            }
            else
            {
                Cat.audioController.StopSound(true, false);
            }
            _isRunPrev = isRun;
        }

        _CheckNextPointAchieved();
    }

    private void _CheckNextPointAchieved()
    {
        // A waypoint counts as reached once the cat's x is at most 0.01 beyond it.
        if (Cat.charController.transform.position.x <= _nextPoint.position.x + 0.01f)
        {
            if (_nextPoint == _wayPoints[_wayPoints.Length - 1])
            {
                Cat.audioController.StopSound(true, false);
                _StartJump();
            }
            else
            {
                // Picks the first waypoint that still lies at lower x than the cat and builds a
                // new curve only if it differs from the current one; if none qualifies, the target
                // stays unchanged.
                for (int i = 0; i < _wayPoints.Length; i++)
                {
                    Transform p = _wayPoints[i];
                    if (Cat.charController.transform.position.x > p.position.x)
                    {
                        if (_nextPoint != p)
                        {
                            _nextPoint = p;
                            SetTargetRotation(_nextPoint.position);
                        }
                        break;
                    }
                }
            }
        }
    }

    private void _StartJump()
    {
        _basketStageCode = BasketStageCode.Jump;
        _jumpAction.Enter();
        // The character controller stays off through jump and sleep; only the None-to-Move step
        // turns it back on.
        Cat.charController.enabled = false;
    }

    private void _StartSleep()
    {
        _basketStageCode = BasketStageCode.Sleep;
        _sleepAction.Enter();
    }

    private void SetTargetRotation(Vector3 targetPoint)
    {
        Vector3 delta = targetPoint - Cat.charController.transform.position;

        _targetRotation = Quaternion.LookRotation(new Vector3(delta.z, 0, -delta.x));
        _targetDirection = new Vector3(delta.x, 0, delta.z).normalized;

        // The curve ends with identity rotation, so every segment arrives heading along negative
        // x.
        _CalculateControlPoints(Cat.charController.transform.position, Cat.charController.transform.rotation, targetPoint, Quaternion.identity);
    }

    private void _CalculateControlPoints(Vector3 startPosition, Quaternion startRotation, Vector3 targetPosition, Quaternion targetRotation)
    {
        _currentT = 0;

        float angle1 = Mathf.Deg2Rad * startRotation.eulerAngles.y;
        // (-cos, 0, sin) of the yaw is the direction the model faces, -x at yaw 0, matching the
        // Vector3.left used in _MoveToBasket.
        var p1Dir = new Vector3(-Mathf.Cos(angle1), 0, Mathf.Sin(angle1));
        float angle2 = Mathf.Deg2Rad * targetRotation.eulerAngles.y;
        var p4Dir = new Vector3(-Mathf.Cos(angle2), 0, Mathf.Sin(angle2));

        Vector3 posDiff = targetPosition - Cat.charController.transform.position;
        float dist = posDiff.magnitude;

        // The inner points sit 30% of the distance along the start heading and back from the
        // target along the end heading. Example: start (10,0,0) at yaw 0 and target (0,0,0) give
        // dist 10 and points (10,0,0), (7,0,0), (3,0,0), (0,0,0).
        _tempControlPoints = new[]
        {
            startPosition,
            startPosition + p1Dir*0.3f*dist,
            targetPosition - p4Dir*0.3f*dist,
            targetPosition
        };

        // Склеиваем кривую Безье и ее производную
        _posFunction = t =>
        {
            float t1 = 1f - t;
            return _tempControlPoints[0]*t1*t1*t1 +
                   _tempControlPoints[1]*3*t*t1*t1 +
                   _tempControlPoints[2]*3*t*t*t1 +
                   _tempControlPoints[3]*t*t*t;
        };

        // Derivative of the cubic for the one axis that axisFunc picks, expanded from the
        // Bernstein terms.
        _derivativeFunction = (t, axisFunc) => axisFunc(_tempControlPoints[0])*(-3 + 6*t - 3*t*t) +
                                               axisFunc(_tempControlPoints[1])*(3 - 12*t + 9*t*t) +
                                               axisFunc(_tempControlPoints[2])*(6*t - 9*t*t) +
                                               axisFunc(_tempControlPoints[3])*(3*t*t);

        // Speed along the curve in the x-z plane only; height does not count toward the length.
        Func<float, float> curveLengthFunc = t =>
        {
            Func<float, float> derivX = t1 => _derivativeFunction(t1, v3 => v3.x);
            Func<float, float> derivZ = t1 => _derivativeFunction(t1, v3 => v3.z);
            Func<float, Func<float, float>, float> sqr = (t1, f) =>
            {
                float fRes = f(t1);
                return fRes*fRes;
            };
            return Mathf.Sqrt(sqr(t, derivX) + sqr(t, derivZ));
        };

        // Integrates that speed over t from 0 to 1 with 50 steps; for the straight example above
        // the length comes out as 10.
        _currentCurveLength = MathUtil.Integral(curveLengthFunc, 0, 1f, 50);
    }
    #endregion
}
