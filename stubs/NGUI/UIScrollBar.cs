// Stand-in for NGUI's UIScrollBar: a slider whose thumb spans 'barSize' of the bar; a scroll view keeps both in step with its content.
using UnityEngine;

public class UIScrollBar : UISlider
{
    [SerializeField] protected float mSize = 1f;

    /// <summary>The thumb's length as a fraction of the bar, 0..1.</summary>
    public float barSize
    {
        get { return mSize; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mSize == v) return;
            mSize = v;
            mIsDirty = true;
            ForceUpdate();
        }
    }

    /// <summary>Draws the thumb's span of the foreground: barSize long, placed by the value.</summary>
    public override void ForceUpdate()
    {
        if (mFG == null) { base.ForceUpdate(); return; }
        mIsDirty = false;
        float half = Mathf.Clamp01(mSize) * 0.5f;
        float centre = Mathf.Lerp(half, 1f - half, value);
        float lo = centre - half, hi = centre + half;
        if (isHorizontal) mFG.drawRegion = isInverted ? new Vector4(1f - hi, 0f, 1f - lo, 1f) : new Vector4(lo, 0f, hi, 1f);
        else mFG.drawRegion = isInverted ? new Vector4(0f, 1f - hi, 1f, 1f - lo) : new Vector4(0f, lo, 1f, hi);
        if (thumb != null)
        {
            var d = mFG.drawingDimensions;
            SetThumbPosition(mFG.cachedTransform.TransformPoint(new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f)));
        }
    }

    /// <summary>The value that centres the thumb on a local point.</summary>
    protected override float LocalToValue(Vector2 localPos)
    {
        if (mFG == null) return base.LocalToValue(localPos);
        float half = Mathf.Clamp01(mSize) * 0.5f;
        var c = mFG.localCorners;
        float a = isHorizontal ? c[0].x : c[0].y, b = isHorizontal ? c[2].x : c[2].y;
        float lo = Mathf.Lerp(a, b, half), hi = Mathf.Lerp(a, b, 1f - half);
        if (hi == lo) return value;
        float p = isHorizontal ? localPos.x : localPos.y;
        return isInverted ? (hi - p) / (hi - lo) : (p - lo) / (hi - lo);
    }
}
