/*
 * Clones a template under the same parent with the same local scale, and sets optional localized
 * text when Init activates it.
 */
using UnityEngine;

public class FUIObjectCopy : FUIObject
{
    private string _text;

    public FUIObjectCopy(GameObject gameObjectToCopy, Vector3 offset, string text = "")
    {
        gameObject = UnityEngine.Object.Instantiate(gameObjectToCopy) as GameObject;
        gameObject.transform.parent = gameObjectToCopy.transform.parent;
        gameObject.transform.localScale = gameObjectToCopy.transform.localScale;
        // The offset becomes the absolute local position under the original's parent, not a shift
        // from the original.
        gameObject.transform.localPosition = offset;

        _text = text;
    }

    public override void Init()
    {
        base.Init();

        // An empty text leaves the label unchanged.
        if (!string.IsNullOrEmpty(_text))
        {
            UILabel label = gameObject.GetComponentInChildren<UILabel>();
            if (label)
            {
                label.SetLocalizedText(_text);
            }
        }
    }
}
