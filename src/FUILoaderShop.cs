/*
 * Builds the shop tutorials as chains of FUIStage steps, chosen by name and returned as an FUI. It
 * returns null when debugging, when the tutorial is already completed, when the name matches no
 * block, or when that block's condition fails. Each stage's enter handler lays a fade panel over
 * the screen and puts flashing copies of real shop controls and a text bubble on it. A
 * FUIDelegateButton on each copy points at the real button, and the stage's fuiAction names the
 * object that advances the tutorial. Within one tutorial, every stage shares the fadePanel local,
 * so which exit handler destroys it matters.
 */
using System;
using System.Linq;
using UnityEngine;

public class FUILoaderShop : FUILoader
{
    /// <summary>
    /// Left empty, so shop tutorials start only through the named overload below.
    /// </summary>
    public override void LoadFUI()
    {
    }

    public override FUI LoadFUI(string fuiName)
    {
        if (isDebug)
        {
            return null;
        }

        // A completed tutorial builds no stages and falls through to the final null.
        if (!ProgressUtil.Instance.IsFUICompleted(fuiName))
        {
            FUIStage[] fuiStages = null;

            // shop.0 builds only while the tutorial accessory is not yet selectable; shop.1
            // further down builds only once it is.
            if ("shop.0".Equals(fuiName))
            {
                if (!CatCustomizationKit.Instance.FUIAccessory.Selectable())
                {
                    ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
                    UIPanel fadePanel = null;

                    FUIStage stageClickOnShop = new FUIStage();
                    // Captured by the first and last stages' enter handlers, which both pass it to
                    // AddFakeStars.
                    int starsCost = CatCustomizationKit.Instance.FUIAccessory.GetInternalCost();
                    // On the shop tutorial level the bubble shows only the shop.0.1 text;
                    // elsewhere the cost is formatted into shop.0.stars and prepended, e.g. a cost
                    // of 30 gives that formatted line, a space, then the shop.0.1 text.
                    string message = (ApplicationUtil.Instance.CurrentLevelContainer != null &&
                        ApplicationUtil.Instance.CurrentLevelContainer.Lvl.ID.Equals(SHOP_FUI_LEVEL_ID))
                        ? Language.Get("shop.0.1", "FUI_2")
                        : string.Format(Language.Get("shop.0.stars", "FUI_2"), starsCost) + " " + Language.Get("shop.0.1", "FUI_2");

                    // Found once at build time, so the accessory button must already exist in the
                    // scene; that is why this stage's action is set here rather than on enter.
                    GameObject goAccessoryButton = GameObject.Find("Button_Accessory");
                    stageClickOnShop.fuiAction = new FUIActionButton(goAccessoryButton);
                    stageClickOnShop.fuiObjects = new FUIObject[] {};
                    stageClickOnShop.OnEnterStage += (sender, args) =>
                    {
                        // A fresh panel for this stage; its exit handler destroys it again.
                        fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                        ButtonOpenBank bankButton = shopWindow.GetComponentInChildren<ButtonOpenBank>();
                        bankButton.AddFakeStars(starsCost, true);
                        ButtonBase buttonBase = goAccessoryButton.GetComponent<ButtonBase>();
                        // The copy sits on the fade panel at the real button's world position,
                        // flashes, is itself disabled, and forwards to the real button through
                        // FUIDelegateButton.
                        ButtonBase copyStars = CopyTo(buttonBase, fadePanel.transform);
                        copyStars.GetComponent<GUISpriteFlashing>().enabled = true;
                        copyStars.GetComponent<ButtonBase>().IsEnabled = false;
                        copyStars.gameObject.AddComponent<FUIDelegateButton>().buttonBase = buttonBase;

                        // Bubble placed 200 local units to the right of the fui_text template's
                        // position.
                        GameObject goTextCopy = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(200,0), message);
                    };
                    stageClickOnShop.OnExitStage += (sender, args) => { DestroyImmediate(fadePanel.gameObject); };

                    FUIStage stageClickOnItem = new FUIStage();
                    stageClickOnItem.fuiObjects = new FUIObject[] {};
                    // Held outside the handler so the exit handler can remove only the bubble.
                    GameObject fuiTextItem = null;
                    stageClickOnItem.OnEnterStage += (sender, args) =>
                    {
                        // Replaces the panel that the previous stage's exit destroyed; this
                        // stage's exit keeps it alive for stageBuyItem.
                        fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                        // First throws if no CatAccessory view with the Shop selection exists; the
                        // row lookup below likewise throws if no row carries the accessory's
                        // NameKey.
                        ShopItemView nipItemView = shopWindow.categoryViews.First(x => x.itemType == CatItemType.CatAccessory && x.shopSelection == ShopItemView.ShopSelection.Shop);
                        // The accessory category window is switched on and its rows rebuilt before
                        // they are searched.
                        NGUITools.SetActive(shopWindow.categoryWindows[1], true);
                        nipItemView.RecreateItems();
                        ShopItemUI nipItemUI = nipItemView.rows.First(x => CatCustomizationKit.Instance.FUIAccessory.NameKey.Equals(x.itemKey));
                        ShopItemUI copyNipItemUI = CopyTo(nipItemUI, fadePanel.transform);
                        foreach (GUISpriteFlashing spriteFlashing in copyNipItemUI.GetComponentsInChildren<GUISpriteFlashing>())
                        {
                            spriteFlashing.enabled = true;
                        }

                        // The copy forwards clicks to the real row button, is disabled, cannot
                        // drive the list's scroll view, and AlwaysFollowScript keeps it over the
                        // real row.
                        copyNipItemUI.mainButton.gameObject.AddComponent<FUIDelegateButton>().buttonBase = nipItemUI.mainButton;
                        copyNipItemUI.mainButton.GetComponent<UIDragScrollView>().enabled = false;
                        copyNipItemUI.mainButton.IsEnabled = false;
                        copyNipItemUI.gameObject.AddComponent<AlwaysFollowScript>().follow = nipItemUI.transform;

                        fuiTextItem = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(200, 0), Language.Get("shop.0.2", "FUI_2"));
                        // Assigned on enter because the target row only exists after
                        // RecreateItems.
                        stageClickOnItem.fuiAction = new FUIActionButton(nipItemUI.mainButton.gameObject);
                    };
                    // Only the bubble is removed; the fade panel and the flashing row copy remain
                    // for the buy stage.
                    stageClickOnItem.OnExitStage += (sender, args) => { DestroyImmediate(fuiTextItem); };

                    FUIStage stageBuyItem = new FUIStage();
                    stageBuyItem.fuiObjects = new FUIObject[] {};
                    stageBuyItem.OnEnterStage += (sender, args) =>
                    {
                        // Reuses the fadePanel created by stageClickOnItem instead of creating a
                        // new one.
                        ButtonBase buttonBase = shopWindow.buyButton;
                        ButtonBase copyButtonBase = CopyTo(buttonBase, fadePanel.transform);
                        copyButtonBase.gameObject.AddComponent<FUIDelegateButton>().buttonBase = buttonBase;
                        // Flashing goes on the copy's sprite, then the copy's own ButtonBase is
                        // removed, leaving an image that pulses between 0.75 and 1 and the
                        // delegate to the real buy button.
                        GUISpriteFlashing spriteFlashing = copyButtonBase.GetComponentInChildren<UISprite>().gameObject.AddComponent<GUISpriteFlashing>();
                        spriteFlashing.minValue = .75f;
                        spriteFlashing.maxValue = 1f;
                        DestroyImmediate(copyButtonBase);

                        GameObject fuiText = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(200, 0), Language.Get("shop.0.3", "FUI_2"));

                        stageBuyItem.fuiAction = new FUIActionButton(buttonBase.gameObject);
                    };
                    // Destroys the panel inherited from stageClickOnItem, together with everything
                    // the two stages placed on it.
                    stageBuyItem.OnExitStage += (sender, args) => { DestroyImmediate(fadePanel.gameObject); };

                    FUIStage stageBuyItemStars = new FUIStage();
                    stageBuyItemStars.OnEnterStage += (sender, args) =>
                    {
                        // Fetched on enter, after the buy press that ends the previous stage; the
                        // target is the dialog button whose confirm flag is set.
                        PopupDialog popupDialog = PopupDialog.GetInstance("GUI/Popups/BuyPopupDialog");
                        ButtonConfirm buttonConfirm = popupDialog.buttons.ToList().Find(x => x.confirm);
                        stageBuyItemStars.fuiAction = new FUIActionButton(buttonConfirm.gameObject);
                        stageBuyItemStars.fuiObjects = new FUIObject[] {};

                        ButtonOpenBank bankButton = popupDialog.GetComponentInChildren<ButtonOpenBank>();
                        bankButton.AddFakeStars(starsCost, false);

                        // Set on the real button before it is copied, so the copy carries the same
                        // values.
                        buttonConfirm.internalCost = 0;
                        buttonConfirm.internalPurchase = false;

                        // A new panel, since stageBuyItem's exit destroyed the last one.
                        fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                        ButtonConfirm fadeButtonConfirm = CopyTo(buttonConfirm, fadePanel.transform);
                        fadeButtonConfirm.gameObject.AddComponent<FUIDelegateButton>().buttonBase = buttonConfirm;
                        GUISpriteFlashing spriteFlashing = fadeButtonConfirm.GetComponentInChildren<UISprite>().gameObject.AddComponent<GUISpriteFlashing>();
                        spriteFlashing.minValue = .75f;
                        spriteFlashing.maxValue = 1f;
                        // Same pattern as the buy stage: a pulsing image plus the delegate to the
                        // real confirm button.
                        DestroyImmediate(fadeButtonConfirm);
                    };
                    stageBuyItemStars.OnExitStage += (sender, args) =>
                    {
                        DestroyImmediate(fadePanel.gameObject);
                        // Chains straight into the screenshot tutorial; if photo upload is off or
                        // that tutorial is completed, LoadFUI returns null and nothing starts.
                        _currentFUI = LoadFUI("shop.take_sh");
                        if (_currentFUI != null)
                        {
                            _currentFUI.Init();
                        }
                    };

                    fuiStages = new FUIStage[] {stageClickOnShop, stageClickOnItem, stageBuyItem, stageBuyItemStars};
                }
            }

            // Two stages: a hint over a copy of the preview texture, advanced by a copied next
            // button, then the take-screenshot button.
            if ("shop.take_sh".Equals(fuiName) && SocialMain.Instance.IsUploadingPhotosEnabled())
            {
                ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
                UIPanel fadePanel = null;
                FUIStage stageTakeScreenShot0 = new FUIStage();
                stageTakeScreenShot0.fuiObjects = new FUIObject[] {};
                stageTakeScreenShot0.OnEnterStage += (sender, args) =>
                {
                    fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                    // The preview texture and its event delegate are copied onto the fade panel,
                    // so they show above the fade.
                    UITexture uiTexture = CopyTo(shopWindow.rTexture, fadePanel.transform);
                    NGUIEvenetsDelegate nguiEventsDelegate = shopWindow.GetComponentInChildren<NGUIEvenetsDelegate>();
                    NGUIEvenetsDelegate copyNguiEventsDelegate = CopyTo(nguiEventsDelegate, fadePanel.transform);
                    // The text and the next button share the offset (-300, 100); the next and
                    // rotate copies get no text, so their labels are left as they are.
                    GameObject goText = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(-300,100), Language.Get("shop.take_sh.1", "FUI_2") + " " + Language.Get("shop.take_sh.2", "FUI_2"));
                    GameObject goNext = CopyTo(FindObjectByName("fui_next"), fadePanel.transform, new Vector2(-300, 100), string.Empty);
                    GameObject goRotate = CopyTo(FindObjectByName("fui_rotate"), fadePanel.transform, Vector2.zero, string.Empty);
                    // Advances on the copied next button itself, not on a real shop control.
                    stageTakeScreenShot0.fuiAction = new FUIActionButton(goNext);
                };
                stageTakeScreenShot0.OnExitStage += (sender, args) => { DestroyImmediate(fadePanel.gameObject); };
                // Both screenshot stages turn disableButtonsAuto off; the other shop stages leave
                // its default.
                stageTakeScreenShot0.disableButtonsAuto = false;

                FUIStage stageTakeScreenShot1 = new FUIStage();
                stageTakeScreenShot1.fuiObjects = new FUIObject[] {};
                stageTakeScreenShot1.OnEnterStage += (sender, args) =>
                    {
                        fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                        ButtonBase buttonBase = shopWindow.goTakeScreenshot.GetComponent<ButtonBase>();
                        ButtonBase copyButtonBase = CopyTo(buttonBase, fadePanel.transform);
                        copyButtonBase.IsEnabled = false;
                        copyButtonBase.gameObject.AddComponent<FUIDelegateButton>().buttonBase = buttonBase;
                        copyButtonBase.GetComponent<GUISpriteFlashing>().enabled = true;

                        GameObject goText = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(-300, 100), Language.Get("shop.take_sh.3", "FUI_2"));
                        stageTakeScreenShot1.fuiAction = new FUIActionButton(buttonBase.gameObject);
                    };
                stageTakeScreenShot1.OnExitStage += (sender, args) => { DestroyImmediate(fadePanel.gameObject); };
                stageTakeScreenShot1.disableButtonsAuto = false;

                fuiStages = new FUIStage[] { stageTakeScreenShot0, stageTakeScreenShot1};
            }

            // A single stage that points at the share-screenshot button while sharing is enabled.
            if ("shop.share_sh".Equals(fuiName) && SocialMain.Instance.IsSharingPhotosEnabled())
            {
                ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
                UIPanel fadePanel = null;
                FUIStage stageShareScreenShot = new FUIStage();
                stageShareScreenShot.fuiObjects = new FUIObject[] {};
                stageShareScreenShot.OnEnterStage += (sender, args) =>
                {
                    fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                    // Same pattern as stageTakeScreenShot1: a disabled, flashing copy that
                    // forwards to the real share button.
                    ButtonBase buttonBase = shopWindow.goShareScreenshot.GetComponent<ButtonBase>();
                    ButtonBase copyButtonBase = CopyTo(buttonBase, fadePanel.transform);
                    copyButtonBase.IsEnabled = false;
                    copyButtonBase.gameObject.AddComponent<FUIDelegateButton>().buttonBase = buttonBase;
                    copyButtonBase.GetComponent<GUISpriteFlashing>().enabled = true;

                    GameObject goText = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(-300, 100), Language.Get("shop.share_sh", "FUI_2"));
                    stageShareScreenShot.fuiAction = new FUIActionButton(buttonBase.gameObject);
                };
                stageShareScreenShot.OnExitStage += (sender, args) => { DestroyImmediate(fadePanel.gameObject); };

                fuiStages = new FUIStage[] { stageShareScreenShot };
            }

            // Customization tutorial for when the accessory is selectable: an intro bubble, then
            // the item row in My Stuff.
            if ("shop.1".Equals(fuiName) && CatCustomizationKit.Instance.FUIAccessory.Selectable())
            {
                ShopWindow shopWindow = PopupWindow.GetInstance<ShopWindow>("GUI/Popups/ShopWindow");
                UIPanel fadePanel = null;

                FUIStage stageCustomization1 = new FUIStage();
                stageCustomization1.fuiObjects = new FUIObject[] {};
                stageCustomization1.OnEnterStage += (sender, args) =>
                {
                    fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                    GameObject goTextCopy = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(-300, 100), Language.Get("shop.1.1", "FUI_2"));
                    GameObject goNextCopy = CopyTo(FindObjectByName("fui_next"), fadePanel.transform, new Vector2(-300, 100), string.Empty);
                    // The intro stage advances on the copied next button.
                    stageCustomization1.fuiAction = new FUIActionButton(goNextCopy);
                };
                stageCustomization1.OnExitStage += (sender, args) => { DestroyImmediate(fadePanel.gameObject); };

                FUIStage stageCustomization2 = new FUIStage();
                stageCustomization2.fuiObjects = new FUIObject[] {};
                stageCustomization2.OnEnterStage += (sender, args) =>
                {
                    fadePanel = GUIManager.Instance.CreateGUIFromPrefab<UIPanel>(GetFadePrefab());
                    // Searches the MyStuff view, unlike shop.0, which searches the Shop view; the
                    // accessory window is opened before the rows are rebuilt.
                    ShopItemView hatItemView = shopWindow.categoryViews.First(x => x.itemType == CatItemType.CatAccessory && x.shopSelection == ShopItemView.ShopSelection.MyStuff);
                    shopWindow.OpenAccessoryWindow();
                    NGUITools.SetActive(shopWindow.categoryWindows[1], true);
                    hatItemView.RecreateItems();
                    ShopItemUI hatItemUI = hatItemView.rows.First(x => CatCustomizationKit.Instance.FUIAccessory.NameKey.Equals(x.itemKey));
                    ShopItemUI copyHatItemUI = CopyTo(hatItemUI, fadePanel.transform);
                    foreach (GUISpriteFlashing spriteFlashing in copyHatItemUI.GetComponentsInChildren<GUISpriteFlashing>())
                    {
                        spriteFlashing.enabled = true;
                    }

                    copyHatItemUI.mainButton.gameObject.AddComponent<FUIDelegateButton>().buttonBase = hatItemUI.mainButton;
                    copyHatItemUI.mainButton.GetComponent<UIDragScrollView>().enabled = false;
                    copyHatItemUI.mainButton.IsEnabled = false;
                    copyHatItemUI.gameObject.AddComponent<AlwaysFollowScript>().follow = hatItemUI.transform;

                    GameObject fuiText = CopyTo(FindObjectByName("fui_text"), fadePanel.transform, new Vector2(-300, 100), Language.Get("shop.1.2", "FUI_2"));
                    // Assigned on enter because the row only exists after RecreateItems.
                    stageCustomization2.fuiAction = new FUIActionButton(hatItemUI.mainButton.gameObject);
                };
                stageCustomization2.OnExitStage += (sender, args) => { DestroyImmediate(fadePanel.gameObject); };

                fuiStages = new FUIStage[] { stageCustomization1, stageCustomization2};
            }

            // A name that matched no block, or whose condition failed, leaves fuiStages null and
            // yields null.
            if (fuiStages != null && fuiStages.Length > 0)
            {
                return new FUI(fuiStages) { Name = fuiName };
            }
        }

        return null;
    }

    /// <summary>
    /// Loads GUI/Fade on each call and returns its UIPanel as the prefab that CreateGUIFromPrefab
    /// instantiates.
    /// </summary>
    private UIPanel GetFadePrefab()
    {
        return Resources.Load<GameObject>("GUI/Fade").GetComponent<UIPanel>();
    }

    /// <summary>
    /// Clones original under targetParent at the original's world position and forces unit scale.
    /// It then shifts the clone by offset in the parent's local space, activates it, and sets the
    /// first child UILabel only when text is non-empty. Example: offset (200, 0) moves the clone
    /// 200 local units right of the original.
    /// </summary>
    private GameObject CopyTo(GameObject original, Transform targetParent, Vector2 offset = new Vector2(), string text = "")
    {
        GameObject copy = Instantiate(original.gameObject) as GameObject;
        copy.transform.parent = targetParent;
        copy.transform.position = original.transform.position;
        copy.transform.localScale = Vector3.one;
        copy.transform.localPosition += new Vector3(offset.x, offset.y);
        NGUITools.SetActive(copy, true);
        if (!string.IsNullOrEmpty(text))
        {
            UILabel label = copy.GetComponentInChildren<UILabel>();
            if (label)
            {
                label.SetLocalizedText(text);
            }
        }

        return copy;
    }

    /// <summary>
    /// Same cloning as above, but it returns the clone's T component and applies no offset,
    /// activation or text.
    /// </summary>
    private T CopyTo<T>(T original, Transform targetParent) where T : Component
    {
        T copy = (Instantiate(original.gameObject) as GameObject).GetComponent<T>();
        copy.transform.parent = targetParent;
        copy.transform.position = original.transform.position;
        copy.transform.localScale = Vector3.one;

        return copy;
    }
}
