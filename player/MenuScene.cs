// The Menu scene (and the prefabs that its navigation opens), for the player's registry.
using UnityEngine;

namespace Player
{
    public static class MenuScene
    {
        public static void Register()
        {
            Engine.RegisterScene(ApplicationUtil.MENU_LEVEL, Menu);
            HallScene.Register();
            Engine.RegisterPrefab("GUILoader", Loader);
            Engine.RegisterPrefab("GUI/Fade", () => new GameObject("Fade", typeof(UIPanel)));
            Engine.RegisterPrefab("LevelStorage", Storage);
            MenuCats.Register();
        }

        /// <summary>The main menu: its window with the buttons to the hall, the options, the bank and the links.</summary>
        static void Menu()
        {
            Init();
            Scenes.Analytics();
            var ui = Ui.Root("UI Root");
            var cam = ui.transform.Find("Camera").gameObject;

            var menu = Ui.Child(cam, "MainMenu", typeof(UIPanel));
            menu.AddComponent<MainMenu>().key = GUIConst.MAIN_MENU;
            At(Button<ButtonBase>(menu, "Image Button Play", "sLevelLoad", ApplicationUtil.HALL_LEVEL), 0, 100);
            At(Button<ButtonBase>(menu, "Image Button Rating", "popupWindowName", AchievementPrefabs.RatingWindow,
                "hideObjects", new[] { menu }, "gaScreen", "rating"), 0, 40);
            At(Button<ButtonBase>(menu, "Image Button Achievements", "popupWindowName", GUIConst.POPUP_ACHIEVING_WINDOW_NAME, "hideObjects", new[] { menu }), -150, 40);
            At(Button<ButtonBase>(menu, "OptionsButton", "popupWindowName", GUIConst.POPUP_OPTIONS_WINDOW,
                "hideObjects", new[] { menu }, "gaScreen", "options"), 0, -20);

            var bank = At(Button<ButtonOpenBank>(menu, "BankButton", "hideObjects", new[] { menu }, "gaScreen", ConstGA.SCREEN_BANK), 300, 250);
            bank.labelStarsBalance = Ui.Label(bank.gameObject, "StarsBalance", "0");
            At(Button<RestorePurchases>(menu, "RestoreButton"), 300, 190);
            At(Ui.Label(menu, "SaleLabel", "sale").gameObject.AddComponent<SaleLabel>(), -300, 190);
            At(Button<SalesNotification>(menu, "SalesButton", "hideObjects", new[] { menu }, "gaScreen", ConstGA.SCREEN_BANK), -300, 250);

            var promo = At(Ui.Child(menu, "CrossPromo").AddComponent<CrossPlatformIcons>(), 0, -250);
            promo.iconSteam = Icon(promo.gameObject, "IconSteam", "steam");
            promo.iconAppStore = Icon(promo.gameObject, "IconAppStore", "ios");
            promo.iconGooglePlay = Icon(promo.gameObject, "IconGooglePlay", "android");
            promo.iconFBCanvas = Icon(promo.gameObject, "IconFacebook", "facebook");
            promo.spriteBack = Ui.Sprite(promo.gameObject, "CrossPromoBack", "promo_back");
            promo.labelCharity = Ui.Label(promo.gameObject, "Charity", "");
            promo.animCrossPromo = promo.gameObject.AddComponent<Animation>();
            promo.offset = 10f;

            // The room's ambient loop: it follows the sound setting and volume.
            var ambience = new GameObject("BackgroundSound", typeof(AudioSource), typeof(VolumeChangeListener), typeof(BackgroundSound));
            ambience.audio.clip = Prefabs.Clip("menu_ambience");
            ambience.audio.loop = true;
            VoicePrefabs.Voice();

            Toasts(cam);
            MenuCats.Build(cam);
            ShopPrefabs.MenuButton(menu);
        }

        /// <summary>The scene's InitObject, with the level storage prefab that LevelStorage.GetInstance falls back to.</summary>
        internal static void Init()
        {
            new GameObject("InitObject").AddComponent<InitObject>().prefabLevelStorage = (GameObject)Resources.Load("LevelStorage");
        }

        /// <summary>The level lists: every room's regular levels, then a bonus level for each room but the last.
        /// A level without its file under Resources/Levels is blank.</summary>
        static GameObject Storage()
        {
            var go = new GameObject("LevelStorage");
            var storage = go.AddComponent<LevelStorage>();
            int levels = LevelStorage.FLOORS_IN_ROOM * LevelStorage.LEVELS_ON_FLOOR;
            storage.levelsData = new LevelStorage.RoomLevelsData[LevelStorage.ROOMS_AMOUNT];
            storage.bonusLevels = new TextAsset[LevelStorage.ROOMS_AMOUNT - 1];
            for (int room = 1; room <= storage.levelsData.Length; room++)
            {
                var data = new TextAsset[levels];
                for (int n = 1; n <= levels; n++) data[n - 1] = LevelText(new Level(room, n).ID);
                storage.levelsData[room - 1] = new LevelStorage.RoomLevelsData();
                storage.levelsData[room - 1].SetLevelsData(data);
                if (room <= storage.bonusLevels.Length) storage.bonusLevels[room - 1] = LevelText(new Level(room, 1, true).ID);
            }
            storage.levelsAvailable = levels * storage.levelsData.Length;
            storage.bonusLevelsAvailable = storage.bonusLevels.Length;
            storage.gameObjectsXml = Resources.Load("game_objects") as TextAsset;
            return go;
        }

        static TextAsset LevelText(string id)
        {
            return Resources.Load("Levels/" + id) as TextAsset ?? new TextAsset("") { name = id };
        }

        /// <summary>The loader that a scene change shows: its progress bar follows the load.</summary>
        static GameObject Loader()
        {
            var go = new GameObject("GUILoader", typeof(UIPanel));
            go.AddComponent<GUILoader>().progressBar = Ui.Sprite(go, "ProgressBar", "progress_bar");
            return go;
        }

        /// <summary>A cross-promotion icon: a link button that CrossPlatformIcons shows and points at a store page;
        /// its click is an analytics event named after the platform.</summary>
        static UIWidget Icon(GameObject parent, string name, string platform)
        {
            return Button<ButtonOpenURL>(parent, name, "gaEventCategory", "cross promo", "gaEventAction", platform).GetComponent<UISprite>();
        }

        /// <summary>Toasts: the queue stays active while its panel shows and hides.</summary>
        internal static void Toasts(GameObject cam)
        {
            var toasts = Ui.Child(cam, "Notifications").AddComponent<ShortNotificationsQueue>();
            toasts.goNotification = Ui.Child(toasts.gameObject, "Toast", typeof(UIPanel));
            toasts.label = Ui.Label(toasts.goNotification, "ToastLabel", "");
            toasts.goNotification.SetActive(false);
        }

        internal static T At<T>(T component, float x, float y) where T : Component
        {
            component.transform.localPosition = new Vector3(x, y, 0);
            return component;
        }

        /// <summary>A clickable button script with its inspector fields; an unset level name is empty, as the inspector saves it.</summary>
        public static T Button<T>(GameObject parent, string name, params object[] fields) where T : ButtonBase
        {
            var button = Ui.Button(parent, name).AddComponent<T>();
            button.sLevelLoad = "";
            return Ui.Set(button, fields);
        }
    }
}
