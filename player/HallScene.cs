// The Hall scene (the tower of level doors) and the prefabs that it loads, for the player's registry.
using UnityEngine;

namespace Player
{
    public static class HallScene
    {
        /// <summary>The hall camera looks along +z from this distance; a door's centre lies this far above its floor.</summary>
        const float CameraZ = -30f, DoorY = 7f;

        public static void Register()
        {
            Engine.RegisterScene(ApplicationUtil.HALL_LEVEL, Hall);
            Engine.RegisterPrefab("GUI/HallAvatar", Avatar);
            Engine.RegisterPrefab(GUIConst.SIMPLE_POPUP_DIALOG, () => OptionsPrefabs.Dialog("SimplePopupDialog"));
        }

        /// <summary>The hall: the floors with their doors (HallSceneScript builds them, its poolers lend the models),
        /// the camera that the drag moves, the elevator, the back button and the windows that the doors open.</summary>
        public static void Hall()
        {
            MenuScene.Init();
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 14f, CameraZ);
            Ui.Set(camera.AddComponent<HallCamera>(), "leftPoint", new Vector3(-30f, 0f, 0f), "rightPoint", new Vector3(30f, 0f, 0f));

            // The UI lies below the tower, so that the hall camera's rays and the UI camera's do not meet.
            var ui = Ui.Root("UI Root");
            ui.transform.position = new Vector3(0f, -1000f, 0f);
            var cam = ui.transform.Find("Camera").gameObject;
            var menu = Ui.Child(cam, "HallMenu", typeof(UIPanel));
            MenuScene.Button<ButtonBase>(menu, "BackButton", "sLevelLoad", ApplicationUtil.MENU_LEVEL).transform.localPosition = new Vector3(-560f, 320f, 0f);

            // A drag anywhere else goes to a cat that it hits, or else moves the camera (the wheel too);
            // a tap goes through to the door below it.
            var drag = Ui.Button(cam, "DragHall", Screen.width, Screen.height);
            drag.transform.localPosition = new Vector3(0f, 0f, 5f);
            drag.AddComponent<CatInteractionScript>();
            var dragHall = Ui.Set(new GameObject("DragHallVertical").AddComponent<DragHallVertical>(), "camera2", camera.transform, "enabledScroll", true);

            var elevator = Ui.Button(menu, "HallNavigationPanel", 60, 600);
            elevator.transform.localPosition = new Vector3(580f, 0f, 0f);
            elevator.AddComponent<UIPanel>();
            var arrow = Ui.Sprite(Point(elevator, "ArrowBottom", -300f).gameObject, "Arrow", "arrow").transform;
            Ui.Set(elevator.AddComponent<HallNavigationPanel>(), "transformArrow", arrow, "arrowOffset", 27f);

            MenuScene.Toasts(cam);

            var hall = new GameObject("HallSceneScript");
            hall.AddComponent<ObjectPooler>().prefab = Engine.Asset(() => Floor(4));
            Ui.Child(hall, "BonusFloorPooler").AddComponent<ObjectPooler>().prefab = Engine.Asset(() => Floor(1));
            Ui.Child(hall, "CatPooler").AddComponent<CatPooler>();
            var script = hall.AddComponent<HallSceneScript>();
            script.topPoint = Point(hall, "TopPoint", 31f);
            script.bottomPoint = Point(hall, "BottomPoint", -3f);
            script.topFloorPoint = Point(hall, "TopFloorPoint", 0f);
            script.bottomFloorPoint = Point(hall, "BottomFloorPoint", 18f);
            script.dragSystem = hall.AddComponent<HallCatDragSystem>();
            script.goMainMenu = menu;
            script.dragHall = dragHall;
            script.fuiLoader = TutorialPrefabs.Hall(cam);
            script.goPopupNeedStars = NeedStars(cam);
            script.popupDancingCats = Popup(cam, "PopupDancingCats");
            DancingCats(cam);
            AskFriends(cam, "AskFriends", false, 3);
            AskFriends(cam, "AskFriendsBig", true, 20);
        }

        static Transform Point(GameObject parent, string name, float y)
        {
            var t = Ui.Child(parent, name).transform;
            t.localPosition = new Vector3(0f, y, 0f);
            return t;
        }

