// The puzzle rooms (the scenes that a level's room preset names), the room prefab that stays while
// the room's levels are played, and the prefabs of the level objects, for the player's registry.
using UnityEngine;

namespace Player
{
    public static class LevelScenes
    {
        /// <summary>The main camera's place: it looks along +z at the room plane (z = 0).</summary>
        static readonly Vector3 CameraPosition = new Vector3(0f, 6f, -20f);

        public static void Register()
        {
            // The presets of room 1; ApplicationUtil turns "1_" into the level's room.
            Engine.RegisterScene("1_a", () => Room(-9f));
            Engine.RegisterScene("1_b", () => Room(-5f));
        }

        public static void RegisterPrefabs()
        {
            Engine.RegisterPrefab("prefab_room_1", RoomShell);
            LevelObjects.Register();
        }

        /// <summary>A room: its camera, the cats and their basket, the selection with its control panels, and the
        /// editor GUI with the inventory bar, whose item templates build the level (DragContainer).</summary>
        static void Room(float basketX)
        {
            MenuScene.Init();
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(CameraScript), typeof(CameraZoom));
            camera.tag = "MainCamera";
            camera.transform.position = CameraPosition;
            camera.camera.fieldOfView = 60f;
            camera.camera.farClipPlane = 200f;

            var bed = new GameObject("CatBed").AddComponent<CatBed>();
            bed.transform.position = new Vector3(basketX, 0f, 0f);
            bed.LazyCatSleepPosition = Ui.Child(bed.gameObject, "LazyCatSleepPosition").transform;
            Cats(basketX);

            // The UI lies below the room, so that the room camera's rays and the UI camera's do not meet.
            var ui = Ui.Root("UI Root");
            ui.transform.position = new Vector3(0f, -1000f, 0f);
            var cam = ui.transform.Find("Camera").gameObject;
            var editor = Ui.Child(cam, "EditorSystem", typeof(UIPanel));
            editor.AddComponent<PanelBase>().key = "EditorSystem";
            Inventory(editor);
            new GameObject("SelectManager").AddComponent<SelectManager>().guiPanels = Controls(cam);
            DreamPanel(cam);
            GameMenu(cam, bed.gameObject, editor);
            EndRound(cam, bed);
            // The level's tutorial loader: the GUI that follows the room's objects (the dream cloud) is placed through it.
            TutorialPrefabs.Level(cam);
        }

        /// <summary>The run's buttons: start (the editor GUI goes), stop (it comes back), and the cats' speed-up.</summary>
        static void GameMenu(GameObject cam, GameObject bed, GameObject editor)
        {
            var menu = Ui.Child(cam, "GameMenu", typeof(UIPanel));
            MenuScene.Button<ButtonBase>(menu, "Button Start Game", "goEventReciever", bed, "sMethodName", "StartGame", "hideObjects", new[] { editor })
                .transform.localPosition = new Vector3(560f, 320f, 0f);
            MenuScene.Button<ButtonBase>(menu, "Button Stop Game", "goEventReciever", bed, "sMethodName", "StopGame", "showObjects", new[] { editor })
                .transform.localPosition = new Vector3(560f, 260f, 0f);
            MenuScene.Button<ButtonBase>(menu, "Image Button Test Speed Up", "goEventReciever", bed, "sMethodName", "SpeedUp")
                .transform.localPosition = new Vector3(560f, 200f, 0f);
        }

        /// <summary>The four cats' places (RoomCatsController makes the unlocked ones from "cc_" prefabs), with the
        /// waypoint before the basket.</summary>
        static void Cats(float basketX)
        {
            var room = new GameObject("RoomCats");
            var controller = room.AddComponent<RoomCatsController>();
            var points = new[] { MenuScene.At(Ui.Child(room, "Waypoint").transform, basketX + 1f, 0f) };
            var types = new[] { typeof(GameLazyCat), typeof(GamePrankster), typeof(GameTrendyCat), typeof(GameHouseCat) };
            for (int i = 0; i < MenuCats.Models.Length; i++)
            {
                var go = Ui.Child(room, "Cat " + MenuCats.Models[i], typeof(CharacterController), typeof(Rigidbody));
                go.transform.localPosition = new Vector3(8f + 2f * i, 0f, 0f);
                go.rigidbody.isKinematic = true;
                var cat = (GameCatController)go.AddComponent(types[i]);
                Ui.Set(cat, "catKey", MenuCats.Models[i], "CharController", go.GetComponent<CharacterController>(),
                    "wayPoints", points, "specWayPoints", points);
                if (i == 0) controller.characterController = cat.CharController;
            }
        }

