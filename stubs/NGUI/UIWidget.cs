// Stand-in for NGUI's UIWidget: a rectangle of the UI with size, pivot, depth, colour and the part drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
    [SerializeField] protected Material mMaterial;
    [SerializeField] protected Texture mTexture;

    public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }

    public override float alpha { get { return mColor.a; } set { var c = mColor; c.a = value; color = c; } }

    public Pivot pivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public int width { get { return mWidth; } set { if (mWidth != value) { mWidth = Mathf.Max(value, 2); MarkAsChanged(); } } }

    public int height { get { return mHeight; } set { if (mHeight != value) { mHeight = Mathf.Max(value, 2); MarkAsChanged(); } } }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>The part of the widget drawn, as fractions of its rectangle (left, bottom, right, top).</summary>
    public Vector4 drawRegion { get { return mDrawRegion; } set { if (mDrawRegion != value) { mDrawRegion = value; MarkAsChanged(); } } }

    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    /// <summary>The drawn rectangle in local coordinates (left, bottom, right, top).</summary>
    public Vector4 drawingDimensions
    {
        get
        {
            var o = pivotOffset;
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new Vector4(Mathf.Lerp(x0, x1, mDrawRegion.x), Mathf.Lerp(y0, y1, mDrawRegion.y),
                Mathf.Lerp(x0, x1, mDrawRegion.z), Mathf.Lerp(y0, y1, mDrawRegion.w));
        }
    }

    /// <summary>The corners of the whole rectangle in local coordinates: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            var o = pivotOffset;
            float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            var c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>The lowest and highest coordinates of the world corners in the space of 'space' (the world's when null).</summary>
    internal void CornersIn(Transform space, out Vector3 min, out Vector3 max)
    {
        min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (var c in worldCorners)
        {
            var p = space != null ? space.InverseTransformPoint(c) : c;
            min = Vector3.Min(min, p);
            max = Vector3.Max(max, p);
        }
    }

    public virtual Material material { get { return mMaterial; } set { mMaterial = value; MarkAsChanged(); } }

    public virtual Texture mainTexture
    {
        get { return mTexture != null ? mTexture : mMaterial != null ? mMaterial.mainTexture : null; }
        set { mTexture = value; MarkAsChanged(); }
    }

    /// <summary>The panel that draws this widget.</summary>
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    /// <summary>Drawn now: enabled, active, not fully transparent and inside its panel's clip region.</summary>
    public bool isVisible
    {
        get
        {
            if (!enabled || !gameObject.activeInHierarchy || finalAlpha < 0.001f) return false;
            var p = panel;
            return p == null || p.IsVisible(this);
        }
    }

    public void Invalidate(bool includeChildren) { MarkAsChanged(); }

    /// <summary>Marks the widget for a redraw; nothing is drawn here.</summary>
    public virtual void MarkAsChanged() { }

    /// <summary>Sizes the widget to its art; art is blank here, so only sprites with known sizes change.</summary>
    public virtual void MakePixelPerfect()
    {
        var p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
    }

    protected override void OnAnchor()
    {
        var space = transform.parent;
        var pos = transform.localPosition;
        var o = pivotOffset;
        float left = pos.x - o.x * mWidth, bottom = pos.y - o.y * mHeight;
        float right = left + mWidth, top = bottom + mHeight;
        if (leftAnchor.target) left = AnchorSide(leftAnchor, space, true);
        if (rightAnchor.target) right = AnchorSide(rightAnchor, space, true);
        if (bottomAnchor.target) bottom = AnchorSide(bottomAnchor, space, false);
        if (topAnchor.target) top = AnchorSide(topAnchor, space, false);
        int w = Mathf.Max(2, Mathf.RoundToInt(right - left)), h = Mathf.Max(2, Mathf.RoundToInt(top - bottom));
        var np = new Vector3(left + o.x * w, bottom + o.y * h, pos.z);
        if (np != pos) transform.localPosition = np;
        width = w;
        height = h;
    }
}
