// Stand-in for NGUI's UIRect: the base of widgets and panels with alpha, its parent rectangle and anchors.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side of an anchor: a point between the target's two edges (relative 0..1) plus a pixel offset.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        [NonSerialized] public UIRect rect;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public Transform cachedTransform { get { return transform; } }

    public abstract float alpha { get; set; }

    /// <summary>The alpha as drawn: this rectangle's own alpha times its parent rectangle's.</summary>
    public float finalAlpha
    {
        get
        {
            var p = parent;
            return p != null ? p.finalAlpha * alpha : alpha;
        }
    }

    /// <summary>The nearest widget or panel above this one.</summary>
    public UIRect parent { get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null; } }

    public bool isAnchored
    {
        get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
    }

    /// <summary>Looks the anchor targets' rectangles up again.</summary>
    public void ResetAnchors()
    {
        foreach (var a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
            a.rect = a.target != null ? a.target.GetComponent<UIRect>() : null;
    }

    /// <summary>Moves and sizes this rectangle to its anchors now.</summary>
    public void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
    }

    protected virtual void OnAnchor() { }

    protected virtual void Update()
    {
        if (isAnchored) OnAnchor();
    }

    /// <summary>The target's extent along x (or y) in the space of 'space', and the anchored side within it.</summary>
    internal static float AnchorSide(AnchorPoint a, Transform space, bool horizontal)
    {
        float min, max;
        var w = a.rect as UIWidget ?? (a.target != null ? a.target.GetComponent<UIWidget>() : null);
        if (w != null)
        {
            Vector3 lo, hi;
            w.CornersIn(space, out lo, out hi);
            min = horizontal ? lo.x : lo.y;
            max = horizontal ? hi.x : hi.y;
        }
        else
        {
            var p = space != null ? space.InverseTransformPoint(a.target.position) : a.target.position;
            min = max = horizontal ? p.x : p.y;
        }
        return Mathf.Lerp(min, max, a.relative) + a.absolute;
    }
}