        /// <summary>The inventory bar: a template item for each kind of level object; those that the level does not
        /// give wait at the hidden point.</summary>
        static void Inventory(GameObject editor)
        {
            var bar = Ui.Child(editor, "Inventory");
            bar.transform.localPosition = new Vector3(0f, -300f, 0f);
            var container = bar.AddComponent<DragContainer>();
            container.hiddenPoint = Ui.Child(bar, "HiddenPoint");
            container.hiddenPoint.transform.localPosition = new Vector3(0f, -2000f, 0f);
            container.firstItemPosition = new Vector3(-200f, 0f, 0f);
            container.background = Ui.Sprite(bar, "InventoryBack", "inventory_bar");
            container.backgroundBorder = 20;
            foreach (var kind in LevelObjects.Kinds)
            {
                var button = Ui.Button(bar, "Item " + kind.Name, 80, 80);
                var item = (DragItem)button.AddComponent(kind.Id == LevelObjects.RopeId ? typeof(RopeItem) : typeof(DragItem));
                item.prefabId = kind.Id;
                item.prefabName = kind.Prefab;
                item.spriteBack = button.GetComponent<UISprite>();
                item.labelNumber = Ui.Label(button, "Number", "");
            }
        }

        /// <summary>The selected object's control panels: move handle, rotation handle, rotate buttons, force arrow.</summary>
        static GameObject[] Controls(GameObject cam)
        {
            var move = Ui.Child(cam, "MovePanel", typeof(UIPanel));
            Ui.Button(move, "MoveHandle", 40, 40).AddComponent<MovObjControlMove>().transform.localPosition = new Vector3(0f, -70f, 0f);
            var circle = Ui.Child(cam, "PanelControlCircle", typeof(UIPanel));
            var ring = Ui.Child(circle, "BallRot");
            Ui.Button(ring, "SpriteBall", 40, 40).AddComponent<MovObjControlCircle>().transform.localPosition = new Vector3(0f, 110f, 0f);
            var rotate = Ui.Child(cam, "RotatePanel", typeof(UIPanel));
            RotateButton(rotate, "RotateLeft", 15, -70f);
            RotateButton(rotate, "RotateRight", -15, 70f);
            var force = Ui.Child(cam, "ForcePanel", typeof(UIPanel));
            Ui.Set(Ui.Button(force, "ForceArrow", 40, 40).AddComponent<MovObjControlForce>(), "minPosX", -60f, "maxPosX", 60f);
            return new[] { move, circle, rotate, force };
        }

        static void RotateButton(GameObject panel, string name, int step, float x)
        {
            var button = Ui.Button(panel, name, 40, 40).AddComponent<RotateObjectButton>();
            button.sLevelLoad = "";
            button.step = step;
            button.transform.localPosition = new Vector3(x, 70f, 0f);
        }

