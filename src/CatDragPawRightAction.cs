/*
 * A paw drag that slides the cat along its right axis while in the Drag stage. An extra transition
 * hands over to the paw-up state when no body collider is under the pointer and the offset lies in
 * the wedge between 0.27x and 1.73x. That wedge is non-empty only for positive x; for example, x =
 * 1 allows y from 0.27 to 1.73.
 */
using UnityEngine;

public class CatDragPawRightAction : CatDragAction2
{
    private bool _draggedLeft;

    public CatDragPawRightAction(CatControllerNew cat, string name, CatTouchCollider touchCollider, TouchMoveType move = TouchMoveType.All, string typeLower = null)
        : base(cat, name, touchCollider, move, typeLower, false)
    {
        _reverseEndAnim = true;
        // Registered after the base constructor's completion transition, so completion is checked
        // first.
        AddNewTransition(delegate(CatTouchComplexAction ctca)
        {
            if (_stageCode == StageCode.Drag)
            {
                if (!ctca.IsBodyCollidersHitted())
                {
                    float yUpLimit = 1.73f * ctca.RelativeOffset.x;
                    float yDownLimit = 0.27f * ctca.RelativeOffset.x;
                    if (ctca.RelativeOffset.y > 0.0f)
                    {
                        if (ctca.RelativeOffset.y >= yDownLimit && ctca.RelativeOffset.y <= yUpLimit)
                        {
                            if (ctca.RelativeDelta.x > 0.0f || ctca.RelativeOffset.y > 0.0f)
                            {
                                return TOUCH_PAW_UP;
                            }
                        }
                    }
                }
            }
            return null;
        });
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Update()
    {
        if (_stageCode == StageCode.Drag)
        {
            _DragCat();
            float deltaX = Input.mousePosition.x - _prevPosition.x;
            // Stores the pointer for the next frame in the base class's _prevPosition.
            _prevPosition = Input.mousePosition;
        }

        if (_stageCode == StageCode.InterruptDrag)
        {
            _InterruptDrag();
        }
    }

    public override bool IsCompleted()
    {
        return base.IsCompleted();
    }

    public override void Exit()
    {
        base.Exit();
    }

    private void _DragCat()
    {
        Transform catTransform = Cat.transform;
        Transform dragPoint = _touchCollider.dragPoint;

        // Same projection as the other drag actions. The pointer is cast onto a plane through the
        // drag point, shifted by the cat-to-drag-point offset, and reduced to an X move along the
        // cat's right axis.
        Plane targetPlane = new Plane(Vector3.forward, dragPoint.position);
        Ray targetRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        float distance;
        if (targetPlane.Raycast(targetRay, out distance))
        {
            Vector3 worldPos = targetRay.GetPoint(distance);
            var localDragPoint = catTransform.position - dragPoint.position;
            worldPos += localDragPoint;
            float localCatX = worldPos.x - catTransform.position.x;
            worldPos = catTransform.position + catTransform.rotation * (Vector3.right * localCatX);
            Vector3 targetCatPosition = Cat.FixTargetPosition(worldPos);
            Vector3 diff = catTransform.position - targetCatPosition;
            // A target more than one unit toward +X drops the cat.
            if (diff.x < -1.0f)
            {
                _StartDrop();
                return;
            }

            // Moves only toward -X, and only while |dy| + |dz| stays under 2.5. Each frame it
            // closes 3.0*deltaTime of the gap.
            if (diff.x > 0 && Mathf.Abs(diff.y) + Mathf.Abs(diff.z) < 2.5f)
            {
                catTransform.position = Vector3.Lerp(catTransform.position, targetCatPosition, 3.0f * Time.deltaTime);
            }
        }
    }
}
