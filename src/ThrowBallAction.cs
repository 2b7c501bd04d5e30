/*
 * Plays a cat kick clip together with a clew clip on the cat's clew root, then hands the clew over
 * to physics. Enter parents the given clew, or a free one, under the root and holds the root's
 * rigidbody kinematic. Once the clew clip stops, Update frees the body and launches it at the hit
 * box. A small handler subscribed in the constructor turns collisions into "hit" or
 * "attract_to_trendy" events on this action and may redirect the clew.
 */
using UnityEngine;

public class ThrowBallAction : CatSimpleAnimAction
{
  private GameObject _goClewRoot;
  private ColliderEventGenerator _ceh;
  private string _clewAnimName;
  private Rigidbody _rig;
  private float _forceFactor;

  /// <summary>
  /// The clew is kicked at ceh (a cat's hit box), or along -X without one. A hit raises "hit";
  /// with trendyAttractPoint and the trendy cat unlocked, the clew then bounces to it, and
  /// reaching it raises "attract_to_trendy".
  /// </summary>
  public ThrowBallAction(CatControllerNew cat, string animationName, string clewAnimName, CatClew clew = null, ColliderEventGenerator ceh = null, ColliderEventGenerator trendyAttractPoint = null, bool notInterruptible = false, float forceFactor = 20f)
    : base(cat, animationName, notInterruptible: notInterruptible)
  {
    _goClewRoot = cat.goClewRoot;
    _clewAnimName = clewAnimName;
    Clew = clew;
    _ceh = ceh;
    _forceFactor = forceFactor;
    // The handler keeps this action so it can read the rigidbody and Clew when events fire later.
    ThrowBallAction.ClewCollisionHandler handler = new ThrowBallAction.ClewCollisionHandler();
    handler.action = this;
    handler.trendyAttractPoint = trendyAttractPoint;
    if ((bool) ceh)
      ceh.OnCollisionEnterEvent += handler.OnCollisionEnter;
    if ((bool) trendyAttractPoint)
      trendyAttractPoint.OnTriggerEnterEvent += handler.OnTriggerEnter;
  }

  public CatClew Clew { get; set; }

  public override void Enter()
  {
    base.Enter();
    NGUITools.SetActive(_goClewRoot, true);
    if (!(bool) Clew)
      Clew = CatClew.GetFreeClew();
    Clew.transform.parent = _goClewRoot.transform;
    Clew.transform.localScale = Vector3.one;
    NGUITools.SetActive(Clew.gameObject, true);
    _goClewRoot.animation.Play(_clewAnimName);
    // The first rigidbody under the root is the body that is launched and matched in the collision
    // events.
    _rig = _goClewRoot.GetComponentInChildren<Rigidbody>();
    _rig.transform.parent = _goClewRoot.transform;
    _rig.isKinematic = true;
  }

  public override void Update()
  {
    base.Update();
    // isKinematic works as a launched flag: after the first launch it is false, so the launch runs
    // once per Enter.
    if (_goClewRoot.animation.IsPlaying(_clewAnimName) || !_rig.isKinematic)
      return;
    _rig.transform.parent = (Transform) null;
    _rig.isKinematic = false;
    _rig.velocity = Vector3.zero;
    _rig.angularVelocity = Vector3.zero;
    // Aims at the hit box, or straight along -X without one; e.g. a box 4 units to the left gives
    // (-1, 0, 0).
    Vector3 vector3 = _ceh != null ? _ceh.transform.position - _rig.transform.position : Vector3.left;
    // VelocityChange applies forceFactor as an instant speed change; applying it one radius above
    // the centre also adds spin.
    _rig.AddForceAtPosition(vector3.normalized * _forceFactor, _rig.transform.position + Vector3.up * (_rig.collider as SphereCollider).radius, ForceMode.VelocityChange);
    Cat.audioController.PlaySound("kick");
    if (!(bool) _ceh)
      return;
    // The hit box collider is enabled only at launch.
    _ceh.collider.enabled = true;
  }

  public override void Exit()
  {
    base.Exit();
    Cat.audioController.StopSound();
  }

  private sealed class ClewCollisionHandler
  {
    internal ColliderEventGenerator trendyAttractPoint;
    internal ThrowBallAction action;

    internal void OnCollisionEnter(Collision obj)
    {
      if (obj.rigidbody == action._rig)
        action.InvokeActionEvent(new CatActionEventsArgs("hit"));
      // The bounce replaces the clew's motion with a 5-unit velocity change toward the trendy
      // point, and only once the trendy cat item is unlocked.
      if (trendyAttractPoint != null && action.Clew.collider == obj.collider && ProgressUtil.Instance.IsCatItemUnlocked("trendy_cat"))
      {
        Vector3 direction = trendyAttractPoint.transform.position - action._rig.transform.position;
        action._rig.velocity = Vector3.zero;
        action._rig.angularVelocity = Vector3.zero;
        action._rig.AddForceAtPosition(direction.normalized * 5f, action._rig.transform.position + Vector3.up * (action._rig.collider as SphereCollider).radius, ForceMode.VelocityChange);
      }
    }

    internal void OnTriggerEnter(Collider obj)
    {
      if (obj.rigidbody == action._rig)
        action.InvokeActionEvent(new CatActionEventsArgs("attract_to_trendy"));
    }
  }
}
