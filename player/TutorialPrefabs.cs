// The tutorials (FUI) for the player's registry: each scene's loader with the templates that its stages copy
// (text, next button, arrows), the highlights of the buttons that the stages point at, the guide and the phantoms.
using System.Linq;
using UnityEngine;

namespace Player
{
    public static class TutorialPrefabs
    {
        public static void Register()
        {
            Engine.RegisterPrefab("granny", Granny);
            Engine.RegisterPrefab("Phantoms/phantom_15", () => Phantom(15));
        }

        /// <summary>The menu's loader: "menu" and "rating_m" are the base loader's guides.</summary>
        public static void Menu(GameObject uiCamera)
        {
            Loader<FUILoaderMainMenu>(uiCamera, "menu");
            Highlight(uiCamera, "Image Button Play", "Image Button Rating");
        }

        /// <summary>The hall's loader: the arrow over the first door, and the dancing cats' panel.</summary>
        public static FUILoader Hall(GameObject uiCamera)
        {
            var loader = Loader<FUILoaderHall>(uiCamera, "hall");
            var dance = Ui.Child(loader.gameObject, "FUI-Hall", typeof(UIPanel));
            Ui.Label(dance, "DanceText", "");
            MenuScene.Button<ButtonBase>(dance, "DanceOk");
            dance.SetActive(false);
            loader.objectsToCopy = loader.objectsToCopy.Concat(new[] { dance }).ToArray();
            return loader;
        }

        /// <summary>The room's loader (the level's guide is loaded with the level), the help button beside the run's
        /// buttons, and the level's buttons' highlights.</summary>
        public static void Level(GameObject uiCamera)
        {
            Loader<FUILoaderLevel>(uiCamera, "");
            var help = MenuScene.Button<ButtonIngameHelp>(Find(uiCamera.transform, "GameMenu").gameObject, "Button Help", "hideObjects", new GameObject[0]);
            help.transform.localPosition = new Vector3(560f, 140f, 0f);
            Highlight(uiCamera, "Button Start Game", "Image Button Test Speed Up", "SpriteBall");
        }

        /// <summary>The shop's loader, and what its guide reads in the shop: the star balance that it fills with the guide's
        /// stars, the accessories' tab (its first step, which flashes), and the rows' drag to the list.</summary>
        public static FUILoader Shop(GameObject shop)
        {
            // The shop's guide copies its templates beside the window's controls.
            var loader = Loader<FUILoaderShop>(shop, "");
            loader.transform.localPosition = Vector3.zero;
            Balance(shop);
            var tab = Find(shop.transform, "AccessoriesTab").gameObject;
            tab.name = "Button_Accessory";
            tab.AddComponent<GUISpriteFlashing>().enabled = false;
            var rows = shop.GetComponentsInChildren<ShopItemView>(true);
            foreach (var row in rows) row.prefabItem.GetComponent<ShopItemUI>().mainButton.gameObject.AddComponent<UIDragScrollView>();
            return loader;
        }

        /// <summary>The star balance on a window (as the guide shows the stars that it gives).</summary>
        public static GameObject Balance(GameObject window)
        {
            var bank = MenuScene.Button<ButtonOpenBank>(window, "StarsBalanceButton", "hideObjects", new[] { window });
            bank.labelStarsBalance = Ui.Label(bank.gameObject, "StarsBalance", "0");
            bank.transform.localPosition = new Vector3(300f, 300f, 0f);
            return window;
        }

        /// <summary>A loader with the templates that the guides copy, hidden under the UI camera (or the window).</summary>
        static T Loader<T>(GameObject uiCamera, string fuiName) where T : FUILoader
        {
            var holder = Ui.Child(uiCamera, "FUI");
            var loader = holder.AddComponent<T>();
            loader.fuiName = fuiName;
            var text = Ui.Label(holder, "fui_text", "").gameObject;
            var next = MenuScene.Button<ButtonBase>(holder, "fui_next").gameObject;
            var arrow = Ui.Sprite(holder, "arrow", "fui_arrow").gameObject;
            var down = Ui.Sprite(holder, "arrow_down", "fui_arrow_down").gameObject;
            var left = Ui.Sprite(holder, "arrow_left2", "fui_arrow_left").gameObject;
            loader.objectsToCopy = new[] { text, next, arrow, down, left };
            foreach (var go in loader.objectsToCopy) go.SetActive(false);
            return loader;
        }

        /// <summary>The highlight that a stage shows on a button (its FUIReferer's object), hidden until then.</summary>
        static void Highlight(GameObject uiCamera, params string[] buttons)
        {
            foreach (var name in buttons)
            {
                var button = Find(uiCamera.transform, name);
                var referer = Ui.Child(button.gameObject, "FUIReferer").AddComponent<FUIReferer>();
                referer.fuiObject = Ui.Sprite(referer.gameObject, "FUIHighlight", "fui_highlight").gameObject;
                referer.fuiObject.SetActive(false);
            }
        }

        static Transform Find(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                var found = child.name == name ? child : Find(child, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The guide: its animations (blank clips) and the script that runs its fades.</summary>
        static GameObject Granny()
        {
            var go = new GameObject("granny", typeof(Animation), typeof(FUIMonoBehaviour));
            foreach (var clip in new[] { "fui", "fui2", "GrannyFadeIn", "GrannyFadeOut" })
                go.animation.AddClip(new AnimationClip { name = clip }, clip);
            return go;
        }

        /// <summary>The green ghost of a level object where the guide wants it placed.</summary>
        static GameObject Phantom(int prefabId)
        {
            var go = new GameObject("phantom_" + prefabId);
            Ui.Child(go, "Mesh").AddComponent<MeshRenderer>().material = new Material((Shader)null);
            return go;
        }
    }
}
