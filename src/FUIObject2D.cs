/*
 * Wraps the object referenced by the FUIReferer under goFollow; Destroy only deactivates it, so
 * the referenced object remains.
 */
using UnityEngine;

public class FUIObject2D : FUIObject
{

    private Vector3 _offset;

    public FUIObject2D(GameObject goFollow)
    {
        gameObject = goFollow.GetComponentInChildren<FUIReferer>().fuiObject;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Destroy()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
