/*
 * Clones an arrow and hangs it above the drag item whose prefab id matches, and hides it on
 * Destroy instead of destroying it.
 */
using UnityEngine;

public class FUIObjectDragItem : FUIObject
{
    public FUIObjectDragItem(int prefabId, GameObject goArrow)
    {
        GameObject arrowPrefab = goArrow;
        gameObject = UnityEngine.Object.Instantiate(arrowPrefab) as GameObject;
        gameObject.transform.parent = arrowPrefab.transform.parent;
        gameObject.transform.localScale = arrowPrefab.transform.localScale;

        GameObject parentGO = DragContainer.Instance.FindDragItemByPrefabId(prefabId).gameObject;
        // Reparented from the arrow's parent to the matching drag item.
        gameObject.transform.parent = parentGO.transform;
        // The arrow sits 95 units above the drag item's local origin.
        gameObject.transform.localPosition = new Vector3(0f, 95f);
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Destroy()
    {
        // Only deactivated; the clone stays attached to the drag item.
        NGUITools.SetActive(gameObject, false);
    }
}
