/*
 * Scrolls a camera up and down through the hall, keeping its y between minY and maxY. Drag and
 * mouse-wheel deltas move the camera directly. While a drag is held, Update records the pointer
 * movement each frame, and UseMomentum lets the camera coast after release with a fading momentum.
 * A click that was not a drag casts a ray from the main camera and passes the click to a
 * ButtonBase3D on the hit collider or its parent.
 */
using UnityEngine;

public class DragHallVertical : CatInteractiveObject {
    public Vector3 bottomPoint;
    public Vector3 topPoint;

    public float minY;
    public float maxY = 600;

    public float dragFactor = -0.025f;
    public float scrollFactor = 2;

    public float momentumAmount = 35;

    public Transform camera2;

    public bool enabledDrag = true;
    public bool enabledScroll;

    /// <summary>
    /// Set by OnDrag and OnScroll; cleared on press-down and whenever Fire1 is released. OnClick
    /// uses it to tell a drag from a tap.
    /// </summary>
    public bool IsDragged { get; set; }

    void Awake() {
        if (!camera2) {
            camera2 = Camera.main.transform;
        }
    }

    void Start() {
        FixPosition();
    }

    public void FixPosition() {
        _SetPositionFixed(camera2.position.y);
    }

    /// <summary>
    /// Only y changes; with minY 0 and maxY 600, asking for 650 puts the camera at 600.
    /// </summary>
    private void _SetPositionFixed(float newY) {
        Vector3 pos = camera2.position;
        pos.y = Mathf.Clamp(newY, minY, maxY);
        camera2.position = pos;
    }

    public override void OnDrag(Vector2 delta) {
        if (!enabledDrag) {
            return;
        }

        IsDragged = true;
        // With dragFactor -0.025, dragging up 100 pixels lowers the camera by 2.5 units.
        _SetPositionFixed(camera2.position.y + delta.y * dragFactor);
    }

    /// <summary>
    /// Checked against enabledDrag too, so turning off dragging also stops wheel scrolling.
    /// </summary>
    void OnScroll(Vector2 delta) {
        if (!enabledDrag) {
            return;
        }

        IsDragged = true;
        _SetPositionFixed(camera2.position.y + delta.y * scrollFactor);
    }

    bool _isFirePrevUpdate;

    Vector2 _prevMousePosition;

    float _lastDelta;

    float _momentum;

    /// <summary>
    /// While dragging, momentum moves 10% of the way toward the last frame delta on each frame.
    /// After release it loses 1% per frame and keeps moving the camera until its size drops below
    /// 0.01; for example, momentum 20 moves the camera -0.5, then about -0.495.
    /// </summary>
    void UseMomentum() {
        if (IsDragged) {
            _momentum = Mathf.Lerp(_momentum, _lastDelta, 0.1f);
        }

        if (IsDragged || (Mathf.Abs(_momentum) < 0.01f)) {
            return;
        }

        _momentum *= 0.99f;
        if (!IsDragged) {
            _SetPositionFixed(camera2.position.y + _momentum * dragFactor);
        }
    }

    public override void OnPress(bool isDown) {
        if (isDown) {
            IsDragged = false;
        }
    }

    public override void OnClick() {
        // Any click stops a coast that is still running.
        _momentum = 0;

        if (IsDragged) {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            ButtonBase3D b3d = hit.collider.GetComponent<ButtonBase3D>();

            // Falls back to the parent, so a button whose collider sits on a child object still
            // gets the click.
            if (!b3d && hit.transform.parent) {
                b3d = hit.transform.parent.GetComponent<ButtonBase3D>();
            }

            if (b3d && b3d.CheckActive()) {
                b3d.InitClick(false);
            }
        }
    }

    public override bool IsHit() {
        return true;
    }

    void Update() {
        UseMomentum();

        if (!InputUtil.IsFire1()) {
            IsDragged = false;
            _lastDelta = 0;
        }

        if (InputUtil.IsFire1() && IsDragged) {
            // On the first held frame the previous position is reset to the current one, so the
            // first delta is 0.
            if (!_isFirePrevUpdate) {
                _prevMousePosition = Input.mousePosition;
            }
            _lastDelta = Input.mousePosition.y - _prevMousePosition.y;
        }
        _isFirePrevUpdate = InputUtil.IsFire1();
        _prevMousePosition = Input.mousePosition;

        if (enabledScroll) {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            if (scroll != 0) {
                // The wheel axis is multiplied by 10 before OnScroll applies scrollFactor; a 0.1
                // notch moves the camera 0.1 × 10 × 2 = 2 units.
                OnScroll(Vector2.up * scroll * 10);
            }
        }
    }
}
