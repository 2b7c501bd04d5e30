// Stand-in for NGUI's UISlider: a progress bar that a press or drag on it sets to the pointer's place.
using UnityEngine;

public class UISlider : UIProgressBar
{
    protected void OnPress(bool isPressed)
    {
        if (isPressed && enabled) SetFromPointer(Vector2.zero);
    }

    protected void OnDrag(Vector2 delta)
    {
        if (enabled) SetFromPointer(delta);
    }

    /// <summary>Through the UI camera, the value under the pointer; with no camera, the delta moved along the bar's widget.</summary>
    void SetFromPointer(Vector2 delta)
    {
        var touch = UICamera.currentTouch;
        var cam = UICamera.currentCamera;
        if (touch != null && cam != null)
        {
            value = ScreenToValue(touch.pos, cam);
            return;
        }
        var w = mFG != null ? mFG : mBG;
        if (w == null || delta == Vector2.zero) return;
        float d = isHorizontal ? delta.x / Mathf.Max(1, w.width) : delta.y / Mathf.Max(1, w.height);
        value += isInverted ? -d : d;
    }
}
