/*
 * Contract for objects that take hit tests, clicks, drags and presses from CatInteractionScript.
 */
using UnityEngine;

public abstract class CatInteractiveObject : MonoBehaviour
{
    public abstract bool IsHit();

    public abstract void OnClick();

    public abstract void OnDrag(Vector2 delta);

    public abstract void OnPress(bool pressed);
}
