// Stand-in for NGUI's SpringPanel: eases a scroll view's panel to a local position, moving its clip region with it.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>Starts (or retargets) the spring of the panel on go.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        var t = transform;
        var before = t.localPosition;
        // NGUI's spring: a millisecond-step lerp towards the target, 0.001 * strength per millisecond.
        int ms = Mathf.RoundToInt(Mathf.Min(Time.unscaledDeltaTime, 1f) * 1000f);
        float k = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
        var after = Vector3.Lerp(before, target, k);
        bool done = (target - after).sqrMagnitude < 0.01f;
        if (done) after = target;
        t.localPosition = after;
        var offset = after - before;
        var panel = GetComponent<UIPanel>();
        var co = panel.clipOffset;
        co.x -= offset.x;
        co.y -= offset.y;
        panel.clipOffset = co;
        var sv = GetComponent<UIScrollView>();
        if (sv != null) sv.UpdateScrollbars(false);
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}