        /// <summary>A floor model: its doors side by side, each with its label, stars, lock, animations and confetti.</summary>
        static GameObject Floor(int doors)
        {
            var go = new GameObject(doors == 1 ? "BonusFloor" : "HallFloorModel");
            var group = go.AddComponent<HallDoorsGroup>();
            group.labelFloorNum = Ui.Label(go, "FloorNum", "");
            group.renderers = new Renderer[] { Ui.Child(go, "FloorMesh").AddComponent<MeshRenderer>() };
            group.levelMaterials = new Material[LevelStorage.ROOMS_AMOUNT];
            for (int i = 0; i < group.levelMaterials.Length; i++) group.levelMaterials[i] = new Material((Shader)null) { name = "room_" + (i + 1) };
            group.doors = new HallDoor[doors];
            for (int i = 0; i < doors; i++) group.doors[i] = Door(go, i, doors == 1 ? 0f : -18f + 12f * i);
            return go;
        }

        static HallDoor Door(GameObject floor, int index, float x)
        {
            var go = Ui.Box(floor, "Door " + index, new Vector3(x, DoorY, 0f), new Vector3(8f, 12f, 1f)).gameObject;
            var door = go.AddComponent<HallDoor>();
            door.dragEnabled = true;
            door.sLevelLoad = "";
            door.showObjects = new GameObject[0];
            door.goCompleted = new GameObject[0];
            door.goNotCompleted = new GameObject[0];
            var labelRoot = Ui.Child(go, "LabelRoot");
            door.label = Ui.Label(labelRoot, "Label", "");
            door.spriteStars = new UISprite[3];
            for (int i = 0; i < 3; i++) door.spriteStars[i] = Ui.Sprite(labelRoot, "Star " + (i + 1), "hall_star_empty");
            door.openDoorAnimation = Ui.Animated(Ui.Child(go, "Leaf"), "door_open");
            door.knobAnimation = Ui.Animated(Ui.Child(go, "Knob"), "knob");
            door.goLockAvatar = Ui.Animated(Ui.Child(go, "Lock"), "lock_open").gameObject;
            door.soundOpenDoor = Prefabs.Clip("door_open");
            door.soundLock = Prefabs.Clip("door_locked");
            door.soundUnlock = Prefabs.Clip("door_unlock");
            door.confettiController = Confetti(go);
            return door;
        }

        /// <summary>The door's confetti: three start points, the ground and ceiling heights, one burst prefab.</summary>
        static HallConfetti Confetti(GameObject door)
        {
            var confetti = Ui.Child(door, "Confetti").AddComponent<HallConfetti>();
            confetti.startPoints = new[] { Point(confetti.gameObject, "Start 1", 0f), Point(confetti.gameObject, "Start 2", 2f), Point(confetti.gameObject, "Start 3", 4f) };
            confetti.collisionGround = Point(confetti.gameObject, "Ground", -DoorY);
            confetti.collisionCeiling = Point(confetti.gameObject, "Ceiling", 18f - DoorY);
            confetti.confettiClip = Prefabs.Clip("confetti");
            var burst = new GameObject("ConfettiBurst", typeof(ParticleSystem), typeof(HallConfittiRotation));
            Ui.Child(burst, "GroundPlane");
            Ui.Child(burst, "CeilingPlane");
            confetti.confettiPrefabs = new[] { burst };
            return confetti;
        }

        /// <summary>The need-stars dialog of a bonus door: the stars collected of those needed, the buy button, ask friends.</summary>
        static GameObject NeedStars(GameObject cam)
        {
            var go = Ui.Child(cam, "NESDialog", typeof(UIPanel));
            go.SetActive(false);
            var dialog = go.AddComponent<NESDialog>();
            OptionsPrefabs.Dialog(dialog, go);
            dialog.labelStars = Ui.Label(go, "LabelStars", "");
            dialog.unlockButton = MenuScene.Button<ButtonUnlockNew>(go, "UnlockButton", "hideObjects", new[] { go });
            dialog.unlockButton.transform.localPosition = new Vector3(0f, -140f, 0f);
            dialog.askHelpButton = MenuScene.Button<ButtonBase>(go, "AskHelpButton", "hideObjects", new[] { go });
            dialog.askHelpButton.transform.localPosition = new Vector3(0f, -200f, 0f);
            return go;
        }