        /// <summary>The menu at the end of a round, with the level's leaderboard. Its replay button is the one that
        /// CatBed reads (endRoundMenu): it closes the menu, stops the run, and lists the panels shown after the round.</summary>
        static void EndRound(GameObject cam, CatBed bed)
        {
            var menu = Ui.Child(cam, "EndRoundMenu", typeof(UIPanel));
            bed.endRoundMenu = MenuScene.Button<ButtonBase>(menu, "Button Replay", "hideObjects", new[] { menu },
                "goEventReciever", bed.gameObject, "sMethodName", "StopGame", "showObjects", new[] { cam.transform.Find("EditorSystem").gameObject },
                "achNotificationPanel", AchievementPrefabs.NotificationPanel(), "notificationPanels", new BaseNotificationPanel[]
                {
                    Notice<LevelPrizeNotification>(), Notice<DiscountNotification>(), Notice<CustomizeNotification>(),
                    AchievementPrefabs.SoonNotification(), Notice<LikeNotification>()
                });
            bed.endRoundMenu.transform.localPosition = new Vector3(-100f, -200f, 0f);
            MenuScene.Button<ButtonBase>(menu, "Button Hall", "sLevelLoad", ApplicationUtil.HALL_LEVEL).transform.localPosition = new Vector3(100f, -200f, 0f);

            bed.levelLeaderboard = Ui.Child(menu, "LevelLeaderboard").AddComponent<LevelLeaderboard>();
            var board = Ui.Child(bed.levelLeaderboard.gameObject, "LeaderboardPanel").AddComponent<LeaderboardPanel>();
            board.items = new LeaderboardUI[3];
            for (int i = 0; i < board.items.Length; i++)
            {
                var row = Ui.Child(board.gameObject, "Row " + (i + 1)).AddComponent<LeaderboardUI>();
                row.transform.localPosition = new Vector3(0f, 100f - 60f * i, 0f);
                row.labelName = Ui.Label(row.gameObject, "Name", "");
                row.labelScore = Ui.Label(row.gameObject, "Score", "");
                row.labelPosition = Ui.Label(row.gameObject, "Position", "");
                row.spriteBack = Ui.Sprite(row.gameObject, "Back", "");
                row.avatarTexture = Ui.Child(row.gameObject, "Avatar").AddComponent<UITexture>();
            }
            bed.levelLeaderboard.lbPanel = board;
            board.gameObject.SetActive(false);
            menu.SetActive(false);
        }

        /// <summary>A notice after the round: its labels and sprites (every such field of its script), a yes button
        /// (the script's OnConfirm) and a close button.</summary>
        static T Notice<T>() where T : BaseNotificationPanel
        {
            return Engine.Asset(() =>
            {
                var go = new GameObject(typeof(T).Name, typeof(UIPanel));
                var panel = go.AddComponent<T>();
                foreach (var f in typeof(T).GetFields())
                {
                    if (f.FieldType == typeof(UILabel)) f.SetValue(panel, Ui.Label(go, f.Name, ""));
                    else if (f.FieldType == typeof(UISprite)) f.SetValue(panel, Ui.Sprite(go, f.Name, ""));
                }
                panel.hideObjects = new GameObject[0];
                MenuScene.Button<ButtonBase>(go, "Button Yes", "goEventReciever", go, "sMethodName", "OnConfirm");
                MenuScene.Button<ButtonBase>(go, "Button Close", "goEventReciever", go, "sMethodName", "HideNotification");
                go.SetActive(false);
                return panel;
            });
        }

        /// <summary>The cloud over a dreaming cat: the dreamed item's icon, and the cloud as the button that buys it.</summary>
        static void DreamPanel(GameObject cam)
        {
            var panel = Ui.Child(cam, "DreamPanel", typeof(UIPanel), typeof(Animation));
            panel.GetComponent<UIPanel>().alpha = 0f;
            // Off the screen until a dream places it over the cat, so that it takes no clicks meant for the room.
            panel.transform.localPosition = new Vector3(0f, 2000f, 0f);
            panel.AddComponent<PanelBase>().key = "DreamPanel";
            var cloud = MenuScene.Button<ButtonBase>(panel, "SpriteCloud");
            Ui.Sprite(Ui.Child(cloud.gameObject, "Scale"), "SpriteItem", "");
        }

        /// <summary>The room's shell, kept while its levels are played: floor and walls on the room layer.</summary>
        static GameObject RoomShell()
        {
            var room = new GameObject("Room");
            Wall(room, "Floor", new Vector3(0f, -1.5f, 0f), new Vector3(40f, 1f, 6f));
            Wall(room, "BackWall", new Vector3(0f, 9f, 3f), new Vector3(40f, 20f, 0.2f));
            return room;
        }

        static void Wall(GameObject room, string name, Vector3 position, Vector3 size)
        {
            Ui.Box(room, name, position, size).gameObject.layer = Layers.LayerRoom;
        }
    }
}
