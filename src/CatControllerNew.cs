/*
 * Runs a cat through one CatAction at a time. Update ticks the current action and, when it
 * completes, picks the next one: a runaway action after tail interactions, otherwise the looping
 * idle action. EnterNewAction is the single switch point; it exits the old action, enters the new
 * one and restarts the idle timer. A drag past the start threshold switches to one shared complex
 * touch action, which then receives mouse deltas until release. Drag and drop positions pass
 * through FixTargetPosition, which defers to the optional dragSystem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CatControllerNew : CatInteractiveObject
{
    /// <summary>
    /// Multiplied by frame time to give the Lerp factor in DragCat: at 60 fps, 18 / 60 = 0.3 of the
    /// remaining gap per frame.
    /// </summary>
    public const float DRAG_REACT_FACTOR = 18f;

    public Animation catAnimation;
    public CatAnimationController catAnimationController;
    public Collider catCollider;
    public CharacterController charController;

    public GameObject goClewRoot;
    public GameObject goCatAvatar;

    public bool touchEnabled;    

    /// <summary>
    /// Lower bound for dragging and the floor height from which drop points are computed. maxRootY
    /// defaults to no upper limit.
    /// </summary>
    public float minRootY;
    public float maxRootY = float.PositiveInfinity;
    /// <summary>
    /// Seconds spent in the idle action since the last switch; EnterNewAction sets it back to zero.
    /// </summary>
    public float idleTimer;
    public float defaultWalkVelocity;
    public float defaultRunVelocity;

    public CatAudioController audioController;
    
    public Collider mobCollider;
    public Collider[] movColliders;
    
    /// <summary>
    /// Created once in Awake and reused, so comparing _currentAction with it tells whether the cat
    /// is idle.
    /// </summary>
    private CatLoopAnimAction _idleAction;
    private CatAction _currentAction;

    private float _currentClipVolumeFactor = 1;

    private float _lastTimePosRecorder;

    private CatTouchComplexAction _mainTouchAction;
    
    private CatTouchCollider[] _touchColliders;

    private CatCustomizer _customizer;

    public event Action OnRootClickAction;

    /// <summary>
    /// Optional supplier for the action that follows tail interactions. When it is unset or returns
    /// null, the cat goes idle.
    /// </summary>
    public Func<CatAction> GetRunawayAction;

    public bool IsObstacle { get; set; }

    public bool recordPath;

    public int catMask;

    public CatTouchComplexAction MainTouchAction
    {
        get
        {
            // Built on first access and then reused, so the event handler is attached only once.
            if (_mainTouchAction == null) {
                _mainTouchAction = new CatTouchComplexAction(this, 
                                                             mobCollider, 
                                                             mobCollider.GetComponent<UniversalCatTouchCollider>().bodyColliders);
                _mainTouchAction.ActionEvent += _OnMainTouchActionEvent;
            }

            return _mainTouchAction;
        }
    }

    public List<CatTouchCollider> GetTouchColliders()
    {
        return new List<CatTouchCollider>(_touchColliders);
    }

    public CatCustomizer Customizer
    {
        get
        {
            if (_customizer == null) {
                _customizer = GetComponent<CatCustomizer>();
            }
            return _customizer;
        }
    }

    void Awake()
    {
        _idleAction = new CatLoopAnimAction(this, CatTouchAnimations.Idle, float.MaxValue, 0.5f, false, string.Empty, -1f);
        // Entered at once so that _currentAction is set before the first Update.
        EnterIdleAction();

        _touchColliders = GetComponentsInChildren<CatTouchCollider>();
    }
    
    void Start()
    {
        Physics.IgnoreLayerCollision(21, 0, true);
        Physics.IgnoreLayerCollision(22, 0, true);
        Physics.IgnoreLayerCollision(22, 8, true);
        Physics.IgnoreLayerCollision(22, 14, true);
        Physics.IgnoreLayerCollision(22, 12, true);
        Physics.IgnoreLayerCollision(22, 18, true);
        Physics.IgnoreLayerCollision(22, 15, true);
        Physics.IgnoreLayerCollision(22, 16, true);

        Physics.IgnoreLayerCollision(25, 0, true);
        Physics.IgnoreLayerCollision(25, 8, true);
        Physics.IgnoreLayerCollision(25, 14, true);
        Physics.IgnoreLayerCollision(25, 12, true);
        Physics.IgnoreLayerCollision(25, 18, true);
        Physics.IgnoreLayerCollision(25, 19, true);
        Physics.IgnoreLayerCollision(25, 15, true);
        Physics.IgnoreLayerCollision(25, 16, true);
    }

    void Update()
    {
        if (_currentAction != null) {
            _currentAction.Update();
            
            // Runaway follows a completed tail drag, or a complex touch action whose interrupted
            // action is "Tail". Every other completion returns to idle.
            if (_currentAction.IsCompleted()) {
                if (_currentAction is CatDragTailAction) {
                    EnterRunAwayAction();
                }
                else if (_currentAction is CatTouchComplexAction && ((_currentAction as CatTouchComplexAction).InterruptedActionName.Equals("Tail"))) {
                    EnterRunAwayAction();
                }
                else {
                    EnterIdleAction();
                }
            }
        }
        
        // Checked after the switch above, so the frame in which an action completes into idle
        // already counts toward the timer.
        if (_currentAction == _idleAction) {
            idleTimer += Time.deltaTime;
        }
        
        // Appends the position about once per second. This needs a TestRay component on the same
        // object.
        if (recordPath && Time.time > _lastTimePosRecorder + 1) {
            GetComponent<TestRay>().path.Add(transform.position);
            _lastTimePosRecorder = Time.time;
        }
    }

    public void SampleIdleAnimation()
    {
        catAnimation.Stop();
        catAnimation.gameObject.SampleAnimation(catAnimation.GetClip(CatTouchAnimations.Idle), 0f);
    }

    public override bool IsHit()
    {
        
        foreach (var col in _touchColliders) {
            if (_IsHit(col.collider)) {
                return true;
            }
        }
        
        return false;
    }

    public override void OnClick()
    {
        if (OnRootClickAction != null) {
            OnRootClickAction();
        }
    }

    public override void OnDrag(Vector2 delta)
    {
        if (touchEnabled) {
            // Mouse movement reaches a running complex action before the early return below, even
            // when that action is not interruptible.
            CatTouchComplexAction complexAction = _currentAction as CatTouchComplexAction;
            if (complexAction != null) {
                complexAction.MouseDelta = delta;
            }

            if (_currentAction != null && !_currentAction.IsInterruprible()) {
                return;
            }
            
            var dragableCollider = mobCollider.GetComponent<CatTouchCollider>();
            
            // Once the mob collider's accumulated delta passes its threshold, the current action
            // is interrupted and then exited inside EnterNewAction. The shared touch action is
            // marked not interruptible, so later drags only update its MouseDelta instead of
            // restarting it. Resetting all deltas stops the stored movement from triggering again.
            if (dragableCollider.CheckStartDelta(delta)) {
                var realCollider = dragableCollider.GetRealCollider(this);

                if (_currentAction != null) {
                    _currentAction.Interrupt();
                }

                CatAction action = MainTouchAction;
                action.NotInterruptible = true;

                EnterNewAction(action);

                _ResetAllDeltas();
                return;
            }
        }
    }

    public override void OnPress(bool pressed)
    {
        if (!pressed) {
            // On release, a drag action is told the drag ended and a complex touch action is
            // released. Any other action keeps running.
            CatDragAction dragAction = _currentAction as CatDragAction;
            if (dragAction != null) {
                dragAction.OnDragEnd();
            }

            CatTouchComplexAction complexAction = _currentAction as CatTouchComplexAction;
            if (complexAction != null) {
                complexAction.Release();
            }
        }
    }

    public void EnterIdleAction()
    {
        EnterNewAction(_idleAction);
    }

    public void EnterRunAwayAction()
    {
        CatAction runawayAction = GetRunawayAction != null ? GetRunawayAction() : null;
        if (runawayAction != null) {
            EnterNewAction(runawayAction);
        }
        else {
            EnterIdleAction();
        }
    }

    public void EnterNewAction(CatAction newAction)
    {
        // Exit on the old action runs before Enter on the new one. Entering the action that is
        // already current exits it and enters it again.
        if (_currentAction != null) {
            _currentAction.Exit();
        }

        _currentAction = newAction;
        _currentAction.Enter();

        idleTimer = 0f;
    }

    public bool IsActionActive(CatAction action)
    {
        return _currentAction == action;
    }

    public List<CatAction> GetAllTalkActions()
    {
        List<CatAction> result = new List<CatAction>();

        TalkAnimationInfo[] talkAnims = GetComponents<TalkAnimationInfo>();
        foreach (var talkAnim in talkAnims) {
            // Each TalkAnimationInfo component yields one start-loop-end sequence. The loop length
            // is drawn once here between minDuration and maxDuration, so each call gives new
            // lengths.
            result.Add(new CatMultiAction(this, new CatAction[] {
                new CatSimpleAnimAction(this, "talk_start", 0.5f, 0.5f),
                new CatLoopAnimAction(this, "talk_loop", UnityEngine.Random.Range(talkAnim.minDuration, talkAnim.maxDuration), 0.5f, false, talkAnim.clipName, -1f, talkAnim.clipVolumeFactor),
                new CatSimpleAnimAction(this, "talk_end", 0.5f, 0.5f)
            }));
        }

        return result;
    }

    public void DragCat(Transform dragPoint, float additionalDragOffsetY = 0f, Vector3 fixedOffset = default(Vector3))
    {
        if (dragPoint) {
            Transform rootTransform = transform;
            // Subtracting fixedOffset shifts the reference point the cursor holds. Moving its Z to
            // the root's depth places the intersection plane at the cat's depth.
            Vector3 dragPointPos = dragPoint.position - fixedOffset;
            dragPointPos.z = rootTransform.position.z;

            Plane plane = new Plane(Vector3.forward, dragPointPos);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            float dist;
            if (plane.Raycast(ray, out dist))
            {
                Vector3 targetPosition = ray.GetPoint(dist);
                // The added vector is minus fixedOffset in X and Y, so the target is the cursor
                // point less the offset.
                targetPosition += dragPointPos - dragPoint.position;

                // With minRootY 0, maxRootY 2 and additionalDragOffsetY 0.5, a target Y of 3
                // becomes 2.5.
                targetPosition.y = Mathf.Clamp(targetPosition.y, minRootY, maxRootY + additionalDragOffsetY);

                targetPosition.z = rootTransform.position.z;

                Vector3 lastPos = FixTargetPosition(targetPosition);
                // The drag system may raise the target but cannot pull it below the height the
                // cursor asked for.
                lastPos.y = Mathf.Max(lastPos.y, targetPosition.y);

                // This reduces to the root plus t times the gap between the reference point and
                // the fixed target, so the whole body moves by the same step as the reference
                // point.
                rootTransform.position = Vector3.Lerp(dragPointPos, lastPos, DRAG_REACT_FACTOR * Time.deltaTime) + rootTransform.position - dragPointPos;
            }
        }
    }

    public bool IsDraggedUp(Transform dragPoint, float additionalDragOffsetY = 0f, float eps = 0f)
    {
        bool result = false;

        if (dragPoint) {
            Transform rootTransform = transform;
            
            Plane plane = new Plane(Vector3.forward, dragPoint.position);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            float dist;
            if (plane.Raycast(ray, out dist))
            {
                Vector3 targetPosition = ray.GetPoint(dist);
                targetPosition += rootTransform.position - dragPoint.position;

                Vector3 correctedTarget = targetPosition;
                correctedTarget.y = minRootY;
                
                Vector3 actualDropPos = FixTargetPosition(correctedTarget, true);
                
                // True while the cursor-derived height is above the height a drop would settle at,
                // less eps. Passing true makes the same drop request that GetDropPoint makes.
                result = targetPosition.y > actualDropPos.y - eps;
            }
        }

        return result;
    }

    public Vector3 GetDropPoint()
    {
        Vector3 targetPosition = transform.position;
        targetPosition.y = minRootY;

        Vector3 dropPoint = FixTargetPosition(targetPosition, true);
        return dropPoint;
    }

    public bool DropCat(Vector3 dropPoint)
    {
        Transform rootTransform = transform;

        Vector3 targetPosition = rootTransform.position;
        targetPosition.x = Mathf.Lerp(targetPosition.x, dropPoint.x, 0.2f);
        // X covers 20% of the gap per call, Y falls 25 units per second and stops exactly at
        // dropPoint.y, and Z jumps straight to the drop depth. The return is true on the call that
        // reaches the drop height.
        targetPosition.y = Mathf.Max(targetPosition.y - 25 * Time.deltaTime, dropPoint.y);
        targetPosition.z = dropPoint.z;

        rootTransform.position = targetPosition;
        return targetPosition.y == dropPoint.y;
    }

    public Vector3 FixTargetPosition(Vector3 targetPosition, bool drop = false)
    {
        // GetFreePosition receives only this object and the drop flag, so the requested position
        // travels through the public field set here. Without a dragSystem, the position comes back
        // unchanged.
        TargetDragPosition = targetPosition;

        return dragSystem != null ? dragSystem.GetFreePosition(this, drop) : targetPosition;
    }

    public void SetPositionDirectly()
    {
        RemoveCatPlacing();

        Transform rootTransform = transform;
        rootTransform.position = GetDropPoint();
    }

    public void RemoveCatPlacing()
    {
        if (dragSystem != null) {
            dragSystem.RemoveCat(this);
        }
    }

    public bool HideBelt()
    {
        // True while any sleep clip plays, or while jump plays for either of the two listed model
        // keys.
        return catAnimation.IsPlaying("sleep") 
               || catAnimation.IsPlaying("sleep_bed")
               || catAnimation.IsPlaying("sleep_start")
               || catAnimation.IsPlaying("sleep_loop")
               || (catAnimation.IsPlaying("jump") && ("trendy_cat".Equals(Customizer.catModelKey) || "house_cat".Equals(Customizer.catModelKey)));
    }

    public AnimationInfoComponent _GetRandomAnimationInfo()
    {
        var animations = new List<AnimationInfoComponent>(GetComponents<AnimationInfoComponent>()).FindAll(x => x.touchAnimation);
        // Returns null when no component is flagged as a touch animation.
        return animations.Count > 0 ? animations[UnityEngine.Random.Range(0, animations.Count)] : null;
    }

    public BaseCatDragSystem dragSystem;
    public Vector3 TargetDragPosition;

    public void EnableMovColliders(bool enable)
    {
        foreach (var col in movColliders) {
            col.enabled = enable;
        }
    }

    private bool _IsHit(Collider col)
    {
        RaycastHit outHit;
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        
        // A disabled collider never counts as hit, even when the ray crosses it.
        if (col.enabled && col.Raycast(ray, out outHit, 100f)) {
            return true;
        }
        
        return false;
    }

    private void _ResetAllDeltas()
    {
        foreach (var col in _touchColliders) {
            col.ResetDelta();
        }
    }

    private void _OnMainTouchActionEvent(CatAction sender, CatActionEventsArgs eventArgs)
    {
        if (goCatAvatar != null) {
            // The avatar is hidden on "Back" or "Paw_Up" events and shown again on any other event
            // name.
            bool hide = "Back".Equals(eventArgs.EventName) || "Paw_Up".Equals(eventArgs.EventName);
            NGUITools.SetActive(goCatAvatar, !hide);
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit) {

        // For the "lazy_cat" model only, touching an object with a CatTableDoor in its children
        // copies that object's world rotation into this transform's local rotation.
        if("lazy_cat".Equals(Customizer.catModelKey)) {
            if(hit.gameObject.GetComponentInChildren<CatTableDoor>()) {
                transform.localRotation = hit.gameObject.transform.rotation;
            }
        }


    }
}
