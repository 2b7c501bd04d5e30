/*
 * Draws the scroll bar's foreground so the thumb never gets smaller than minBarSize_ of the track,
 * and falls back to the base update when there is no foreground widget.
 */
using UnityEngine;
 
public class AdvancedUIScrollBar : UIScrollBar 
{
    public float minBarSize_ = 0.1f;
    public override void ForceUpdate ()
    {
        if (mFG != null)
        {
            mIsDirty = false;
            // Half the bar length, kept between minBarSize_ and 1. For example, mSize 0.05 with a
            // minimum of 0.1 gives 0.05, so value 0.5 gives the region 0.45 to 0.55.
            float mSize_cl = Mathf.Clamp01(Mathf.Max(mSize, minBarSize_)) * 0.5f;
            float center = Mathf.Lerp(mSize_cl, 1f - mSize_cl, value);
            
            float min = center - mSize_cl;
            float max = center + mSize_cl;
           
            if (isHorizontal)
            {
                mFG.drawRegion = isInverted ? new Vector4(1f - max, 0f, 1f - min, 1f) : new Vector4(min, 0f, max, 1f);
            }
            else
            {
                mFG.drawRegion = isInverted ? new Vector4(0f, 1f - max, 1f, 1f - min) : new Vector4(0f, min, 1f, max);
            }

            if (thumb != null)
            {
                Vector4 corners = mFG.drawingDimensions;
                
                // Calculate the center point
                Vector3 center2 = new Vector3(Mathf.Lerp(corners.x, corners.z, 0.5f), Mathf.Lerp(corners.y, corners.w, 0.5f));
                
                SetThumbPosition(mFG.cachedTransform.TransformPoint(center2));
            }
        }
        else
        {
            base.ForceUpdate();
        }
    }
}
