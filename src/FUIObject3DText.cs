/*
 * 3D-following UI copy whose first child UILabel receives localized text on Init, after base
 * activation.
 */
using UnityEngine;

public class FUIObject3DText : FUIObject3D
{
    private string _text;

    public FUIObject3DText(GameObject gameObjectToCopy, Vector3 worldPos, string text)
        : base(gameObjectToCopy, worldPos) {
        _text = text;
    }

    public FUIObject3DText(GameObject gameObjectToCopy, Transform followPoint, Vector3 offset, string text)
        : base(gameObjectToCopy, followPoint, offset) {
        _text = text;
    }

    public override void Init() {
        base.Init();

        // Text is applied here rather than in the constructors, and only if a UILabel exists.
        UILabel label = gameObject.GetComponentInChildren<UILabel>();
        if (label) {
            label.SetLocalizedText(_text);
        }
    }
}
