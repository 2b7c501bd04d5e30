/*
 * Loops a sleep clip while a clew is dropped from above onto the cat. The sleep ends at the base
 * duration, or as soon as the clew collides with one of the cat's ColliderEventGenerators. The
 * constructor subscribes to each generator once; Enter makes their colliders solid so the clew can
 * hit them, and Exit turns them back into triggers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LazySleepAction : CatLoopAnimAction
{
  private bool _isClewHitCat;
  private CatClew _interactiveClew;
  private List<ColliderEventGenerator> _cehs;

  /// <summary>
  /// The sleep ends early when interactiveClew hits one of the cat's ColliderEventGenerators.
  /// </summary>
  public LazySleepAction(CatControllerNew cat, string animationName, float duration, CatClew interactiveClew, bool notInterruptible, string clipName, float clipDelay, float clipVolumeFactor, bool clipLooped)
    : base(cat, animationName, duration, notInterruptible: notInterruptible, clipName: clipName, clipDelay: clipDelay, clipVolumeFactor: clipVolumeFactor, clipLooped: clipLooped)
  {
    _interactiveClew = interactiveClew;
    _cehs = new List<ColliderEventGenerator>(cat.GetComponentsInChildren<ColliderEventGenerator>());
    _cehs.ForEach(_SubscribeClewHit);
  }

  public override void Enter()
  {
    base.Enter();
    _isClewHitCat = false;
    // Velocities are cleared only on a non-kinematic body, so earlier motion does not carry into
    // the drop.
    if ((bool) _interactiveClew.rigidbody && !_interactiveClew.rigidbody.isKinematic)
    {
      _interactiveClew.rigidbody.velocity = Vector3.zero;
      _interactiveClew.rigidbody.angularVelocity = Vector3.zero;
    }
    // Places the clew 20 above its lowest Y, at X -6.7, on its drag plane Z.
    _interactiveClew.transform.position = new Vector3(-6.7f, _interactiveClew.minY + 20f, _interactiveClew.dragZ);
    _interactiveClew.interactive = true;
    _interactiveClew.isJumping = true;
    _cehs.ForEach((Action<ColliderEventGenerator>) (x => x.collider.isTrigger = false));
  }

  public override bool IsCompleted()
  {
    if (!_isClewHitCat)
      return base.IsCompleted();
    return true;
  }

  public override void Exit()
  {
    base.Exit();
    _interactiveClew.interactive = false;
    _interactiveClew.isJumping = false;
    _cehs.ForEach((Action<ColliderEventGenerator>) (x => x.collider.isTrigger = true));
  }

  private void _SubscribeClewHit(ColliderEventGenerator x)
  {
    // Only this clew's own collider ends the sleep and plays the kick sound.
    x.OnCollisionEnterEvent += (Action<Collision>) (obj =>
    {
      if (obj.collider != _interactiveClew.collider)
        return;
      _isClewHitCat = true;
      Cat.audioController.PlaySound("kick");
    });
  }
}
