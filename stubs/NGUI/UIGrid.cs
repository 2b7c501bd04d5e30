// Stand-in for NGUI's UIGrid: lays its children out in cells, row by row (or column by column), on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Cells per row (or column); 0 puts all in one line.</summary>
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Children are placed in the order of their names rather than of the hierarchy.</summary>
    public bool sorted;
    public bool hideInactive = true;
    public OnReposition onReposition;

    [System.NonSerialized] bool mStarted;
    [System.NonSerialized] bool mReposition;

    /// <summary>Asks for a reposition at the next Update.</summary>
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    void Start()
    {
        mStarted = true;
        Reposition();
    }

    void Update()
    {
        if (mReposition) Reposition();
    }

    /// <summary>Places the children in cells cellWidth by cellHeight from the grid's origin, then calls onReposition.</summary>
    public void Reposition()
    {
        if (!mStarted) { mReposition = true; return; }
        mReposition = false;
        var children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) children.Add(t);
        }
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (var t in children)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
        if (onReposition != null) onReposition();
    }
}
