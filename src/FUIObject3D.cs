/*
 * Clones a UI template next to the original, places it at the screen spot of a world point, and
 * can attach GUIFollow3D so it keeps tracking that point or a transform.
 */
using UnityEngine;

public class FUIObject3D : FUIObject
{
    public FUIObject3D(GameObject gameObjectToCopy, Vector3 worldPos, bool follow = true)
    {
        gameObject = UnityEngine.Object.Instantiate(gameObjectToCopy) as GameObject;
        gameObject.transform.parent = gameObjectToCopy.transform.parent;
        gameObject.transform.localScale = gameObjectToCopy.transform.localScale;
        // Example: worldPos (1, 3, 0) is converted by CalcScreenPosition and used as the local
        // position under the template's parent.
        gameObject.transform.localPosition = (Vector3)FUILoader.Instance.CalcScreenPosition(worldPos);
        if (follow)
        {
            GUIFollow3D follow3D = gameObject.AddComponent<GUIFollow3D>();
            follow3D.offset = worldPos;
        }
    }

    /// <summary>
    /// First placed at followPoint.position + offset without following, then given a GUIFollow3D
    /// bound to followPoint with the bare offset.
    /// </summary>
    public FUIObject3D(GameObject gameObjectToCopy, Transform followPoint, Vector3 offset)
        : this(gameObjectToCopy, followPoint.position + offset, false)
    {
        GUIFollow3D follow3D = gameObject.AddComponent<GUIFollow3D>();
        follow3D.followPoint = followPoint;
        follow3D.offset = offset;
    }
}
