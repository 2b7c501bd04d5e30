// The Menu scene's cats, for the player's registry: MainMenuCatsController with its four cats, their
// waypoints and spawn places, the touch area that CatInteractionScript listens on, the clew, the cat
// prefabs (cc_<model>) and the CatDialog window with its tip bubbles. Only what the scripts read; art blank.
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class MenuCats
    {
        /// <summary>The cats in the order MainMenuCatsController indexes them, each with its default spot.</summary>
        internal static readonly string[] Models =
        {
            CatCustomizationKit.LAZY_CAT, CatCustomizationKit.PRANKSTER, CatCustomizationKit.TRENDY_CAT, CatCustomizationKit.HOUSE_CAT
        };

        /// <summary>Layers: the room and the clew (8), the hit boxes a clew reaches (21), the cats' touch colliders (25),
        /// which CatControllerNew keeps apart from layers 0 and 8. The UI listens on layer 0 only.</summary>
        const int RoomLayer = 8, HitLayer = 21, CatLayer = 25;

        const float Floor = -2.57f, FloorZ = 5f;

        /// <summary>The sounds that the cats' actions and colliders name.</summary>
        static readonly string[] Sounds =
        {
            "kick", "cat_purr_loop", "CatSound_run", "CatSound_tail", "CatSound_purr", "CatSound_sleep", "CatSound_talk",
            "CatSound_play_L9", "CatSound_meow_L10", "CatSound_wake_up_L8", "CatSound_hit_L11", "CatSound_jump_P3",
            "CatSound_meow_P", "CatSound_dance_P2", "CatSound_ping_pong_P8", "CatSound_purr_T1", "CatSound_play_T3",
            "CatSound_sleep_start_T5", "CatSound_stand_up_T6", "CatSound_dance_H2", "CatSound_sleep_start_H4", "CatSound_sleep_end_H7"
        };

        public static void Register()
        {
            foreach (var model in Models)
            {
                var key = model;
                Engine.RegisterPrefab("cc_" + key, () => Cat(key));
            }
            Engine.RegisterPrefab("ClewPooler", ClewPooler);
            Engine.RegisterPrefab("CatDragPhysicsSimulator", DragSimulator);
        }

        /// <summary>The cats' room in the menu, and their input and tip windows under the UI camera.</summary>
        public static void Build(GameObject uiCamera)
        {
            // The UI's own events stay on its layer; the cats are reached by CatInteractionScript's ray casts.
            uiCamera.GetComponent<UICamera>().eventReceiverMask = 1;
            Ui.Box(uiCamera, "CatsTouchArea", new Vector3(0, 0, 10), new Vector3(Screen.width, Screen.height, 1f)).gameObject.AddComponent<CatInteractionScript>();
            Dialog(uiCamera);
            TutorialPrefabs.Menu(uiCamera);

            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            var floor = Layer(new GameObject("Floor"), RoomLayer);
            floor.transform.position = new Vector3(0, Floor - 0.5f, FloorZ);
            floor.AddComponent<BoxCollider>().size = new Vector3(80, 1, 40);

            var wayPoints = WayPoints();
            var drag = new GameObject("MMCatDragSystem").AddComponent<MMCatDragSystem>();
            drag.places.Add(Place(drag.gameObject, "FloorPlace", new Vector3(-12, Floor, FloorZ), new Vector3(12, Floor, FloorZ), 1));
            drag.places.Add(Place(drag.gameObject, "TablePlace", new Vector3(7, 1, 9), new Vector3(11, 1, 9), 2));

            var cats = Models.Select(m =>
            {
                var cat = ((GameObject)Object.Instantiate(Resources.Load("cc_" + m))).GetComponent<CatControllerNew>();
                cat.name = m;
                cat.transform.position = wayPoints["dt_" + m].position;
                return cat;
            }).ToArray();
            var controller = new GameObject("MainMenuCatsController");
            Ui.Set(controller.AddComponent<MainMenuCatsController>(), "Cats", cats, "WayPoints", wayPoints);
            controller.AddComponent<MainMenuCustomizeController>();
        }

        /// <summary>The named spots that the scenes walk the cats through (dt_ default spots, wp_ way points, ct_ camera views).</summary>
        static CatWayPoints WayPoints()
        {
            var wp = new GameObject("WayPoints").AddComponent<CatWayPoints>();
            Point(wp, "dt_lazy_cat_alone", -4, Floor, FloorZ);
            Point(wp, "dt_lazy_cat", -7, Floor, FloorZ);
            Point(wp, "dt_prankster", -1, Floor, FloorZ);
            Point(wp, "dt_trendy_cat", 4, Floor, FloorZ);
            Point(wp, "dt_house_cat", 9, 1, 9);
            Point(wp, "dt_house_cat_bottom", 8, Floor, FloorZ);
            foreach (var view in new[] { "lazy_cat_alone", "lazy_cat", "prankster", "trendy_cat", "house_cat" })
                Point(wp, "ct_" + view, 0, 0, -8);
            float x = -12;
            foreach (var name in new[] { "lazy_alone_1", "lazy_alone_2", "lazy_alone_3", "lazy_alone_4", "lazy_alone_5", "lazy_alone_6",
                "lazy_with_prankster_1", "lazy_with_prankster_2", "lazy_with_prankster_2a", "lazy_with_prankster_2b",
                "lazy_with_prankster_3", "lazy_with_prankster_5", "lazy_with_prankster_6", "prankster_with_lazy_1",
                "prankster_with_lazy_2", "prankster_with_lazy_4", "prankster_with_lazy_5", "prankster_with_lazy_6",
                "trendy_with_lazy_1", "trendy_with_lazy_2", "trendy_with_lazy_3", "trendy_with_lazy_4",
                "prankster_alone_1", "prankster_alone_2", "prankster_alone_3", "prankster_alone_4" })
            {
                Point(wp, "wp_" + name, x, Floor, FloorZ + 3);
                x = x >= 10 ? -10 : x + 4;
            }
            return wp;
        }

        static void Point(CatWayPoints parent, string name, float x, float y, float z)
        {
            var t = new GameObject(name).transform;
            t.parent = parent.transform;
            t.position = new Vector3(x, y, z);
        }

        static CatSpawnPlace Place(GameObject parent, string name, Vector3 from, Vector3 to, int mask)
        {
            var place = Ui.Add<CatSpawnPlace>(parent, name, "from", from, "to", to);
            place.catMask = mask;
            return place;
        }

        /// <summary>The tip bubble window: it follows the cat that shows a tip, with one FUEDragCat per tip. It is
        /// active at load so that it registers with GUIManager (its bubble is blank until a tip fills it).</summary>
        static void Dialog(GameObject uiCamera)
        {
            var go = Ui.Child(uiCamera, "CatDialog", typeof(UIPanel), typeof(Animation));
            go.AddComponent<PanelBase>().key = "CatDialog";
            Ui.Label(go, "Tip", "");
            Tip(go, "cat_w", "fui.cat_w", "meow");
            Tip(go, "cat_h", "fui.cat_h", "purr");
        }

        static void Tip(GameObject dialog, string key, string text, string catAnimation)
        {
            var tip = dialog.AddComponent<FUEDragCat>();
            tip.fuiKey = key;
            tip.textKey = text;
            tip.catAnimationName = catAnimation;
            tip.duration = 4f;
            tip.mainAnim = new AnimationClip { name = "cat_dialog_show" };
            tip.hideAnim = new AnimationClip { name = "cat_dialog_hide" };
        }

        /// <summary>A cat: its controller, animation and audio, the customizer of its model, the touch colliders
        /// (the mob sphere with the body inside it, paw, tail, back), the clew root and, for the lazy and trendy
        /// cats, the hit box and attract point that a clew reaches. It faces -X: the paw is left, the tail right.</summary>
        static GameObject Cat(string model)
        {
            var go = Layer(new GameObject("cc_" + model), CatLayer);
            go.SetActive(false);
            var cat = go.AddComponent<CatControllerNew>();
            cat.charController = go.AddComponent<CharacterController>();
            cat.charController.center = new Vector3(0, 1.2f, 0);
            cat.charController.radius = 1f;
            cat.charController.height = 2.4f;
            cat.catAnimation = go.AddComponent<Animation>();
            // Idle, walk and run are loops; the prankster's throw lasts past the clew's flight to its paw (1 s).
            foreach (var loop in new[] { "idle", "walk", "run", "dance_rnb", "dance_disco", "dance_rock" })
                cat.catAnimation.AddClip(new AnimationClip { name = loop, wrapMode = WrapMode.Loop }, loop);
            cat.catAnimation.AddClip(new AnimationClip { name = "throw_ball", length = 2f }, "throw_ball");
            cat.catAnimationController = go.AddComponent<CatAnimationController>();
            cat.catAnimationController.anim = cat.catAnimation;
            cat.defaultWalkVelocity = 3f;
            cat.defaultRunVelocity = 8f;
            cat.catMask = model == "house_cat" ? 2 : 1;
            cat.movColliders = new Collider[0];

            go.AddComponent<AudioSource>();
            cat.audioController = go.AddComponent<CatAudioController>();
            cat.audioController.catClips = Sounds.Select(Prefabs.Clip).ToArray();
            cat.audioController.audioSourceLoop = Ui.Child(go, "LoopSound", typeof(AudioSource)).audio;

            var customizer = go.AddComponent<CatCustomizer>();
            customizer.catModelKey = model;
            customizer.skinRenderers = new Renderer[] { Ui.Child(go, "Fur").AddComponent<SkinnedMeshRenderer>() };
            customizer.skinMaterials = Enumerable.Range(1, 17).Select(i => new Material(Shader.Find("Diffuse")) { name = "skin_" + i }).ToArray();

            // An attach point for each accessory type: two for the boots; wings and belt on the back.
            foreach (CatAttachPointType type in System.Enum.GetValues(typeof(CatAttachPointType)))
            {
                if (type == CatAttachPointType.None) continue;
                var point = Ui.Add<CatAttachPoint>(go, type + " Point", "attachType", type);
                if (type == CatAttachPointType.Boots) Ui.Add<CatAttachPoint>(go, "Boots Point 2", "attachType", type);
                point.subPoints = new System.Collections.Generic.List<CatAttachSubPoint>();
                if (type == CatAttachPointType.Back)
                {
                    point.subPoints.Add(Ui.Add<CatAttachSubPoint>(point.gameObject, "Wings", "attachSubType", CatAttachPointSubType.Wings));
                    point.subPoints.Add(Ui.Add<CatAttachSubPoint>(point.gameObject, "Belt", "attachSubType", CatAttachPointSubType.Belt));
                }
            }

            // Stroking the body plays a purr.
            var purr = go.AddComponent<AnimationInfoComponent>();
            purr.touchAnimation = true;
            purr.animationName = "purr";
            purr.clipName = "CatSound_purr";
            purr.clipDelay = -1f;
            purr.clipVolumeFactor = 0.7f;

            var body = Ui.Box(go, "Body", new Vector3(0, 1.2f, 0), new Vector3(2.4f, 1.6f, 2));
            var mob = Ui.Child(go, "MobCollider");
            mob.transform.localPosition = new Vector3(0, 1.2f, 0);
            cat.mobCollider = mob.AddComponent<SphereCollider>();
            ((SphereCollider)cat.mobCollider).radius = 3f;
            var universal = mob.AddComponent<UniversalCatTouchCollider>();
            universal.touchColliderType = CatTouchColliderType.Common;
            universal.bodyColliders = new System.Collections.Generic.List<Collider> { body };
            Touch(go, "Paw", CatTouchColliderType.Paw, new Vector3(-2, 2.5f, 0), new Vector3(1.5f, 1.5f, 2));
            Touch(go, "Tail", CatTouchColliderType.Tail, new Vector3(2.2f, 1, 0), new Vector3(1.5f, 1.5f, 2)).clipNames = new[] { "CatSound_tail" };
            Touch(go, "Back", CatTouchColliderType.Back, new Vector3(0.5f, 3.2f, 0), new Vector3(2, 1, 2));

            cat.goClewRoot = Ui.Child(go, "ClewRoot", typeof(Animation));
            cat.goClewRoot.transform.localPosition = new Vector3(-2, 1, 0);
            cat.goClewRoot.SetActive(false);
            if (model == "lazy_cat") HitBox(go, "HitBox", new Vector3(2.4f, 2.4f, 2), false);
            if (model == "trendy_cat") HitBox(go, "AttractPoint", new Vector3(1, 1, 1), true);
            go.SetActive(true);
            return go;
        }

        static CatTouchCollider Touch(GameObject cat, string name, CatTouchColliderType type, Vector3 at, Vector3 size)
        {
            var touch = Ui.Box(cat, name, at, size).gameObject.AddComponent<CatTouchCollider>();
            touch.touchColliderType = type;
            touch.dragPoint = touch.transform;
            touch.clipNames = new string[0];
            return touch;
        }

        /// <summary>What a thrown clew reaches: the lazy cat's solid hit box, the trendy cat's attract point (a trigger).</summary>
        static void HitBox(GameObject cat, string name, Vector3 size, bool trigger)
        {
            var box = Ui.Box(cat, name, new Vector3(0, 1.2f, 0), size);
            Layer(box.gameObject, HitLayer);
            box.isTrigger = trigger;
            box.gameObject.AddComponent<ColliderEventGenerator>();
        }

        /// <summary>The clew pool: its prefab is a ball with a body that the scripts throw and drag.</summary>
        static GameObject ClewPooler()
        {
            var pooler = new GameObject("ClewPooler").AddComponent<ObjectPooler>();
            pooler.prefab = Engine.Asset(() =>
            {
                var clew = Layer(new GameObject("Clew"), RoomLayer);
                clew.transform.position = new Vector3(-9, Floor + 0.3f, 7.5f);
                clew.AddComponent<SphereCollider>().radius = 0.3f;
                clew.AddComponent<Rigidbody>();
                clew.AddComponent<CatClew>();
                return clew;
            });
            return pooler.gameObject;
        }

        /// <summary>The swing of a lifted cat: a hinge between the point that follows the finger and a hanging body.</summary>
        static GameObject DragSimulator()
        {
            var go = new GameObject("CatDragPhysicsSimulator");
            var sim = go.AddComponent<CatDragPhysisSimulator>();
            sim.moveTransform = Ui.Child(go, "Move", typeof(Rigidbody)).transform;
            sim.moveTransform.rigidbody.isKinematic = true;
            var hanging = Ui.Child(go, "Hanging", typeof(Rigidbody));
            sim.connectedTransform = hanging.transform;
            sim.connectedRigidbody = hanging.rigidbody;
            sim.connectedRigidbody.isKinematic = true;
            sim.joint = hanging.AddComponent<HingeJoint>();
            sim.joint.connectedBody = sim.moveTransform.rigidbody;
            sim.joint.axis = Vector3.forward;
            sim.startOffset = new Vector3(0, -2, 0);
            // Kept inactive until a drag turns it on.
            go.SetActive(false);
            return go;
        }

        static GameObject Layer(GameObject go, int layer)
        {
            go.layer = layer;
            return go;
        }
    }
}
