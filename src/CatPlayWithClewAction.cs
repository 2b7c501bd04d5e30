using UnityEngine;

/// <summary>
/// Экшн управления таскающегося вслед за курсором клубка
/// </summary>
public partial class CatPlayWithClewAction : CatSimpleAnimAction
{
    public CatClew Clew { get; set; }

    private GameObject _goClewRoot;
    private string _clewAnimName;
    private Rigidbody _rig;
    private bool _isClewPooled;

    /// <summary>
    /// Plays the cat's animation and clewAnimName on its clew root. Without a clew of its own the
    /// action takes one from the pool on Enter and returns it on Exit.
    /// </summary>
    public CatPlayWithClewAction(CatControllerNew cat, string animationName, string clewAnimName, CatClew clew, bool notInterruptible, string clipName, float clipDelay, float clipVolumeFactor, bool clipLooped, string backgroundMusicClipName, bool bgClipLooped)
        : base(cat, animationName, notInterruptible: notInterruptible, clipName: clipName, clipDelay: clipDelay, clipVolumeFactor: clipVolumeFactor, clipLooped: clipLooped, backgroundMusicClipName: backgroundMusicClipName, bgClipLooped: bgClipLooped)
    {
        _goClewRoot = cat.goClewRoot;
        _clewAnimName = clewAnimName;
        Clew = clew;
        _isClewPooled = !clew;
    }

    #region Overrides of CatAction
    public override void Enter()
    {
        base.Enter();

        NGUITools.SetActive(_goClewRoot, true);
        // A clew already assigned is reused; otherwise one is taken from the pool.
        if (!Clew)
        {
            Clew = CatClew.GetFreeClew();
        }
        Clew.transform.parent = _goClewRoot.transform;
        _goClewRoot.animation.Play(_clewAnimName);

        if (!_rig)
        {
            _rig = _goClewRoot.GetComponentInChildren<Rigidbody>();
        }
        // The rigidbody is kept under the root and made kinematic, so the root animation drives
        // it.
        _rig.transform.parent = _goClewRoot.transform;
        _rig.isKinematic = true;
    }

    public override void Exit()
    {
        base.Exit();

        // The clew is detached first so deactivating the root does not deactivate it too.
        Clew.transform.parent = null;
        NGUITools.SetActive(_goClewRoot, false);

        // Only pooled clews are returned and cleared; any other clew stays assigned for the next
        // Enter.
        if (_isClewPooled)
        {
            CatClew.ReturnClew(Clew);
            Clew = null;
        }
    }
    #endregion
}
