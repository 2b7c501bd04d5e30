/*
 * Base wrapper for a tutorial object: Init activates its GameObject, Hide deactivates it, and
 * Destroy destroys it immediately.
 */
using UnityEngine;

public class FUIObject
{
    public GameObject gameObject;

    public FUIObject()
    {
    }

    public FUIObject(GameObject go)
    {
        gameObject = go;
    }

    public virtual void Init()
    {
        NGUITools.SetActive(gameObject, true);
    }

    public virtual void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public virtual void Destroy()
    {
        UnityEngine.Object.DestroyImmediate(gameObject);
    }
}
