// Stand-in for NGUI's NGUITools: activation helpers, child and widget creation, parent lookup.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Activates or deactivates an object; an object whose children are all off turns them on too, as in Unity 3.5.</summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (!go) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
    }

    public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

    public static bool GetActive(Behaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        if (parent != null) Attach(go.transform, parent);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)Object.Instantiate(prefab);
        if (parent != null) Attach(go.transform, parent);
        return go;
    }

    static void Attach(Transform t, GameObject parent)
    {
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        t.gameObject.layer = parent.layer;
    }

    /// <summary>A new child object holding a widget of type T, 100 by 100, drawn above its new siblings.</summary>
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = int.MinValue;
        foreach (var w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth);
        var child = AddChild(go);
        var name = typeof(T).Name;
        child.name = name.StartsWith("UI") ? name.Substring(2) : name;
        var widget = child.AddComponent<T>();
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth == int.MinValue ? 0 : depth + 1;
        return widget;
    }

    /// <summary>The first T on the object or one of its parents, active or not.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            var c = t.gameObject.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}
