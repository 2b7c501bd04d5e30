/*
 * Puts one HallCat into the hall scene as a live cat. CreateCatController takes a pooled cat of
 * the right model, dresses it, places it at StartOffset, limits its root height, and sets up
 * touch, dragging, running away and, for cats with a profile, a name and avatar badge.
 * LoadRandomAction then gives it either a walk across the hall or a cached idle action.
 * ReturnCatController saves its x position and sends it back to the pool. The avatar image loads
 * asynchronously and is applied once both the image and a cat exist, so LoadAvatar and
 * CreateCatController can run in either order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hall cat MB.
/// </summary>
public class HallCatMB : MonoBehaviour {
    /// <summary>
    /// Null whenever no pooled cat is held; each action method checks it first.
    /// </summary>
    public CatControllerNew Cat;

    public UserProfile Profile {
        get {
            return CatInfo.Profile;
        }
    }

    /// <summary>
    /// Must be set before CreateCatController runs or Profile is read, since both use it without a
    /// null check.
    /// </summary>
    public HallCat CatInfo {
		get; set;
	}

    public bool IsMoving { get; private set; }

    public Vector3 StartOffset;

    public float floorOffset;

    /// <summary>
    /// Cats without a profile get no avatar. The callback keeps the texture, so a cat created later
    /// still picks it up.
    /// </summary>
    public void LoadAvatar() {
        if (Profile != null) {
            Profile.GetImage(this, texture => {
                _avatarTexture = texture;
                _ChangeAvatarTexture();
            });
        }
    }

    public CatControllerNew CreateCatController()
    {
        // The model key is turned into a model id, and that id chooses which pool the cat comes
        // from.
        string catModelId = CatCustomizationKit.Instance.GetCatModelFixed(CatInfo.CatModelKey).ModelId;

        CatControllerNew cc = HallSceneScript.Instance.catPooler.GetPooledCat(catModelId);

        CatCustomizer catCustomizer = cc.GetComponent<CatCustomizer>();
        catCustomizer.Customize(CatInfo.CatSkinKey, CatInfo.CatAccessoryKeys);

        Transform tr = cc.GetComponent<Transform>();
        tr.parent = transform;
        tr.localPosition = StartOffset;
        tr.localScale = Vector3.one * 1.2f;

        Cat = cc.GetComponent<CatControllerNew>();
        Cat.touchEnabled = true;

        Cat.minRootY = floorOffset;
        // The cat's root can rise at most 11 units above floorOffset.
        Cat.maxRootY = floorOffset + 11;

        Cat.dragSystem = HallSceneScript.Instance.dragSystem;        

        // Running away sends the cat to the opposite side: from x >= 0 it goes to a random x
        // between -24 and -6, otherwise to one between 6 and 24.
        Cat.GetRunawayAction = () => _GetCircleMoveAction(Cat, true, Cat.transform.localPosition.x >= 0 ? UnityEngine.Random.Range(-24f, -6f) : UnityEngine.Random.Range(6f, 24f));

        Cat.audioController.globalCatVolumeScale = catVolumeScale;
        Cat.mobCollider.enabled = true;

        if (Profile != null) {
            // The badge is made only once and stays on the pooled cat, so a reused cat keeps the
            // badge it already has.
            if (!Cat.goCatAvatar) {
                GameObject avatar = Instantiate(Resources.Load("GUI/HallAvatar")) as GameObject;
                avatar.transform.parent = Cat.transform;
                avatar.transform.localPosition = Vector3.zero;
                Cat.goCatAvatar = avatar;
            }

            UIPanel panel = Cat.goCatAvatar.GetComponent<UIPanel>();
            panel.depth = avatarDepth;
        }

        if (_avatarTexture != null) {
            _ChangeAvatarTexture();
        }

        ChangeName();

        return Cat;
    }

    public void ReturnCatController() {
        if (Cat) {
            // Saves the cat's last x, so the next cat made from this slot starts at that
            // horizontal spot.
            StartOffset = new Vector3(Cat.transform.position.x, StartOffset.y, StartOffset.z);
            Cat.EnterIdleAction();
            Cat.catAnimation.gameObject.SampleAnimation(Cat.catAnimation.GetClip(CatTouchAnimations.Idle), 0);
            HallSceneScript.Instance.catPooler.ReturnPooledCat(Cat);
            Cat.transform.parent = null;
            Cat = null;
            // The idle list was built for this cat's model, so it is dropped and rebuilt for the
            // next cat.
            _idleActions = null;
        }
    }

    /// <summary>
    /// With onlyMoving the cat always walks or runs; otherwise it moves 20% of the time and does an
    /// idle action 80% of the time.
    /// </summary>
    public void LoadRandomAction(bool onlyMoving = false) {
        if (!Cat) {
            return;
        }
        
        CatAction action = onlyMoving ? _GetCircleMoveAction(Cat) : _GetRandomAction(Cat);

        if (action != null) {
            Cat.EnterNewAction(action);
        }
    }

    public void ChangeName() {
        if (Cat && Profile != null) {
            // Relies on goCatAvatar existing, which CreateCatController sets up for every cat with
            // a profile.
            UILabel label = Cat.goCatAvatar.transform.Find("Sprite/Label").GetComponent<UILabel>();
            label.SetLocalizedText(Profile.GetFixedName());
        }
    }

    Texture2D _avatarTexture;

    private void _ChangeAvatarTexture() {
        if (Cat && _avatarTexture != null) {
            UITexture texture = Cat.goCatAvatar.transform.Find("Sprite/Texture").GetComponent<UITexture>();
            
            // Each call makes a new material. The x scale of -1 mirrors the image left to right.
            texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            texture.material.mainTexture = _avatarTexture;
            texture.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    CatAction[] _idleActions;

    private CatAction _GetRandomAction(CatControllerNew cat) {
        float p = UnityEngine.Random.value;
        if (p < 0.2f) {
            // IsMoving records whether the last chosen action moves the cat.
            IsMoving = true;
            return _GetCircleMoveAction(cat);
        }

        // The idle list is built from the current cat and cached until that cat is returned.
        if (_idleActions == null) {
            _InitIdleCatActions(cat);
        }

        IsMoving = false;
        return _idleActions[UnityEngine.Random.Range(0, _idleActions.Length)];
    }

    private CatAction _GetCircleMoveAction(CatControllerNew cat) {
        bool isRun = UnityEngine.Random.value > 0.5f;
        // The target x is random between -24 and 24, and running or walking is equally likely.
        float newPositionX = UnityEngine.Random.Range(-24f, 24f);
        return _GetCircleMoveAction(cat, isRun, newPositionX);
    }

    private CatAction _GetCircleMoveAction(CatControllerNew cat, bool isRun, float newPositionX) {
        List<CatAction> catActions = new List<CatAction>();
        Vector3 pos = cat.transform.localPosition;
        // Unless the target is more than 5 units to the left, the cat first walks off to x = -38,
        // jumps to x = 46, then comes in to the target. A cat at 0 with target 10 loops around
        // this way; with target -10 it walks straight there.
        if (newPositionX > pos.x - 5) {
            var moveLeftAction = new CatSimpleMoveAction(cat, new Vector3(-38f, pos.y, pos.z), Quaternion.identity, isRun ? CatMoveMode.Run : CatMoveMode.Walk, -1, false, 0.5f);
            catActions.Add(moveLeftAction);

            var moveRightTeleportAction = new CatTeleportAction(cat, new Vector3(46f, pos.y, pos.z), Quaternion.identity, 1f);
            catActions.Add(moveRightTeleportAction);
        }

        var action = new CatSimpleMoveAction(cat, new Vector3(newPositionX, pos.y, pos.z), Quaternion.Euler(0, 15, 0), isRun ? CatMoveMode.Run : CatMoveMode.Walk, -1, false, 0.5f);
        catActions.Add(action);

        return new CatMultiAction(cat, catActions.ToArray());
    }

    void _InitIdleCatActions(CatControllerNew cat) {
        List<CatAction> catActions = new List<CatAction>(5);

        catActions.AddRange(cat.GetAllTalkActions());

        AnimationInfoComponent[] aics = cat.GetComponents<AnimationInfoComponent>();
        foreach (AnimationInfoComponent aic in aics) {
            catActions.Add(new CatAdvancedAnimAction(cat, aic));
        }

        // Three specific model keys each get one extra sequence for their model.
        if ("lazy_cat".Equals(cat.Customizer.catModelKey)) {
            catActions.Add(new CatMultiAction(cat, new CatAction[] {
                        new CatSimpleAnimAction(cat, "sleep_start", 0.5f, 0.5f, string.Empty, false, null, -1f, 1f),
                        new CatLoopAnimAction(cat,  "sleep_loop", 3, 0.5f, false, "CatSound_sleep", -1f, 0.4f),
                        new CatSimpleAnimAction(cat, "sleep_wake_up", 0.5f, 0.5f, string.Empty, false, "CatSound_wake_up_L8", 2.08f, 0.5f)
                    })
            );
        }

        if ("trendy_cat".Equals(cat.Customizer.catModelKey)) {
            catActions.Add(new CatMultiAction(cat, new CatAction[] {
                        new CatSimpleAnimAction(cat, "jump", 0.5f, 0.5f, string.Empty, false, "CatSound_sleep_start_T5", -1f, 0.7f),
                        new CatLoopAnimAction(cat,  "sleep_bed", 3),
                        new CatSimpleAnimAction(cat, "stand_up", 0.5f, 0.5f, string.Empty, false, "CatSound_stand_up_T6", -1f, 0.7f)
                    })
            );
        }

        if ("house_cat".Equals(cat.Customizer.catModelKey)) {
            catActions.Add(new CatSimpleAnimAction(cat, "cry", 0.5f, 0.5f, string.Empty, false, "CatSound_cry", -1f, 0.7f));
        }

        _idleActions = catActions.ToArray();
    }

    public float catVolumeScale = 1;

    public int avatarDepth;
}
