/*
 * Tail variant of the drag. While dragging it plays random collider sounds, loops touch_tail_loop
 * once the start clip is over, and slides the cat along its own x axis toward the mouse instead of
 * using the left and right drag clips. A pull that puts the target more than one unit toward
 * negative x ends the drag by itself and sets _draggedRight; after that, OnDragEnd calls from
 * outside do nothing.
 */
#region

using UnityEngine;

#endregion
public class CatDragTailAction : CatDragAction
{
    /// <summary>
    /// Time.time after which the next sound may start; it is zero at first, so the first clip plays
    /// on the first Update.
    /// </summary>
    private float _nextClipPlayTime;
    private bool _draggedRight;

    public CatDragTailAction(CatControllerNew cat, CatTouchCollider touchCollider) : base(cat, touchCollider)
    {
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Update()
    {
        if (_stageCode == StageCode.Drag)
        {
            _PlaySound();
            _DragCat();

            // Animation sync ------------------------
            if (!Cat.catAnimation.IsPlaying(_GetStartAnimationName()))
            {
                Cat.catAnimation.Play("touch_tail_loop");
            }

            _prevPosition = Input.mousePosition;
            // --------------------------------------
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

    public override void OnDragEnd()
    {
        // Once the pull has ended the drag, the base handler has already run, so later calls are
        // skipped.
        if (!_draggedRight)
        {
            base.OnDragEnd();
        }
    }

    #region Private methods

    private void _DragCat()
    {
        Transform t = Cat.transform;
        Transform dragPoint = _touchCollider.dragPoint;
        // The mouse ray is cut with a plane facing z through the drag point, then shifted by the
        // cat-to-drag-point offset, so the grabbed point rather than the cat's origin follows the
        // cursor.
        Plane p = new Plane(Vector3.forward, dragPoint.position);
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);

        float rayDist;
        if (p.Raycast(r, out rayDist))
        {
            Vector3 dropPoint = r.GetPoint(rayDist);
            dropPoint += t.position - dragPoint.position;

            // Constraint on x
            float deltaX = dropPoint.x - t.position.x;
            // Only the world x difference is kept, laid along the cat's own rotated right axis.
            dropPoint = t.position + t.rotation*(Vector3.right*deltaX);

            Vector3 fixedTargetPosition = Cat.FixTargetPosition(dropPoint, false);
            Vector3 dir = t.position - fixedTargetPosition;

            // dir.x > 1 means the target lies more than one unit toward negative x, which ends the
            // drag. A target toward positive x and within 2.5 units in y plus z is approached with
            // a lerp of 3 * deltaTime per frame. Between 0 and 1 the cat stays where it is.
            if (dir.x > 1)
            {
                OnDragEnd();
                _draggedRight = true;
            }
            else if (dir.x < 0 && (Mathf.Abs(dir.y) + Mathf.Abs(dir.z)) < 2.5f)
            {
                t.position = Vector3.Lerp(t.position, fixedTargetPosition, 3f*Time.deltaTime);
            }
        }
    }

    private void _PlaySound()
    {
        if (_touchCollider.clipNames.Length > 0 && Time.time > _nextClipPlayTime)
        {
            // Picks a random clip and waits its length plus 0.05 s before the next one, so these
            // clips do not overlap; nothing plays when the list is empty.
            int clipIndex = Random.Range(0, _touchCollider.clipNames.Length);
            string clipName = _touchCollider.clipNames[clipIndex];
            _nextClipPlayTime = Time.time + Cat.audioController._GetClipLength(clipName) + 0.05f;
            Cat.audioController.PlaySound(clipName, false, _touchCollider.clipVolumeFactor, false);
        }
    }
    #endregion
}
