/*
 * Brings the cat back to a stored pose by building a three-step sequence in Enter for
 * CatMultiAction. First the cat moves off to local X -36 at its current height and depth. It is
 * then teleported and either walks to the stored pose from an entry point at Z 25, or, when
 * dropping, is placed 14 above the stored position and dropped onto it.
 */
using UnityEngine;

public class ReturnToDefaultPosAction : CatMultiAction
{
  private bool _isDropAction;
  private CatMoveMode _moveMode;
  private float _velocity;
  private float _fadeLength;
  private CatAction _currentAction;
  private ReturnToDefaultPosAction.ReturnToDefaultPosActionStage _currentStage;

  public ReturnToDefaultPosAction(CatControllerNew cat, Transform backupTransform, CatMoveMode moveMode = CatMoveMode.Run, float velocity = -1f, float fadeLength = 0.5f, bool isDropAction = false, bool notInterruptible = false)
    : base(cat, null, notInterruptible)
  {
    // Position and rotation are copied as values, so later moves of the transform have no effect
    // until SetBackupTransform is called again.
    SetBackupTransform(backupTransform);
    _moveMode = moveMode;
    _velocity = velocity;
    _fadeLength = fadeLength;
    _isDropAction = isDropAction;
  }

  public Vector3 BackUpPosition { get; private set; }

  public Quaternion BackUpRotation { get; private set; }

  public void SetBackupTransform(Transform tr)
  {
    BackUpPosition = tr.position;
    BackUpRotation = tr.rotation;
  }

  public override void Enter()
  {
    Vector3 position = Cat.transform.position;
    // Built in Enter so it starts from the cat's position at that moment; waiting when the path is
    // blocked is turned on.
    CatSimpleMoveAction catSimpleMoveAction1 = new CatSimpleMoveAction(Cat, new Vector3(-36f, position.y, position.z), Quaternion.identity, _moveMode, _velocity, false, _fadeLength, false, true, true);
    if (!_isDropAction)
    {
      // The entry X is shifted by 15 minus the stored Z; e.g. stored (5, 0, 10) gives an entry at
      // (10, 0, 25) with a yaw of -60.
      float offset = 15f - BackUpPosition.z;
      Vector3 localPosition = new Vector3(BackUpPosition.x + offset, BackUpPosition.y, 25f);
      CatTeleportAction catTeleportAction = new CatTeleportAction(Cat, localPosition, Quaternion.Euler(0.0f, -60f, 0.0f), 0.5f);
      CatSimpleMoveAction catSimpleMoveAction2 = new CatSimpleMoveAction(Cat, BackUpPosition, BackUpRotation, _moveMode, _velocity, false, _fadeLength, false, true, true);
      _actions = new CatAction[3]{ (CatAction) catSimpleMoveAction1, (CatAction) catTeleportAction, (CatAction) catSimpleMoveAction2 };
    }
    else
    {
      CatTeleportAction catTeleportAction = new CatTeleportAction(Cat, new Vector3(BackUpPosition.x, BackUpPosition.y + 14f, BackUpPosition.z), BackUpRotation, 0.5f);
      CatDropAction catDropAction = new CatDropAction(Cat, BackUpPosition);
      _actions = new CatAction[3]{ (CatAction) catSimpleMoveAction1, (CatAction) catTeleportAction, (CatAction) catDropAction };
    }
    // _actions is rebuilt on each Enter, before the base call runs.
    base.Enter();
  }

  private enum ReturnToDefaultPosActionStage
  {
    None,
    RemoveFromScreenRight
  }
}
