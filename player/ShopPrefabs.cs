// The shop: its window with the item lists and the 3-D preview of the cats, the buy and need-login
// dialogs, the cats that the preview loads and the accessory models that the catalogue loads by key,
// for the player's prefab registry. Art is blank.
using System;
using UnityEngine;

namespace Player
{
    public static class ShopPrefabs
    {
        /// <summary>The category windows in the order that ShopWindow opens them, with the item type of each and the
        /// method that its tab sends.</summary>
        static readonly string[] Categories = { "Cats", "Accessories", "Skins" };
        static readonly CatItemType[] Types = { CatItemType.CatModel, CatItemType.CatAccessory, CatItemType.CatSkin };
        static readonly string[] Openers = { "OpenModelsWindow", "OpenAccessoryWindow", "OpenSkinWindow" };

        public static void Register()
        {
            Engine.RegisterPrefab(GUIConst.POPUP_SHOP_WINDOW_NAME, Shop);
            Engine.RegisterPrefab(GUIConst.BUY_POPUP_DIALOG, () => TutorialPrefabs.Balance(OptionsPrefabs.Dialog("BuyPopupDialog")));
            Engine.RegisterPrefab(GUIConst.NEED_LOGIN_POPUP, () => OptionsPrefabs.Dialog("PopupNeedLogin"));
            foreach (CatAccessory accessory in CatCustomizationKit.Instance.GetCatItemsByType(CatItemType.CatAccessory))
            {
                var id = accessory.ModelId;
                Engine.RegisterPrefab(id, () => new GameObject(id));
            }
        }

        /// <summary>The menu's shop button: it sends OpenShop to the menu cats' controller, whose own button hides the
        /// menu (the shop's close button shows it again) and which opens the shop at the first cat.</summary>
        public static void MenuButton(GameObject menu)
        {
            var cats = UnityEngine.Object.FindObjectOfType<MainMenuCatsController>().gameObject;
            Ui.Set(cats.AddComponent<ButtonBase>(), "sLevelLoad", "", "hideObjects", new[] { menu });
            var button = MenuScene.Button<ButtonBase>(menu, "ShopButton", "goEventReciever", cats, "sMethodName", "OpenShop");
            button.transform.localPosition = new Vector3(300, 130, 0);
        }

        /// <summary>The shop window: category tabs and windows (each with the shop's and the player's own items), the
        /// selected item's name, cost and buttons, the cat switcher, look reset and save, the photo buttons, and its
        /// collider, which turns the previewed cat on a drag.</summary>
        static GameObject Shop()
        {
            var go = new GameObject("ShopWindow", typeof(UIPanel));
            go.AddComponent<BoxCollider>().size = new Vector3(300, 250, 1);
            var shop = go.AddComponent<ShopWindow>();
            shop.shop3DPrefab = Preview();
            shop.labelItemTitle = MenuScene.At(Ui.Label(go, "ItemTitle", ""), 0, 300);
            shop.labelItemDescription = MenuScene.At(Ui.Label(go, "ItemDescription", ""), 0, 270);

            shop.categoryWindows = new GameObject[Categories.Length];
            shop.categoryViews = new ShopItemView[Categories.Length * 2];
            for (int i = 0; i < Categories.Length; i++)
            {
                MenuScene.At(Button(go, Categories[i] + "Tab", Openers[i]), -560, 250 - 60 * i);
                var window = shop.categoryWindows[i] = Ui.Child(go, Categories[i] + "Window");
                shop.categoryViews[2 * i] = View(window, "Shop", Types[i], ShopItemView.ShopSelection.Shop, -350);
                shop.categoryViews[2 * i + 1] = View(window, "MyStuff", Types[i], ShopItemView.ShopSelection.MyStuff, 350);
                window.SetActive(false);
            }

            shop.buyButton = MenuScene.At(MenuScene.Button<ButtonBase>(go, "BuyButton"), 0, -200);
            shop.labelCost = MenuScene.At(Ui.Label(go, "Cost", ""), 100, -200);
            shop.discountSprite = MenuScene.At(Ui.Sprite(go, "Discount", "discount"), 160, -200);
            shop.discountLabel = Ui.Label(shop.discountSprite.gameObject, "DiscountLabel", "");
            shop.askFriendsButton = MenuScene.At(Button(go, "AskFriendsButton", "AskForGift"), -150, -260);
            shop.makeGiftButton = MenuScene.At(Button(go, "MakeGiftButton", "MakeGift"), 0, -260);
            shop.goResetButton = MenuScene.At(Button(go, "ResetButton", "ResetCustomization"), 150, -260).gameObject;
            MenuScene.At(Button(go, "SaveButton", "SaveCustomization"), 300, -260);
            shop.goTakeScreenshot = MenuScene.At(Button(go, "TakeScreenshot", "TakeScreenshot"), -300, -200).gameObject;
            shop.goShareScreenshot = MenuScene.At(Button(go, "ShareScreenshot", "ShareScreenshot"), -300, -260).gameObject;
            shop.goCatSwithcher = Ui.Child(go, "CatSwitcher");
            MenuScene.At(MenuScene.Button<ButtonPaging>(shop.goCatSwithcher, "CatPrev", "goPaging", go, "step", -1), -200, -140);
            MenuScene.At(MenuScene.Button<ButtonPaging>(shop.goCatSwithcher, "CatNext", "goPaging", go, "step", 1), 200, -140);
            shop.screenshotMaker = Photo(go);

            shop.getInactive = true;
            shop.buttons = new[] { MenuScene.At(MenuScene.Button<ButtonBase>(go, "Button Close", "hideObjects", new[] { go }), 560, 300) };
            shop.shopFUILoader = TutorialPrefabs.Shop(go);
            return go;
        }

