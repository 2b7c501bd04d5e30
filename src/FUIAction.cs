using UnityEngine;

/// <summary>
/// What a tutorial stage waits for. The stage sets itself as stage and calls Init on entry and
/// Destroy on exit; the action calls stage.OnComplete when it is done. gameObject is the object
/// the player must use, which the stage leaves unlocked.
/// </summary>
public abstract class FUIAction
{
    public GameObject gameObject;
    public FUIStage stage;

    public abstract void Init();

    public abstract void Destroy();
}
