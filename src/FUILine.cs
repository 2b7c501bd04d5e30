/*
 * Makes a copy of a template line object and later hands two endpoints, each with a transform, a
 * 2D flag and an offset, to the GUILine found in that copy. The constructor only stores them, so
 * Init must run before the GUILine has any endpoint.
 */
using UnityEngine;

public class FUILine : FUIObject
{
    private Transform _transform1;
    private bool _is1Object2D;
    private Vector3 _offset1;
    private Transform _transform2;
    private bool _is2Object2D;
    private Vector3 _offset2;

    public FUILine(GameObject gameObjectToCopy, Transform transform1, bool is1Object2D, Vector2 offset1, Transform transform2, bool is2Object2D, Vector2 offset2)
    {
        gameObject = Object.Instantiate(gameObjectToCopy) as GameObject;
        // The copy takes the template's parent and scale so it sits in the same hierarchy, then is
        // placed at the parent's origin.
        gameObject.transform.parent = gameObjectToCopy.transform.parent;
        gameObject.transform.localScale = gameObjectToCopy.transform.localScale;
        gameObject.transform.localPosition = Vector3.zero;
        _transform1 = transform1;
        _is1Object2D = is1Object2D;
        // The Vector2 offsets widen to Vector3 with z set to 0.
        _offset1 = offset1;
        _transform2 = transform2;
        _is2Object2D = is2Object2D;
        _offset2 = offset2;
    }

    public override void Init()
    {
        base.Init();
        GUILine guiLine = gameObject.GetComponentInChildren<GUILine>();
        guiLine.transform1 = _transform1;
        guiLine.is1Object2D = _is1Object2D;
        guiLine.offset1 = _offset1;
        guiLine.transform2 = _transform2;
        guiLine.is2Object2D = _is2Object2D;
        guiLine.offset2 = _offset2;
    }
}
