// Stand-in for NGUI's UIPanel: widgets' alpha, depth and clip region, and this game's show/hide fade state.
using UnityEngine;

public class UIPanel : UIRect
{
    /// <summary>This game's addition: whether GUIManager is fading the panel in or out.</summary>
    public enum PanelShowHideState { None, Show, Hide }

    public PanelShowHideState showHideState = PanelShowHideState.None;

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

    /// <summary>The clip rectangle before scrolling: centre x, centre y, width, height.</summary>
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    /// <summary>How far the content has been scrolled; the clip region moves by it.</summary>
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    /// <summary>The clip region as seen now (centre x, centre y, width, height); the screen when not clipping.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == UIDrawCall.Clipping.None)
            {
                var root = NGUITools.FindInParents<UIRoot>(gameObject);
                float h = root != null ? root.activeHeight : Screen.height;
                float w = Screen.height > 0 ? h * Screen.width / Screen.height : Screen.width;
                return new Vector4(mClipOffset.x, mClipOffset.y, w, h);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public float width { get { return finalClipRegion.z; } }
    public float height { get { return finalClipRegion.w; } }

    /// <summary>True if the widget's rectangle overlaps the clip region (always, when the panel does not clip).</summary>
    public bool IsVisible(UIWidget w)
    {
        if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
        var cr = finalClipRegion;
        float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
        Vector3 min, max;
        w.CornersIn(transform, out min, out max);
        return max.x > cr.x - hx && min.x < cr.x + hx && max.y > cr.y - hy && min.y < cr.y + hy;
    }

    /// <summary>How far content spanning min..max (panel-local) must move to fill the clip region, or to lie inside it when smaller.</summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        var cr = finalClipRegion;
        if (mClipping == UIDrawCall.Clipping.SoftClip) { cr.z -= mClipSoftness.x * 2f; cr.w -= mClipSoftness.y * 2f; }
        return new Vector3(Constrain(min.x, max.x, cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f),
            Constrain(min.y, max.y, cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f), 0f);
    }

    static float Constrain(float min, float max, float areaMin, float areaMax)
    {
        float extra = (max - min) - (areaMax - areaMin);
        if (extra > 0f) { areaMin -= extra; areaMax += extra; }
        float offset = 0f;
        if (min < areaMin) offset += areaMin - min;
        if (max > areaMax) offset -= max - areaMax;
        return offset;
    }
}