        /// <summary>A list of one category's items: a clipped scroll view two cells wide and two high, its grid of
        /// rows (made from the row prefab when the list fills), and beside it its page buttons.</summary>
        static ShopItemView View(GameObject window, string name, CatItemType type, ShopItemView.ShopSelection selection, float x)
        {
            var list = MenuScene.At(Ui.Child(window, name + "List").transform, x, 0).gameObject;
            var go = Ui.Child(list, name, typeof(UIPanel));
            var panel = go.GetComponent<UIPanel>();
            panel.clipping = UIDrawCall.Clipping.AlphaClip;
            panel.baseClipRegion = new Vector4(30, -30, 120, 120);
            go.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            var grid = Ui.Child(go, "Grid").AddComponent<UIGrid>();
            grid.maxPerLine = 2;
            grid.cellWidth = grid.cellHeight = 60;
            var view = go.AddComponent<ShopItemView>();
            view.itemType = type;
            view.shopSelection = selection;
            view.prefabItem = Row();
            view.buttonsPaging = new[]
            {
                MenuScene.At(MenuScene.Button<ButtonPaging>(list, name + "Up", "goPaging", go, "step", -1), 150, 0),
                MenuScene.At(MenuScene.Button<ButtonPaging>(list, name + "Down", "goPaging", go, "step", 1), 150, -60)
            };
            return view;
        }

        /// <summary>A row of a list: the item's button with its sprite and the marks that the list sets on it.</summary>
        static GameObject Row()
        {
            var go = Ui.Child(null, "ShopItem");
            var row = go.AddComponent<ShopItemUI>();
            row.mainButton = MenuScene.Button<ButtonBase>(go, "ItemButton");
            row.itemSprite = Ui.Sprite(go, "Item", "");
            row.emptyItemSprite = Ui.Sprite(go, "Empty", "empty");
            row.selectionSprite = Ui.Sprite(go, "Selection", "selection");
            row.pawSprite = Ui.Sprite(go, "Paw", "paw");
            row.pawSpriteBuy = Ui.Sprite(go, "PawBuy", "paw_buy");
            row.discountSprite = Ui.Sprite(go, "Discount", "discount");
            row.discountLabel = Ui.Label(row.discountSprite.gameObject, "DiscountLabel", "");
            foreach (var mark in new[] { row.selectionSprite, row.pawSprite, row.pawSpriteBuy, row.discountSprite }) mark.gameObject.SetActive(false);
            return go;
        }

        /// <summary>The 3-D preview, kept apart from the UI: a platform per cat of the catalogue (the cat's parent
        /// turns with it), the camera that films the selected cat and the one that films the photo's passport text.</summary>
        static GameObject Preview()
        {
            var go = new GameObject("ShopPreview");
            go.transform.position = new Vector3(0, -1000, 0);
            var preview = go.AddComponent<CatsPreviewController>();
            preview.catCamera = Ui.Child(go, "CatCamera").AddComponent<Camera>();
            preview.catCameraTransform = preview.catCamera.transform;
            preview.textCamera = Ui.Child(go, "TextCamera").AddComponent<Camera>();
            preview.shLabel = Ui.Label(preview.textCamera.gameObject, "Passport", "");
            preview.textCamera.gameObject.SetActive(false);
            preview.platformMaterials = new[] { Blank("platform_cats"), Blank("platform_accessories"), Blank("platform_skins") };

            var models = CatCustomizationKit.Instance.CatModelsList;
            preview.cats = new CatShopController[models.Count];
            preview.platforms = new MeshRenderer[models.Count];
            for (int i = 0; i < models.Count; i++)
            {
                var cat = preview.cats[i] = MenuScene.At(Ui.Child(go, models[i]).transform, 10 * i, 0).gameObject.AddComponent<CatShopController>();
                cat.modelKey = models[i];
                preview.platforms[i] = Ui.Child(cat.gameObject, "Platform").AddComponent<MeshRenderer>();
                cat.rotatingPlatform = preview.platforms[i].transform;
                cat.catParentTransform = Ui.Child(cat.rotatingPlatform.gameObject, "Cat").transform;
            }
            return go;
        }

        /// <summary>The photo's layers, blank: a background per category, the border, where the cat goes.</summary>
        static CatScreenshotMaker Photo(GameObject shop)
        {
            var maker = shop.AddComponent<CatScreenshotMaker>();
            maker.screenshotBgs = new[] { new Texture2D(64, 64), new Texture2D(64, 64), new Texture2D(64, 64) };
            maker.topFlags = new[] { true, true, true };
            maker.screenshotBorder = new Texture2D(64, 64);
            maker.catTextureRect = new Rect(16, 8, 32, 16);
            return maker;
        }

        static ButtonBase Button(GameObject shop, string name, string method)
        {
            return MenuScene.Button<ButtonBase>(shop, name, "goEventReciever", shop, "sMethodName", method);
        }

        static Material Blank(string name)
        {
            return new Material(Shader.Find("Diffuse")) { name = name };
        }
    }
}
