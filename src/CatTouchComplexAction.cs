/*
 * Runs the touch state machine for one touch gesture. The constructor builds the idle, paw-up,
 * tail, back and body states from the cat's touch colliders and wires the idle and body
 * transitions. Each Update converts the pointer into offsets normalized to the mob collider's
 * bounds, updates the current state, asks it for a next-state name, and switches when a state with
 * that name exists. Release marks the gesture ended, passes the release to the current state and
 * records its name. After that, _MakeTransition refuses any further switch.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CatTouchComplexAction : CatAction
{
    private const float BODY_ACTION_FREEZE_TIME = .5f;
    /// <summary>
    /// Accumulated deltas are cleared on entering idle only if more than this many seconds have
    /// passed since the last idle entry.
    /// </summary>
    private const float IDLE_ACTION_FREEZE_TIME = 1.0f;

    private List<CatTouchAction> _touchActions;
    private CatTouchAction _prevState;
    private CatTouchAction _currentState;
    private CatTouchAction _idleState;
    private Collider _mobCollider;
    private List<Collider> _bodyColliders;
    private bool _released;
    private float _lastTransitionToIdleTime = 0.0f;
    /// <summary>
    /// Set on entering the body state; the body state's transition waits 0.5 s after it.
    /// </summary>
    private float _lastTransitionToPurrTime = 0.0f;

    public CatTouchComplexAction(CatControllerNew cat, Collider mobCollider, List<Collider> bodyColliders)
        : base(cat)
    {
        InterruptedActionName = String.Empty;

        _mobCollider = mobCollider;
        _bodyColliders = bodyColliders;

        List<CatTouchCollider> touchCollliders = cat.GetTouchColliders();
        // Find returns the first Paw-type collider that has a drag point, or null when none
        // matches.
        CatTouchCollider pawUpCollider = touchCollliders.Find(x => x.touchColliderType == CatTouchColliderType.Paw && x.dragPoint);
        _idleState = new CatTouchAction(Cat, CatTouchAction.TOUCH_IDLE, new CatLoopAnimAction(Cat, CatTouchAnimations.Idle), null, TouchMoveType.Freezed);
        // The Tail-type collider found here feeds the tail state.
        CatTouchCollider pawCollider = touchCollliders.Find(x => x.touchColliderType == CatTouchColliderType.Tail && x.dragPoint);
        CatTouchCollider backCollider = touchCollliders.Find(x => x.touchColliderType == CatTouchColliderType.Back && x.dragPoint);
        CatTouchAction pawUpState = new CatDragPawAction3(Cat, CatTouchAction.TOUCH_PAW_UP, pawUpCollider, TouchMoveType.All, null, true);
        CatTouchAction tailState = new CatDragTailAction2(Cat, CatTouchAction.TOUCH_TAIL, pawCollider, TouchMoveType.Left);
        CatTouchAction backState = new CatDragAction2(Cat, CatTouchAction.TOUCH_BACK, backCollider, TouchMoveType.All, null, true);
        // The body state has no child here; a new child is assigned each time it is entered.
        CatTouchAction bodyState = new CatTouchAction(Cat, CatTouchAction.TOUCH_BODY, null, null, TouchMoveType.Freezed);

        // For idle, the completion check runs first, then the pointer rules, which may also lead
        // to the body state.
        _idleState.AddNewTransition(delegate(CatTouchComplexAction ctca)
        {
            return _TransFromIdle(ctca, true);
        });
        bodyState.AddNewTransition(delegate(CatTouchComplexAction ctca)
        {
            // Half a second after entering the body state, the same rules apply as for idle,
            // except that body cannot be chosen again.
            if (Time.time > _lastTransitionToPurrTime + .5f)
            {
                return _TransFromIdle(ctca, false);
            }
            return null;
        });

        // States are looked up by name from this list, so each name is listed once.
        _touchActions = new List<CatTouchAction>();
        _touchActions.Add(_idleState);
        _touchActions.Add(pawUpState);
        _touchActions.Add(tailState);
        _touchActions.Add(backState);
        _touchActions.Add(bodyState);
    }

    public bool Released
    {
        get
        {
            return _released;
        }
    }

    public Vector3 TargetPosition
    {
        get;
        private set;
    }

    public Vector2 MouseDelta
    {
        get;
        set;
    }

    public Vector3 RelativeOffset
    {
        get;
        private set;
    }

    public Vector3 RelativeDelta
    {
        get;
        private set;
    }

    public Vector3 AccRelativeDeltaPlus
    {
        get;
        private set;
    }

    public Vector3 AccRelativeDeltaMinus
    {
        get;
        private set;
    }

    public string InterruptedActionName
    {
        get;
        private set;
    }

    public override void Enter()
    {
        base.Enter();

        _released = false;
        // Offsets are computed before entering idle, so the first transition check uses current
        // values.
        _CalculateRelativeValues(MouseDelta);
        _MakeTransition(_idleState);
    }

    public override void Update()
    {
        _CalculateRelativeValues(MouseDelta);
        if (_currentState != null)
        {
            _currentState.Update();
            string newStateName = _currentState.CheckForTransitions(this);

            // A null name matches no state, so the current state stays.
            CatTouchAction newState = _touchActions.Find(x => x.Name.Equals(newStateName));

            if (newState != null)
            {
                if ("Body".Equals(newState.Name))
                {
                    // Every entry into the body state gets a fresh animation action built from a
                    // random animation info.
                    var animationInfo = this.Cat._GetRandomAnimationInfo();
                    newState.ChildAction = new CatAdvancedAnimAction(this.Cat, animationInfo);
                }

                _MakeTransition(newState);
            }
        }

    }

    public override bool IsCompleted()
    {
        // The gesture is done only after release, and only once the current state (if any) is done
        // too.
        bool result = _released && (_currentState == null || _currentState.IsCompleted());
        return result;
    }

    public override bool IsInterruprible()
    {
        bool result = _released;
        return result;
    }

    public override void Exit()
    {
        base.Exit();
        if (_currentState != null)
        {
            _currentState.Exit();
        }
    }

    public void Release()
    {
        _released = true;
        if (_currentState != null)
        {
            _currentState.Release();
            // This stays String.Empty if no state was active at release.
            InterruptedActionName = _currentState.Name;
        }

    }

    public bool IsBodyCollidersHitted()
    {
        // True if any body collider is under the pointer. An empty list gives false.
        return !_bodyColliders.TrueForAll(x => !_IsHit(x));
    }

    private void _MakeTransition(CatTouchAction newActionState)
    {
        // Once released, no state is exited or entered.
        if (Released)
        {
            return;
        }
        _prevState = _currentState;
        if (_prevState != null)
        {
            // If the new state is the current one, that same instance is exited and entered again.
            _prevState.Exit();
        }
        _currentState = newActionState;
        if (_currentState != null)
        {
            if (CatTouchAction.TOUCH_IDLE.Equals(_currentState.Name))
            {
                if (Time.time > _lastTransitionToIdleTime + IDLE_ACTION_FREEZE_TIME)
                {
                    // Example: entering idle at 3.0 and again at 3.6 keeps the sums, because 3.6
                    // is not past 4.0. This lets a quick back-and-forth rub build up toward the
                    // body threshold.
                    AccRelativeDeltaMinus = AccRelativeDeltaPlus = Vector3.zero;
                }
                _lastTransitionToIdleTime = Time.time;
            }
            if (CatTouchAction.TOUCH_BODY.Equals(_currentState.Name))
            {
                _lastTransitionToPurrTime = Time.time;
            }
            _currentState.PrevTouchAction = _prevState;
            _currentState.ComplexAction = this;
            _currentState.Enter();

            if (_released)
            {
                _currentState.Release();
            }

            // Raises the new state's name as an action event; WaitAction can listen for it.
            InvokeActionEvent(new CatActionEventsArgs(_currentState.Name));
        }

    }

    private void _CalculateRelativeValues(Vector2 delta)
    {
        Transform catTransform = Cat.transform;

        Plane targetPlane = new Plane(Vector3.forward, catTransform.position);
        Ray targetRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        float distance;
        if (targetPlane.Raycast(targetRay, out distance))
        {
            Vector3 worldPos = targetRay.GetPoint(distance);

            var bounds = _mobCollider.bounds;

            // The pointer's position on the plane through the cat, relative to the collider's
            // bounds. X is negated so positive x points toward -world X. Example: center (0,0),
            // extents (2,1), pointer (-1, 0.5) gives (0.5, 0.5).
            RelativeOffset = new Vector2((worldPos.x - bounds.center.x) / -bounds.extents.x, (worldPos.y - bounds.center.y) / bounds.extents.y);

            // The delta is measured by casting a second ray at the pointer plus MouseDelta and
            // normalizing it the same way.
            Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition + new Vector3(delta.x, delta.y, 0));
            if (targetPlane.Raycast(mouseRay, out distance))
            {
                Vector3 worldDeltaPosition = mouseRay.GetPoint(distance);

                RelativeDelta = new Vector2((worldDeltaPosition.x - worldPos.x) / -bounds.extents.x, (worldDeltaPosition.y - worldPos.y) / bounds.extents.y);
                // Positive and negative parts are summed separately, so movement in both
                // directions can be detected.
                AccRelativeDeltaPlus += new Vector3(RelativeDelta.x > 0 ? RelativeDelta.x : 0, RelativeDelta.y > 0 ? RelativeDelta.y : 0, 0);
                AccRelativeDeltaMinus += new Vector3(RelativeDelta.x < 0 ? RelativeDelta.x : 0, RelativeDelta.y < 0 ? RelativeDelta.y : 0, 0);
            }
        }
    }

    protected bool _IsHit(Collider col)
    {
        RaycastHit hit;

        // Disabled colliders never count as hit; the ray reaches 100 units.
        if (col.enabled)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (col.Raycast(ray, out hit, 100.0f))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The rules are checked in order, and the first one that matches decides the state.
    /// </summary>
    private string _TransFromIdle(CatTouchComplexAction ctca, bool transToBodyAction = false)
    {
        if (!ctca.IsBodyCollidersHitted())
        {
            float yUpLimit = 1.73f * ctca.RelativeOffset.x;
            float yDownLimit = 0.27f * ctca.RelativeOffset.x;
            // Example: offset (-0.5, 0.3) passes, since -0.5 <= -0.25 and 0.3 <= 0.865. Below y 2
            // it picks Tail only while the pointer moves toward -x.
            if (ctca.RelativeOffset.y > -0.5f && ctca.RelativeOffset.x <= -0.25f && ctca.RelativeOffset.y <= -yUpLimit)
            {
                if (ctca.RelativeOffset.y > 2.0f)
                {
                    return CatTouchAction.TOUCH_BACK;
                }

                if (ctca.RelativeDelta.x < 0.0f)
                {
                    return CatTouchAction.TOUCH_TAIL;
                }
                return null;
            }

            if (ctca.RelativeOffset.y > 0.0f)
            {
                if (ctca.RelativeOffset.y >= yDownLimit && ctca.RelativeOffset.y <= yUpLimit)
                {
                    // Reaching here means y > 0, so this inner test always passes and Paw_Up is
                    // returned. Example: (1, 0.5) lies in the 0.27 to 1.73 wedge.
                    if (ctca.RelativeDelta.x > 0.0f || ctca.RelativeOffset.y > 0.0f)
                    {
                        return CatTouchAction.TOUCH_PAW_UP;
                    }
                    return null;
                }
            }

            // A nearly flat offset on the +x side, such as (0.5, 0.05), gives Paw_Up only while
            // moving toward +x.
            if (ctca.RelativeOffset.x >= 0.0f && Mathf.Abs(ctca.RelativeOffset.y) < Mathf.Abs(yDownLimit))
            {
                if (ctca.RelativeDelta.x > 0.0f)
                {
                    return CatTouchAction.TOUCH_PAW_UP;
                }
                return null;
            }

            // A high pointer moving up leads to the back state.
            if (ctca.RelativeOffset.y > 0.75f && ctca.RelativeDelta.y > 0.0)
            {
                return CatTouchAction.TOUCH_BACK;
            }
        }
        else if (transToBodyAction)
        {
            // Only when a body collider is hit: the accumulated motion must pass 1.5 in both x
            // directions, as in a rub back and forth.
            if (AccRelativeDeltaPlus.x > 1.5f && AccRelativeDeltaMinus.x < -1.5f)
            {
                // purr state
                return CatTouchAction.TOUCH_BODY;
            }
        }

        return null;
    }
}
