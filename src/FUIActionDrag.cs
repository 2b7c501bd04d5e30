using UnityEngine;
using System.Collections;

/// <summary>
/// Completes its stage once the player has dragged an object of the given prefab from the
/// inventory and let it go within radius of the target position. The arrow over the target shows
/// for the length of the stage, and owner runs the check every frame.
/// </summary>
public class FUIActionDrag : FUIAction
{
    private int _prefabId;
    private Vector3 _targetPosition;
    private float _radius;
    private FUIObject3D _arrow;
    private MonoBehaviour _owner;
    private bool _isWaiting;

    public FUIActionDrag(int prefabId, Vector3 targetPosition, float radius, FUIObject3D arrow, MonoBehaviour owner)
    {
        _prefabId = prefabId;
        _targetPosition = targetPosition;
        _radius = radius;
        _arrow = arrow;
        _owner = owner;
        // The inventory item is the object the stage leaves enabled.
        gameObject = DragContainer.Instance.FindDragItemByPrefabId(prefabId).gameObject;
    }

    public override void Init()
    {
        _arrow.Init();
        _isWaiting = true;
        _owner.StartCoroutine(_WaitForDrop());
    }

    public override void Destroy()
    {
        _isWaiting = false;
        _arrow.Destroy();
    }

    private IEnumerator _WaitForDrop()
    {
        while (_isWaiting)
        {
            if (_IsDroppedOnTarget())
            {
                _isWaiting = false;
                stage.OnComplete();
                yield break;
            }
            yield return null;
        }
    }

    private bool _IsDroppedOnTarget()
    {
        // Nothing may be held any more: the object counts only once it has been let go.
        if (MovableObjectScript.occupied != null)
        {
            return false;
        }

        GameObject dropped = MovableObjectScript.LastOccupied;
        if (dropped == null)
        {
            return false;
        }

        MovableObjectScript mos = dropped.GetComponent<MovableObjectScript>();
        if (mos == null || mos.Item == null || mos.Item.prefabId != _prefabId)
        {
            return false;
        }

        // Objects move in the room plane, so the distance is measured on x and y.
        Vector2 offset = dropped.transform.position - _targetPosition;
        return offset.magnitude <= _radius;
    }
}