        /// <summary>A yes/no dialog of the scene, kept inactive until Init shows it.</summary>
        static PopupDialog Popup(GameObject cam, string name)
        {
            var go = Ui.Child(cam, name, typeof(UIPanel));
            go.SetActive(false);
            return OptionsPrefabs.Dialog(go.AddComponent<PopupDialog>(), go);
        }

        /// <summary>The dancing cats' stage: one slot per cat model, the dance and music of each room with a bonus level.</summary>
        static void DancingCats(GameObject cam)
        {
            var go = Window(cam, GUIConst.DANCING_CATS_WINDOW);
            var dance = go.AddComponent<DancingCatsController>();
            dance.cats = new DancingCatController[MenuCats.Models.Length];
            for (int i = 0; i < MenuCats.Models.Length; i++)
            {
                dance.cats[i] = Ui.Add<DancingCatController>(go, "Dancer " + MenuCats.Models[i], "modelKey", MenuCats.Models[i]);
                dance.cats[i].parentTransform = dance.cats[i].transform;
            }
            dance.catsDanceAnimNames = new[] { "dance_rnb", "dance_disco", "dance_rock" };
            dance.musicClips = new AudioClip[dance.catsDanceAnimNames.Length];
            for (int i = 0; i < dance.musicClips.Length; i++) dance.musicClips[i] = Prefabs.Clip(dance.catsDanceAnimNames[i]);
            dance.audioSource = go.AddComponent<AudioSource>();
            dance.goAvatar = Ui.Child(go, "Avatar");
            dance.rTexture = Ui.Child(dance.goAvatar, "RenderTexture").AddComponent<UITexture>();
            dance.enabled = false;
        }

        /// <summary>A window that GUIManager finds by its key: it wakes with the scene, so that it registers, then hides.</summary>
        static GameObject Window(GameObject cam, string key)
        {
            var go = Ui.Child(cam, key, typeof(UIPanel));
            go.AddComponent<PanelBase>().key = key;
            go.AddComponent<HiddenAtLoad>();
            return go;
        }

        /// <summary>The window that asks friends to open a bonus level: a slot per friend needed (GetFriendsAmount:
        /// three, or five a room in the big one), the big one placed by how many slots show.</summary>
        static void AskFriends(GameObject cam, string key, bool big, int slots)
        {
            var go = Window(cam, key);
            var list = Ui.Child(go, "FriendsList").AddComponent<FriendsList>();
            list.big = big;
            list.offsets = new[] { 0f, 40f, 80f, 120f };
            list.friendsItems = new FriendsItem[slots];
            for (int i = 0; i < slots; i++)
            {
                var item = Ui.Child(list.gameObject, "Friend " + (i + 1)).AddComponent<FriendsItem>();
                item.transform.localPosition = new Vector3(-200f + 100f * (i % 5), 0f - 60f * (i / 5), 0f);
                item.spriteBack = Ui.Sprite(item.gameObject, "Back", "friend_back");
                item.spriteMark = Ui.Sprite(item.gameObject, "Mark", "friend_helped");
                item.goQuestMark = Ui.Sprite(item.gameObject, "QuestMark", "friend_quest").gameObject;
                item.goBuyHelperButton = Ui.Child(item.gameObject, "BuyHelper");
                list.friendsItems[i] = item;
            }
            list.buttonClose = MenuScene.Button<ButtonBase>(go, "Button Close", "hideObjects", new[] { go });
        }

        /// <summary>The name plate over a hall cat: its panel, the player's picture and name.</summary>
        static GameObject Avatar()
        {
            var go = new GameObject("HallAvatar", typeof(UIPanel));
            var sprite = Ui.Sprite(go, "Sprite", "avatar_frame").gameObject;
            Ui.Label(sprite, "Label", "");
            Ui.Child(sprite, "Texture").AddComponent<UITexture>();
            return go;
        }
    }

    /// <summary>A scene's window saved hidden once awake: it has registered with GUIManager when it hides.</summary>
    public class HiddenAtLoad : MonoBehaviour
    {
        void Awake()
        {
            gameObject.SetActive(false);
        }
    }
}
