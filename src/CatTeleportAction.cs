/*
 * Sets the cat at a fixed local position and world rotation at once in Enter, then keeps the
 * action running for the given duration so that a following step waits. The way-point constructor
 * converts the world position to local space with _LocalPoint, and Update does nothing.
 */
using UnityEngine;

public class CatTeleportAction : CatAction
{
  private Vector3 _targetPosition;
  private Quaternion _targetRotation;
  private float _duration;
  private float _endTime;

  public CatTeleportAction(CatControllerNew cat, Vector3 targetPosition, Quaternion targetRoation, float duration)
    : base(cat, false, true)
  {
    _targetPosition = targetPosition;
    _targetRotation = targetRoation;
    _duration = duration;
  }

  public CatTeleportAction(CatControllerNew cat, Transform wayPoint, float duration)
    : this(cat, _LocalPoint(cat, wayPoint.position), wayPoint.rotation, duration)
  {
  }

  public override void Enter()
  {
    base.Enter();
    _endTime = Time.time + _duration;
    Cat.transform.localPosition = _targetPosition;
    Cat.transform.rotation = _targetRotation;
  }

  public override bool IsCompleted()
  {
    return (double) Time.time > _endTime;
  }

  public override void Update()
  {
  }
}
