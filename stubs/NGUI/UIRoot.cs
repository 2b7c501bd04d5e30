// Stand-in for NGUI's UIRoot: the top of a UI; it scales its children so that one unit is one pixel of its active height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>The height of the UI in its own units: the manual height when fixed, else the screen's height within the limits.</summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.FixedSize) return manualHeight;
            int h = Mathf.Max(2, Screen.height);
            return Mathf.Clamp(h, minimumHeight, maximumHeight);
        }
    }

    void Start() { UpdateScale(); }

    void Update() { UpdateScale(); }

    void UpdateScale()
    {
        float size = 2f / activeHeight;
        if (transform.localScale != new Vector3(size, size, size)) transform.localScale = new Vector3(size, size, size);
    }
}
