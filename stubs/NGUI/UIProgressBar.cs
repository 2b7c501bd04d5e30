// Stand-in for NGUI's UIProgressBar: a value 0..1 shown by its foreground's drawn part and its thumb; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public static UIProgressBar current;

    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    [SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
    [System.NonSerialized] protected bool mIsDirty;

    public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; mIsDirty = true; } }
    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; mIsDirty = true; } }
    public FillDirection fillDirection { get { return mFill; } set { mFill = value; mIsDirty = true; } }

    public bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
    public bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

    /// <summary>The value, 0..1. A change redraws and, while the bar is active, runs onChange.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            ForceUpdate();
            if (NGUITools.GetActive(this)) NotifyChange();
        }
    }

    /// <summary>Runs onChange with this bar as current, unless another bar's onChange is running.</summary>
    void NotifyChange()
    {
        if (current != null || !EventDelegate.IsValid(onChange)) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }

    protected void Start()
    {
        NotifyChange();
        ForceUpdate();
    }

    protected void Update()
    {
        if (mIsDirty) ForceUpdate();
    }

    /// <summary>Shows the value: the foreground's drawn region and the thumb's place along it.</summary>
    public virtual void ForceUpdate()
    {
        mIsDirty = false;
        if (mFG != null)
        {
            if (isHorizontal) mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
            else mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
        }
        var w = mFG != null ? mFG : mBG;
        if (thumb != null && w != null)
        {
            var c = w.localCorners;
            Vector3 from, to;
            if (isHorizontal) { from = Vector3.Lerp(c[0], c[1], 0.5f); to = Vector3.Lerp(c[3], c[2], 0.5f); }
            else { from = Vector3.Lerp(c[0], c[3], 0.5f); to = Vector3.Lerp(c[1], c[2], 0.5f); }
            SetThumbPosition(w.cachedTransform.TransformPoint(Vector3.Lerp(from, to, isInverted ? 1f - value : value)));
        }
    }

    /// <summary>Puts the thumb at a world point, rounded to whole units of its parent.</summary>
    protected void SetThumbPosition(Vector3 worldPos)
    {
        var p = thumb.parent;
        if (p == null) { thumb.position = worldPos; return; }
        var local = p.InverseTransformPoint(worldPos);
        thumb.localPosition = new Vector3(Mathf.Round(local.x), Mathf.Round(local.y), thumb.localPosition.z);
    }

    /// <summary>The value at a point in the local space of the bar's widget (foreground, else background).</summary>
    protected virtual float LocalToValue(Vector2 localPos)
    {
        var w = mFG != null ? mFG : mBG;
        if (w == null) return value;
        var c = w.localCorners;
        if (isHorizontal)
        {
            float size = c[2].x - c[0].x;
            return size == 0f ? value : isInverted ? (c[2].x - localPos.x) / size : (localPos.x - c[0].x) / size;
        }
        float h = c[2].y - c[0].y;
        return h == 0f ? value : isInverted ? (c[2].y - localPos.y) / h : (localPos.y - c[0].y) / h;
    }

    /// <summary>The value at a screen point seen through a camera, or the current value when the point misses the bar's plane.</summary>
    protected float ScreenToValue(Vector2 screenPos, Camera cam)
    {
        var w = mFG != null ? mFG : mBG;
        if (w == null || cam == null) return value;
        var t = w.cachedTransform;
        var plane = new Plane(t.rotation * Vector3.back, t.position);
        var ray = cam.ScreenPointToRay(screenPos);
        float dist;
        if (!plane.Raycast(ray, out dist)) return value;
        return LocalToValue(t.InverseTransformPoint(ray.GetPoint(dist)));
    }
}
