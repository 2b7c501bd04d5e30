/*
 * Drags the cat by its tail. Each Drag-stage frame plays throttled tail sounds, moves the cat
 * toward +X along its right axis, and plays the left animation. The drag ends in a drop when the
 * target moves back toward -X by more than a unit or rises more than two units, and the drop
 * reverses the left animation.
 */
using System;
using UnityEngine;

public class CatDragTailAction2 : CatDragAction2 {
    /// <summary>
    /// Passed to the animation controller to decide whether the tail animation counts as playing
    /// for sound purposes.
    /// </summary>
    private const float TAIL_SOUND_START_TIME = 0.6f;

    /// <summary>
    /// The earliest Time.time at which the next clip may start. It is not reset in Enter, so a clip
    /// from an earlier drag still blocks until it ends.
    /// </summary>
    private float _nextClipPlayTime;
    private bool _draggedRight;

    public CatDragTailAction2(CatControllerNew cat, string name, CatTouchCollider touchCollider, TouchMoveType move = TouchMoveType.All, string typeLower = null)
        : base(cat, name, touchCollider, move, typeLower, false)
    {
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Update()
    {

        // Logged every frame, in every stage.
        Cat.catAnimationController.LogTailAnimationStates();

        if (_stageCode == StageCode.Drag)
        {

            _PlaySound();

            _DragCat();

            Cat.catAnimationController.PlayAnimLeft();

            float deltaX = Input.mousePosition.x - _prevPosition.x;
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

    protected override void _DragCat()
    {
        Transform catTransform = Cat.transform;
        Transform dragPoint = _touchCollider.dragPoint;

        Plane targetPlane = new Plane(Vector3.forward, dragPoint.position);
        Ray targetRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        float distance;
        if (targetPlane.Raycast(targetRay, out distance))
        {
            Vector3 worldPos = targetRay.GetPoint(distance);
            var localDragPoint = catTransform.position - dragPoint.position;
            worldPos += localDragPoint;
            // Taken before the X projection, so the vertical check below sees the full pointer
            // offset.
            var fromTargetToCurrentPosition = worldPos - catTransform.position;
            float localCatX = worldPos.x - catTransform.position.x;
            worldPos = catTransform.position + catTransform.rotation * (Vector3.right * localCatX);
            Vector3 targetCatPosition = Cat.FixTargetPosition(worldPos);
            Vector3 diff = catTransform.position - targetCatPosition;
            // A drop happens when the target is over one unit toward -X, or the grabbed point sits
            // more than 2 units above the cat.
            if (diff.x > 1.0f || fromTargetToCurrentPosition.y > 2)
            {
                _StartDrop();
                return;
            }

            // Mirrors the paw-right drag: it moves only toward +X, with |dy| < 1 and |dz| < 1.7
            // times |dx|.
            if (diff.x < 0 && Mathf.Abs(diff.y) < 1 && Mathf.Abs(diff.z) < 1.7f * Mathf.Abs(diff.x))
            {
                catTransform.position = Vector3.Lerp(catTransform.position, targetCatPosition, 3.6f * Time.deltaTime);
            }
        }
    }

    protected override void _PlayDropAnimation()
    {
        Cat.catAnimationController.ReverseAnimLeft();
    }

    private void _PlaySound()
    {
        bool isTailAnimationPlaying = Cat.catAnimationController.IsTailAnimationPlaying(TAIL_SOUND_START_TIME);
        // The length check keeps the random index valid. The time and animation checks stop clips
        // from overlapping.
        if (_touchCollider.clipNames.Length > 0 && Time.time > _nextClipPlayTime && isTailAnimationPlaying)
        {
            // The integer Random.Range excludes its upper bound, so any index can be picked.
            string clipName = _touchCollider.clipNames[UnityEngine.Random.Range(0, _touchCollider.clipNames.Length)];
            // Example: a 1.2 s clip started at 10.0 blocks the next one until 11.25.
            _nextClipPlayTime = Time.time + Cat.audioController._GetClipLength(clipName) + 0.05f;
            Cat.audioController.PlaySound(clipName, false, _touchCollider.clipVolumeFactor);
        }
    }
}
