/*
 * Two animation behaviours built on AnimationInfoComponent. The first crossfades into its
 * animation and leaves the cat's current state once the clip stops. The second borrows a clew from
 * a shared pool on enter, attaches it under the cat's clew root, and returns it on exit.
 */
using UnityEngine;

public class LazyHitAnimationInfo : AnimationInfoComponent
{
    public ColliderEventGenerator hitBox;

    public override void OnEnter(CatController cat)
    {
        cat.catAnimation.CrossFade(this.animationName, 0.2f);
    }

    public override void OnUpdate(CatController cat)
    {
        // Checked every update, so the state ends on the first frame after the clip stops playing.
        if (!cat.catAnimation.IsPlaying(this.animationName))
            cat.ExitCurrentState();
    }
}

public class PlayWithClewAnimationInfo : AnimationInfoComponent
{
    private CatClew _clew;

    public override void OnEnter(CatControllerNew cat)
    {
        _clew = CatClew.GetFreeClew();
        _clew.transform.parent = cat.goClewRoot.transform;
        _clew.transform.localScale = Vector3.one;
        NGUITools.SetActive(cat.goClewRoot, true);
        cat.goClewRoot.animation.Play(this.additionalAnimation);
        // Makes the first Rigidbody found under the clew root kinematic, so the animation moves it
        // and physics does not.
        cat.goClewRoot.GetComponentInChildren<Rigidbody>().isKinematic = true;
        base.OnEnter(cat);
    }

    public override void OnExit(CatControllerNew cat)
    {
        Debug.Log("PlayWithClewAnimationInfo::OnExit");
        // The null check plus the reset on the last line mean the clew goes back to the pool at
        // most once, even if OnExit runs twice or runs without OnEnter.
        if (_clew != null)
        {
            NGUITools.SetActive(cat.goClewRoot, false);
            // Detached from the cat before it is handed back to the pool.
            _clew.transform.parent = null;
            CatClew.ReturnClew(_clew);
            _clew = null;
        }
        base.OnExit(cat);
    }

}
