// Stand-in for NGUI's UICamera: sends the UI's input messages, from the engine's mouse or from the host naming an object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Sends, by SendMessage without a receiver needed, OnHover(bool), OnPress(bool), OnSelect(bool), OnDragStart,
/// OnDrag(Vector2), OnDragEnd, OnDrop(GameObject), OnClick, OnDoubleClick and OnScroll(float) to the object under the
/// pointer, keeping currentTouch, currentCamera, lastHit and their kin set while they go.</summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    /// <summary>The state of one pointer while its messages are sent.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float clickTime = float.NegativeInfinity;
        public GameObject clicked;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool pressStarted;
        public bool dragStarted;
    }

    /// <summary>Layers that receive events.</summary>
    public int eventReceiverMask = -1;
    /// <summary>How far rays reach; zero or less is without limit.</summary>
    public float rangeDistance = -1f;
    public bool useMouse = true;
    public float mouseDragThreshold = 4f;
    public float mouseClickThreshold = 10f;

    static readonly List<UICamera> list = new List<UICamera>();
    static readonly MouseOrTouch sMouse = new MouseOrTouch();
    static readonly MouseOrTouch sHost = new MouseOrTouch();
    static GameObject sHover;
    static GameObject sSelected;
    static bool sNotifying;

    public static UICamera current;
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
    public static RaycastHit lastHit;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject hoveredObject;
    public static bool isDragging;

    public static GameObject selectedObject { get { return sSelected; } }

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    /// <summary>The live UICameras, highest camera depth first (in the order they woke, at equal depth).</summary>
    static UICamera[] Cameras()
    {
        list.RemoveAll(c => c == null);
        return list.OrderByDescending(CameraDepth).ToArray();
    }

    static float CameraDepth(UICamera c) { var cam = c.cachedCamera; return cam != null ? cam.depth : 0f; }

    /// <summary>The UICamera that handles the mouse: the first enabled one, by camera depth.</summary>
    public static UICamera eventHandler
    {
        get
        {
            foreach (var c in Cameras()) if (c.enabled && c.gameObject.activeInHierarchy) return c;
            return null;
        }
    }

    public static Camera mainCamera { get { var h = eventHandler; return h != null ? h.cachedCamera : null; } }

    void Awake() { if (!list.Contains(this)) list.Add(this); }

    void OnDestroy() { list.Remove(this); }

    /// <summary>Casts a ray through a screen point from each active UICamera, highest first; the nearest collider on its event layers wins.</summary>
    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        foreach (var c in Cameras())
        {
            if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
            var cam = c.cachedCamera;
            if (cam == null || !cam.enabled) continue;
            var ray = cam.ScreenPointToRay(inPos);
            float dist = c.rangeDistance > 0f ? c.rangeDistance : Mathf.Infinity;
            if (Physics.Raycast(ray, out hit, dist, cam.cullingMask & c.eventReceiverMask))
            {
                currentCamera = cam;
                return true;
            }
        }
        hit = new RaycastHit();
        return false;
    }

    /// <summary>Sends a message to an active object, as NGUI does: no receiver needed, no nesting.</summary>
    static void Notify(GameObject go, string funcName, object obj)
    {
        if (sNotifying || !NGUITools.GetActive(go)) return;
        sNotifying = true;
        try { go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver); }
        finally { sNotifying = false; }
    }

    static void SetHover(GameObject go)
    {
        if (sHover == go) return;
        if (sHover != null) Notify(sHover, "OnHover", false);
        sHover = go;
        hoveredObject = go;
        if (go != null) Notify(go, "OnHover", true);
    }

    static void SetSelection(GameObject go)
    {
        if (sSelected == go) return;
        if (sSelected != null) Notify(sSelected, "OnSelect", false);
        sSelected = go;
        if (go != null) Notify(go, "OnSelect", true);
    }

    // ---- the engine's mouse ----

    void Update()
    {
        if (!useMouse) return;
        var m = sMouse;
        Vector2 pos = Input.mousePosition;
        bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0), held = Input.GetMouseButton(0);
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // An idle mouse leaves alone what the host's commands set up.
        if ((pos - m.pos).sqrMagnitude < 0.001f && !down && !up && !held && scroll == 0f) return;
        if (eventHandler != this) return;

        current = this;
        currentTouch = m;
        currentTouchID = -1;
        m.lastPos = m.pos;
        m.delta = pos - m.pos;
        m.pos = pos;
        lastTouchPosition = pos;
        RaycastHit hit;
        bool any = Raycast(pos, out hit);
        lastHit = hit;
        m.current = any ? hit.collider.gameObject : null;
        if (!any) currentCamera = cachedCamera;
        if (m.pressed == null) SetHover(m.current);
        else hoveredObject = m.current;
        ProcessTouch(m, down, up, mouseDragThreshold, mouseClickThreshold, false);
        if (scroll != 0f && sHover != null) Notify(sHover, "OnScroll", scroll);
        currentTouch = null;
        current = null;
    }

    /// <summary>One step of a pointer: press, move (drag) and release, with the messages NGUI sends for each.</summary>
    static void ProcessTouch(MouseOrTouch t, bool pressed, bool unpressed, float drag, float click, bool dragAtOnce)
    {
        if (pressed)
        {
            if (t.pressed != null) Notify(t.pressed, "OnPress", false);
            t.pressStarted = true;
            t.pressed = t.current;
            t.dragged = t.current;
            t.last = t.current;
            t.pressedCam = currentCamera;
            t.totalDelta = Vector2.zero;
            t.dragStarted = false;
            t.clickNotification = ClickNotification.BasedOnDelta;
            Notify(t.pressed, "OnPress", true);
            SetSelection(t.pressed);
        }
        else if (t.pressed != null && (t.delta.sqrMagnitude > 0f || t.current != t.last))
        {
            t.totalDelta += t.delta;
            if (!t.dragStarted && (dragAtOnce || t.current != t.last || t.totalDelta.magnitude > drag))
            {
                t.dragStarted = true;
                t.delta = t.totalDelta;
                isDragging = true;
                Notify(t.dragged, "OnDragStart", null);
                isDragging = false;
            }
            if (t.dragStarted)
            {
                isDragging = true;
                Notify(t.dragged, "OnDrag", t.delta);
                isDragging = false;
                t.last = t.current;
                if (t.clickNotification == ClickNotification.BasedOnDelta && t.totalDelta.magnitude > click)
                    t.clickNotification = ClickNotification.None;
            }
        }
        if (unpressed)
        {
            t.pressStarted = false;
            if (t.pressed != null)
            {
                if (t.dragStarted) Notify(t.dragged, "OnDragEnd", null);
                Notify(t.pressed, "OnPress", false);
                // The pointer is over 'current' again now that nothing is held.
                if (sHover == t.current) Notify(t.current, "OnHover", true);
                else SetHover(t.current);
                if (t.dragged == t.current || (t.clickNotification != ClickNotification.None && t.totalDelta.magnitude < drag))
                {
                    if (t.clickNotification != ClickNotification.None && t.pressed == t.current)
                    {
                        float time = Time.unscaledTime;
                        Notify(t.pressed, "OnClick", null);
                        if (t.clicked == t.pressed && t.clickTime + 0.35f > time) Notify(t.pressed, "OnDoubleClick", null);
                        t.clickTime = time;
                        t.clicked = t.pressed;
                    }
                }
                else if (t.dragStarted && t.current != null) Notify(t.current, "OnDrop", t.dragged);
            }
            t.dragStarted = false;
            t.pressed = null;
            t.dragged = null;
        }
    }

    // ---- the host: input to an object named by the player's commands or a test ----

    const float HostClickThreshold = 10f;

    /// <summary>Presses the pointer on go: OnHover(true), OnPress(true), OnSelect(true). An object held before is let go first, without a click.</summary>
    public static void HostPress(GameObject go)
    {
        if (go == null) throw new System.ArgumentNullException("go");
        if (sHost.pressed != null && sHost.pressed != go)
        {
            var held = sHost.pressed;
            HostBegin(held, true);
            sHost.clickNotification = ClickNotification.None;
            ProcessTouch(sHost, false, true, 0f, HostClickThreshold, true);
            HostEnd();
        }
        var t = HostBegin(go, false);
        SetHover(go);
        ProcessTouch(t, true, false, 0f, HostClickThreshold, true);
        HostEnd();
    }

    /// <summary>Releases the pointer over go: OnPress(false) to the pressed object (to go itself when nothing was pressed),
    /// then OnClick if go was the pressed object and was not dragged more than 10 pixels; after a drag, OnDragEnd,
    /// and OnDrop on go when the drag began on another object.</summary>
    public static void HostRelease(GameObject go)
    {
        if (go == null) throw new System.ArgumentNullException("go");
        var t = HostBegin(go, sHost.pressed == go);
        if (t.pressed == null) Notify(go, "OnPress", false);
        else
        {
            if (t.pressed != go) ProcessTouch(t, false, false, 0f, HostClickThreshold, true);
            ProcessTouch(t, false, true, 0f, HostClickThreshold, true);
        }
        HostEnd();
    }

    /// <summary>A tap on go: OnHover(true), OnPress(true), OnSelect(true), OnPress(false), OnHover(true), OnClick.</summary>
    public static void HostClick(GameObject go)
    {
        HostPress(go);
        HostRelease(go);
    }

    /// <summary>Moves the pointer held on go by a screen delta, pressing go first if it is not held:
    /// OnDragStart once, then OnDrag(delta). It stays pressed; HostRelease ends the drag.</summary>
    public static void HostDrag(GameObject go, Vector2 delta)
    {
        if (go == null) throw new System.ArgumentNullException("go");
        if (sHost.pressed != go) HostPress(go);
        var t = HostBegin(go, true);
        t.lastPos = t.pos;
        t.pos += delta;
        t.delta = delta;
        lastTouchPosition = t.pos;
        if (delta.sqrMagnitude > 0f) ProcessTouch(t, false, false, 0f, HostClickThreshold, true);
        HostEnd();
    }

    /// <summary>Points the host's pointer at go (at its screen point through the UI camera that sees it, unless it
    /// stays where it is) and sets currentTouch, currentCamera and lastHit for the messages to come.</summary>
    static MouseOrTouch HostBegin(GameObject go, bool keepPos)
    {
        var t = sHost;
        var uc = CameraFor(go);
        var cam = uc != null ? uc.cachedCamera : null;
        var world = WorldCenter(go);
        t.delta = Vector2.zero;
        t.current = go;
        if (cam != null && !keepPos)
        {
            var sp = cam.WorldToScreenPoint(world);
            t.lastPos = t.pos;
            t.pos = new Vector2(sp.x, sp.y);
            t.delta = t.pos - t.lastPos;
        }
        lastTouchPosition = t.pos;
        RaycastHit hit;
        if (cam != null && Raycast(t.pos, out hit) && hit.collider != null && hit.collider.transform.IsChildOf(go.transform)) lastHit = hit;
        else { lastHit = new RaycastHit(); lastHit.point = world; }
        current = uc;
        currentCamera = cam;
        currentTouch = t;
        currentTouchID = -1;
        return t;
    }

    static void HostEnd()
    {
        currentTouch = null;
        current = null;
    }

    /// <summary>The UICamera that sees go: one above it, else one under the same root, else the event handler.</summary>
    static UICamera CameraFor(GameObject go)
    {
        var uc = NGUITools.FindInParents<UICamera>(go);
        if (uc != null && uc.enabled) return uc;
        var root = go.transform.root;
        foreach (var c in Cameras())
            if (c.enabled && c.gameObject.activeInHierarchy && c.transform.root == root) return c;
        return eventHandler;
    }

    static Vector3 WorldCenter(GameObject go)
    {
        var w = go.GetComponent<UIWidget>();
        if (w == null) return go.transform.position;
        var c = w.worldCorners;
        return (c[0] + c[2]) * 0.5f;
    }
}
