// Stand-in for NGUI's UIScrollView: content under a clipping panel, moved by drags and scroll bars, kept within the panel.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;

    [System.NonSerialized] bool mIgnoreCallbacks;
    [System.NonSerialized] bool mPressed;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    /// <summary>The box around the active widgets below the scroll view, in its own local space.</summary>
    public Bounds bounds
    {
        get
        {
            bool any = false;
            var b = new Bounds();
            foreach (var w in GetComponentsInChildren<UIWidget>())
            {
                if (!w.enabled || w.gameObject == gameObject) continue;
                foreach (var c in w.worldCorners)
                {
                    var p = transform.InverseTransformPoint(c);
                    if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                    else b.Encapsulate(p);
                }
            }
            return b;
        }
    }

    float ViewWidth { get { var p = panel; float w = p.width; if (p.clipping == UIDrawCall.Clipping.SoftClip) w -= p.clipSoftness.x * 2f; return w; } }
    float ViewHeight { get { var p = panel; float h = p.height; if (p.clipping == UIDrawCall.Clipping.SoftClip) h -= p.clipSoftness.y * 2f; return h; } }

    /// <summary>True when the content is wider than the view.</summary>
    public bool shouldMoveHorizontally { get { return Mathf.RoundToInt(bounds.size.x - ViewWidth) > 0; } }

    /// <summary>True when the content is taller than the view.</summary>
    public bool shouldMoveVertically { get { return Mathf.RoundToInt(bounds.size.y - ViewHeight) > 0; } }

    bool shouldMove
    {
        get
        {
            if (!disableDragIfFits) return true;
            return (canMoveHorizontally && shouldMoveHorizontally) || (canMoveVertically && shouldMoveVertically);
        }
    }

    void Start()
    {
        if (horizontalScrollBar != null) horizontalScrollBar.onChange.Add(new EventDelegate(OnScrollBar));
        if (verticalScrollBar != null) verticalScrollBar.onChange.Add(new EventDelegate(OnScrollBar));
        UpdateScrollbars(true);
    }

    /// <summary>Moves the content by a local offset; the clip region moves the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        MoveContent(relative);
        UpdateScrollbars(false);
    }

    /// <summary>Moves the content and the panel's clip the other way, so the view stays where it is.</summary>
    void MoveContent(Vector3 relative)
    {
        transform.localPosition += relative;
        var p = panel;
        var co = p.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        p.clipOffset = co;
    }

    /// <summary>Sets the scroll bars' values and sizes from where the content lies against the view.</summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
        if (horizontalScrollBar == null && verticalScrollBar == null) return;
        var b = bounds;
        var cr = panel.finalClipRegion;
        bool ignore = mIgnoreCallbacks;
        mIgnoreCallbacks = true;
        try
        {
            if (horizontalScrollBar != null && b.max.x > b.min.x)
            {
                float half = ViewWidth * 0.5f;
                SetBar(horizontalScrollBar, cr.x - half - b.min.x, b.max.x - cr.x - half, b.size.x, ViewWidth, false);
            }
            if (verticalScrollBar != null && b.max.y > b.min.y)
            {
                float half = ViewHeight * 0.5f;
                SetBar(verticalScrollBar, cr.y - half - b.min.y, b.max.y - cr.y - half, b.size.y, ViewHeight, true);
            }
        }
        finally { mIgnoreCallbacks = ignore; }
    }

    /// <summary>before/after: how much content lies beyond the view's low and high side.</summary>
    static void SetBar(UIProgressBar bar, float before, float after, float contentSize, float viewSize, bool inverted)
    {
        float lo, hi;
        if (viewSize < contentSize) { lo = Mathf.Clamp01(before / contentSize); hi = Mathf.Clamp01(after / contentSize); }
        else { lo = Mathf.Clamp01(-before / contentSize); hi = Mathf.Clamp01(-after / contentSize); }
        float padding = lo + hi;
        bar.value = inverted ? (padding > 0.001f ? 1f - lo / padding : 0f) : (padding > 0.001f ? lo / padding : 1f);
        var sb = bar as UIScrollBar;
        if (sb != null) sb.barSize = 1f - padding;
    }

    /// <summary>Moves the content so the view shows the fraction (x, y) of it: 0,0 is the top left.</summary>
    void SetDragAmount(float x, float y)
    {
        var b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        var cr = panel.finalClipRegion;
        float hx = ViewWidth * 0.5f, hy = ViewHeight * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
        MoveContent(new Vector3(canMoveHorizontally ? cr.x - ox : 0f, canMoveVertically ? cr.y - oy : 0f, 0f));
    }

    /// <summary>Takes the content to where the scroll bars say.</summary>
    public void UpdatePosition()
    {
        if (mIgnoreCallbacks || (horizontalScrollBar == null && verticalScrollBar == null)) return;
        mIgnoreCallbacks = true;
        try
        {
            SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f);
            UpdateScrollbars(true);
        }
        finally { mIgnoreCallbacks = false; }
    }

    void OnScrollBar()
    {
        if (mIgnoreCallbacks) return;
        mIgnoreCallbacks = true;
        try { SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f, verticalScrollBar != null ? verticalScrollBar.value : 0f); }
        finally { mIgnoreCallbacks = false; }
    }

    /// <summary>Moves the content back inside the view when dragged past its edge; at once, or by a spring.</summary>
    bool RestrictWithinBounds(bool instant)
    {
        var b = bounds;
        var offset = panel.CalculateConstrainOffset(b.min, b.max);
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        if (offset.sqrMagnitude < 0.1f) return false;
        if (instant) MoveRelative(offset);
        else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        return true;
    }

    /// <summary>Starts or ends a drag; at its end the content springs back inside the view.</summary>
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (!shouldMove) return;
        mPressed = pressed;
        if (pressed)
        {
            var sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
        }
        else if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(false);
    }

    /// <summary>Moves the content with the current touch's last movement, along the allowed axes.</summary>
    public void Drag()
    {
        var touch = UICamera.currentTouch;
        if (!enabled || !gameObject.activeInHierarchy || touch == null || !shouldMove) return;
        if (!mPressed) Press(true);
        Vector3 offset = touch.delta;
        var cam = UICamera.currentCamera;
        if (cam != null && transform.parent != null)
        {
            var plane = new Plane(transform.rotation * Vector3.back, transform.position);
            Ray now = cam.ScreenPointToRay(touch.pos), before = cam.ScreenPointToRay(touch.pos - touch.delta);
            float d0, d1;
            if (plane.Raycast(now, out d0) && plane.Raycast(before, out d1))
                offset = transform.parent.InverseTransformPoint(now.GetPoint(d0)) - transform.parent.InverseTransformPoint(before.GetPoint(d1));
        }
        if (movement == Movement.Horizontal) offset.y = 0f;
        else if (movement == Movement.Vertical) offset.x = 0f;
        else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
        offset.z = 0f;
        MoveRelative(offset);
        if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(true);
    }
}
