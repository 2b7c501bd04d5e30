/*
 * Drives a draggable cat through one state object at a time. Update ticks the current state, and
 * click, drag and random-action requests start a new state only while none is running. Dragging
 * moves the scene root so that the grabbed point follows the cursor. Dropping lowers the root
 * toward a floor height that is adjusted by CatPlaceCollider slots. Those slots are found under
 * "CatCheckColliders" and filtered by lineMask. A drop registers the cat collider with the chosen
 * slot, and RemoveCatPlacing unregisters it from every slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CatController : MonoBehaviour
{
    public Animation catAnimation;
    public Collider catCollider;
    public CharacterController charController;

    public GameObject goClew;

    /// <summary>
    /// Null means idle. Every path that starts a state checks it first, so a running state must be
    /// cleared through ResetCurrentState before another can begin.
    /// </summary>
    private CatState _currentState;
    private Collider[] _checkColliders;
    private AnimationInfoComponent[] _randomTouchAnimations;
    private ThrowBallAnimationInfo _throwBallAnim;

    /// <summary>
    /// Built lazily on first use and then kept. It holds only the slots whose lineMask shares at
    /// least one bit with this cat's lineMask.
    /// </summary>
    private List<CatPlaceCollider> _placeColliders;
    private List<CatPlaceCollider> _conflictColliders;

    public int lineMask;

    private CatTouchCollider[] _touchColliders;

    public event Action<CatController> OnRootClickAction;

    /// <summary>
    /// The lowest Y the root may reach while dragged, and the height a drop settles toward. When it
    /// is null, DragCat and GetDropPoint take the root's current height.
    /// </summary>
    private float? minRootY;

    void Awake()
    {
        ResetAnimationFrame();

        _touchColliders = GetComponentsInChildren<CatTouchCollider>();
        
        // Keeps only the components flagged as touch animations. The random pick for common touch
        // colliders draws from this array.
        _randomTouchAnimations = new List<AnimationInfoComponent>(GetComponents<AnimationInfoComponent>()).FindAll(x => x.touchAnimation).ToArray(); 
        _throwBallAnim = GetComponent<ThrowBallAnimationInfo>();

        if (!string.IsNullOrEmpty(sampleAnimationName)) {
            AnimationClip clip = catAnimation.GetClip(sampleAnimationName);
            // Poses the model at a fixed time, counting 24 frames per second: sampleSeconds 1 and
            // sampleFrames 12 sample at 1.5 seconds.
            catAnimation.gameObject.SampleAnimation(clip, (sampleSeconds + sampleFrames / 24f));
        }
        
        minRootY = -2.57f;
    }
    
    void Start()
    {
        // These calls change the project-wide collision matrix, so they affect every object on
        // layer 21, not only this cat.
        Physics.IgnoreLayerCollision(21, 8, true);
        Physics.IgnoreLayerCollision(21, 14, true);
        Physics.IgnoreLayerCollision(21, 12, true);
        Physics.IgnoreLayerCollision(21, 18, true);
        Physics.IgnoreLayerCollision(21, 15, true);
        Physics.IgnoreLayerCollision(21, 16, true);
    }

    public string sampleAnimationName;
    public int sampleSeconds;
    public int sampleFrames;

    void Update()
    {
        if (_currentState != null) {
            _currentState.Update();
        }
    }

    public bool IsOccupied()
    {
        return _currentState != null;
    }

    public bool IsHit()
    {
        return _IsHit(catCollider);
    }

    public void PlayRandomAction()
    {
        // Acts only while idle and only when a ThrowBallAnimationInfo component exists, and it
        // passes true for the not-interruptible flag.
        if (_currentState == null && _throwBallAnim) {
            _currentState = new CustomCatState(this, _throwBallAnim, true);
            _currentState.Enter();
        }
    }

    public void EnterCustomState(AnimationInfoComponent rac, bool notInterruptible = false)
    {
        if (_currentState == null) {
            _currentState = new CustomCatState(this, rac, notInterruptible);
            _currentState.Enter();
        }
    }

    public void OnClick()
    {
        if (_currentState == null && OnRootClickAction != null) {
            OnRootClickAction(this);
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (_currentState == null) {
            foreach (var col in _touchColliders) {
                // The first touch collider under the cursor whose accumulated delta passes its
                // start threshold wins, and the break keeps it to one new state. Common colliders
                // get a random touch animation; other types get null. Placement is cleared because
                // the cat is leaving its slot.
                if (_IsHit(col.collider) && col.CheckStartDelta(delta)) {
                    _currentState = new DragCatState(this, col, col.touchColliderType == CatTouchColliderType.Common ? _GetRandomAnimationComponent(): null);
                    _currentState.Enter();

                    RemoveCatPlacing();
                    break;
                }
            }
        }
    }

    public void OnPress(bool pressed)
    {
        // Release interrupts the running state and resets every touch collider's delta, so the
        // next drag measures from zero.
        if (!pressed) {
            if (_currentState != null) {
                _currentState.Interrupt();
            }

            foreach (var col in _touchColliders) {
                col.ResetDelta();
            }
        }
    }

    public void DragCat(Transform dragPoint)
    {
        if (dragPoint) {
            Transform rootTransform = transform.root;

            if (minRootY == null) {
                minRootY = rootTransform.position.y;
            }
            
            // Builds a plane facing along Z through the grab point. Intersecting the cursor ray
            // with it gives the cursor's world position at the grab point's depth.
            Plane plane = new Plane(Vector3.forward, dragPoint.position);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            float dist;
            if (plane.Raycast(ray, out dist))
            {
                Vector3 targetPosition = ray.GetPoint(dist);
                // Adding the root-to-grab offset places the root so that the grabbed point, not
                // the root, lands under the cursor.
                targetPosition += rootTransform.position - dragPoint.position;

                targetPosition.y = Mathf.Max(targetPosition.y, ((float)minRootY));
                targetPosition.z = rootTransform.position.z;

                targetPosition = _FixTargetPosition(targetPosition);
                // At 60 fps the factor is about 0.2, so the root covers a fifth of the remaining
                // gap each frame. Vector3.Lerp clamps t, so below 12 fps the root snaps to the
                // target.
                rootTransform.position = Vector3.Lerp(rootTransform.position, targetPosition, 12 * Time.deltaTime);
            }
        }
    }

    public Vector3 GetDropPoint()
    {
        Transform rootTransform = transform.root;

        if (minRootY == null) {
            minRootY = rootTransform.position.y;
        }

        Vector3 targetPosition = rootTransform.position;
        // Drops straight down from the current X to the floor height, then lets the slots adjust
        // that point. Passing true registers the cat in the chosen slot.
        targetPosition.y = (float)minRootY;

        Vector3 dropPoint = _FixTargetPosition(targetPosition, true);
        return dropPoint;
    }

    public bool DropCat(Vector3 dropPoint)
    {
        Transform rootTransform = transform.root;

        Vector3 targetPosition = rootTransform.position;
        // Each call moves X 20% of the way to the drop point and lowers Y by 100 units per second.
        // Mathf.Max stops Y exactly at dropPoint.y, which the return value reports so the caller
        // knows when to stop.
        targetPosition.x = Mathf.Lerp(targetPosition.x, dropPoint.x, 0.2f);
        targetPosition.y = Mathf.Max(targetPosition.y - 100 * Time.deltaTime, dropPoint.y);

        rootTransform.position = targetPosition;
        return targetPosition.y == dropPoint.y;
    }

    public void ResetCurrentState()
    {
        // Clears the state without calling Exit. ExitCurrentState calls Exit but leaves the field
        // set.
        _currentState = null;
    }

    public void ResetAnimationFrame()
    {
        catAnimation.gameObject.SampleAnimation(catAnimation.clip, 0f);
    }

    public void ExitCurrentState()
    {
        if (_currentState != null) {
            _currentState.Exit();
        }
    }

    public void SetPositionDirectly()
    {
        RemoveCatPlacing();

        Transform rootTransform = transform.root;
        // RemoveCatPlacing runs first, so the cat is unregistered before GetDropPoint registers it
        // in the slot chosen for the drop.
        rootTransform.position = GetDropPoint();
    }

    public void RemoveCatPlacing()
    {
        if (_placeColliders == null) {
            _InitPlaceColliders();
        }
        
        foreach (var cc in _placeColliders) {
            cc.RemoveCat(catCollider);
        }
    }

    private void _InitPlaceColliders()
    {
        if (_placeColliders == null) {
            var colliders = new List<CatPlaceCollider>(GameObject.Find("CatCheckColliders").GetComponentsInChildren<CatPlaceCollider>());
            _placeColliders = colliders.FindAll(x => (lineMask & x.lineMask) != 0);
        }
    }

    private Vector3 _FixTargetPosition(Vector3 targetPosition, bool drop = false)
    {
        if (_placeColliders == null) {
            _InitPlaceColliders();
        }

        Bounds targetBounds = catCollider.bounds;
        targetBounds.center = new Vector3(targetPosition.x, targetPosition.y, targetBounds.center.z);
        
        // The first slot in list order that accepts the bounds as they are is used. Otherwise the
        // slot with the smallest out value from CanPlace is used. When drop is true, the chosen
        // slot records the cat collider.
        var nonConflicts = _placeColliders.FindAll(x => x.CanPlaceDirectly(targetBounds)).ToArray();
        
        if (nonConflicts.Length > 0) {
            var nc = nonConflicts[0];
            targetPosition = nc.GetPosition(targetPosition, targetBounds, true);

            if (drop) {
                nc.AddCat(catCollider);
            }
        }
        else if (nonConflicts.Length == 0) {
            var nc = _GetNearestPlace(targetBounds);
            targetPosition = nc.GetPosition(targetPosition, targetBounds);

            if (drop) {
                nc.AddCat(catCollider);
            }
        }
        return targetPosition;
    }

    private CatPlaceCollider _GetNearestPlace(Bounds targetBounds)
    {
        List<CatPlaceCollider> canPlaces = new List<CatPlaceCollider>(_placeColliders);
        CatPlaceCollider nc = null;
        float pl = float.MaxValue;

        // Only slots whose CanPlace returns true compete for the minimum. The result stays null
        // when no slot accepts.
        foreach (var cpc in canPlaces) {
            float outpen;
            if (cpc.CanPlace(targetBounds, out outpen)) {
                if (outpen < pl) {
                    nc = cpc;
                    pl = outpen;
                }
            }
        }

        return nc;
    }

    private bool _IsHit(Collider col)
    {
        RaycastHit outHit;
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        
        // Casts only against this one collider, up to 100 units, so other objects in front do not
        // block the hit.
        if (col.Raycast(ray, out outHit, 100f)) {
            return true;
        }

        return false;
    }

    private AnimationInfoComponent _GetRandomAnimationComponent()
    {
        // Expects at least one touch animation. The integer Random.Range excludes its upper bound,
        // so the index stays inside the array.
        return _randomTouchAnimations[UnityEngine.Random.Range(0, _randomTouchAnimations.Length)];
    }
}
