/*
 * Shop popup that drives a 3D cat preview and three category sub-windows: models, accessories and
 * skins. It shows the selected item's name, cost and discount, plus buy, gift, reset and
 * screenshot controls. Selection flows through SelectCat and SelectItem, which update the preview
 * and then call UpdateShopWindow to refresh labels and buttons; the Open*Window methods switch the
 * visible tab first. The preview is created lazily from a prefab, survives scene loads, and is
 * shown or hidden with the window. _screenshotURL gates the take and share buttons.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shop window with all cats and items.
/// </summary>
public class ShopWindow : PopupWindow, IPaging
{
    #region custom.vars

    /// <summary>
    /// Degrees of rotation about the up axis per unit of horizontal drag, e.g. a drag of 10 along x
    /// rotates -20 degrees.
    /// </summary>
    public float rotatingPlatformDragFactor = -2;
    
    public GameObject shop3DPrefab;
    public UILabel labelItemTitle;
    public UILabel labelItemDescription;
    public ButtonBase buyButton;
    public UILabel labelCost;
    public UISprite discountSprite;
    public UILabel discountLabel;
    public ButtonBase askFriendsButton;
    public ButtonBase makeGiftButton;

    public GameObject goResetButton;
    public GameObject goCatSwithcher;
    public GameObject goTakeScreenshot;
    public GameObject goShareScreenshot;
    
    public UITexture rTexture;
    public RenderTexture renderTexture;

    public GameObject[] categoryWindows;
    public ShopItemView[] categoryViews;

    public FUILoader shopFUILoader;
    public CatScreenshotMaker screenshotMaker;

    #endregion

    #region auto.generated

    private CatsPreviewController _catsPreview;
    private CatModel[] _catsModelsSelectable;

    /// <summary>
    /// Null or empty means no screenshot. "loading" marks a pending upload when photo sharing is
    /// off; otherwise the field holds the uploaded path used for sharing.
    /// </summary>
    private String _screenshotURL;

    #endregion

    #region simple.properties

    /// <summary>
    /// Gets the type of the selected.
    /// </summary>
    /// <value>The type of the selected.</value>
    public CatItemType SelectedCategory { get; private set; }

    /// <summary>
    /// Gets the selected cat.
    /// </summary>
    /// <value>The selected cat.</value>
    public CatModel SelectedCat { get; private set; }

    /// <summary>
    /// Gets the selected item.
    /// </summary>
    /// <value>The selected item.</value>
    public CatItem SelectedItem { get; private set; }

    /// <summary>
    /// Gets the cats that can be chosen.
    /// </summary>
    /// <value>The cats selectable.</value>
    public CatModel[] CatsModelsSelectable
    {
        get
        {
            // Built on first access and rebuilt after a cat purchase; it keeps only models whose
            // Selectable() is true.
            if (_catsModelsSelectable == null)
            {
                _InitCatsModelsSelectable();
            }

            return _catsModelsSelectable;
        }
    }

    public CatsPreviewController CatsPreview
    {
        get
        {
            // Unity's bool check also recreates the preview if the old one was destroyed.
            if (!_catsPreview)
            {
                _catsPreview = (Instantiate(shop3DPrefab) as GameObject).GetComponent<CatsPreviewController>();
                // The preview is kept across scene loads, so it outlives this window and is
                // toggled in OnEnable and OnDisable.
                DontDestroyOnLoad(_catsPreview.gameObject);
            }

            return _catsPreview;
        }
    }

    #endregion

    #region main.methods

    private void Awake()
    {
        // The screenshot callback stores the uploaded path and refreshes the window.
        buyButton.ButtonAction += (sender, e) => BuySelectedItem();
        screenshotMaker.OnScreenshotUploaded += _OnScreenshotUploaded;
    }

    private void Start()
    {
        CatsPreview.gameObject.SetActive(true);
        foreach (var view in categoryViews)
        {
            view.ShopWindowInstance = this;
        }

        // On a first start with nothing selected, the window falls back to the default cat and
        // opens the models tab for it.
        if (SelectedCat == null)
        {
            SelectCat(CatCustomizationKit.Instance.GetDefaultCatModel());
            _OpenSubWindow(SelectedCat, false);
        }
    }

    private void OnEnable()
    {
        if (_catsPreview) NGUITools.SetActive(_catsPreview.gameObject, true);
        // Each time the window opens, any earlier screenshot is dropped and all item lists are
        // rebuilt.
        _screenshotURL = null;
        RecreateItems();
    }

    private void OnDisable()
    {
        if (_catsPreview) NGUITools.SetActive(_catsPreview.gameObject, false);
    }

    public void RecreateItems()
    {
        foreach (var view in categoryViews)
        {
            view.RecreateItems();
        }
    }

    public void UpdateShopWindow()
    {
        if (SelectedItem != null)
        {
            labelItemTitle.text = SelectedItem.GetLocalizedName();
            labelItemDescription.text = SelectedItem.GetLocalizedDescription();

            // A selectable item hides the buy button and shows no discount.
            var isSelectable = SelectedItem.Selectable();
            NGUITools.SetActive(buyButton.gameObject, !isSelectable);
            labelCost.SetLocalizedText(SelectedItem.GetInternalCost(!isSelectable).ToString());

			var percent = isSelectable ? 0 : SelectedItem.GetDiscountPercent();
            labelCost.SetLocalizedText(SelectedItem.GetInternalCost(!isSelectable).ToString());
            NGUITools.SetActive(discountSprite.gameObject, percent > 0);
            // The discount shows only for items that can still be bought, e.g. 25 displays "-25%".
            if (percent > 0) discountLabel.SetLocalizedText(String.Format("-{0}%", percent));
			
            NGUITools.SetActive(askFriendsButton.gameObject, true);
            // Asking requires a purchasable item and a social login, and gifting requires a
            // non-free item and a login; otherwise the buttons stay visible but locked.
            askFriendsButton.IsLocked = isSelectable || !SocialMain.Instance.IsLoggedIn();
            NGUITools.SetActive(makeGiftButton.gameObject, true);
            makeGiftButton.IsLocked = SelectedItem.IsFree() || !SocialMain.Instance.IsLoggedIn();
        }
        else
        {
            labelItemTitle.text = String.Empty;
            labelItemDescription.text = String.Empty;

            NGUITools.SetActive(buyButton.gameObject, false);
            NGUITools.SetActive(askFriendsButton.gameObject, false);
            NGUITools.SetActive(makeGiftButton.gameObject, false);
        }
        _UpdateResetButtonState();

        foreach (var view in categoryViews)
        {
            // Only active category views are refreshed.
            if (NGUITools.GetActive(view.gameObject)) view.UpdateView();
        }
    }

    public override void Init(params GameObject[] showObjects)
    {
        // The default overload passes ignoreFUI false, so both shop.0 and shop.1 are attempted.
        Init(false, showObjects);
    }
    
    public void Init(bool ignoreFUI, params GameObject[] showObjects)
    {
        CatsPreview.gameObject.SetActive(true);
        // The preview is activated and customized from prefs before the base popup initialisation.
        CatsPreview.CustomizeCatsByPrefs();
        
        base.Init(showObjects);
        // _LoadFUI does nothing once the loader reports a FUI loaded, so shop.1 takes effect only
        // if shop.0 loaded none.
        _LoadFUI("shop.0");
        if (!ignoreFUI) _LoadFUI("shop.1");
    }

    /// <summary>
    /// Selects the cat item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void SelectItem(CatItem item, bool updateCatCustomization = true)
    {
        SelectedItem = item;
        if (SelectedItem != null)
        {
            // A CatModel item also becomes the selected cat; other items leave SelectedCat
            // unchanged.
            if (SelectedItem is CatModel)
            {
                SelectCat(item as CatModel);
            }
        }
        else { }
        
        // With false the preview is not told about the item, but the labels are still refreshed.
        if (updateCatCustomization)
        {
            CatsPreview.CatSelected.OnClickItem(SelectedItem);
            CatsPreview.CatSelected.UpdateCatCustomization();
        }
        
        UpdateShopWindow();
    }

    /// <summary>
    /// Selects the cat.
    /// </summary>
    /// <param name="model">Model.</param>
    public void SelectCat(CatModel model)
    {
        SelectedCat = model;
        CatsPreview.SelectCat(model);
        // The switcher shows only when more than one cat can be chosen and the chosen cat is
        // itself selectable.
        NGUITools.SetActive(goCatSwithcher, CatsModelsSelectable.Length > 1 && SelectedCat.Selectable());
        UpdateShopWindow();

        // A selected non-model item that is not yet selectable is applied to the new cat;
        // otherwise OnClickItem gets null.
        if (SelectedItem != null && !(SelectedItem is CatModel) && !SelectedItem.Selectable())
        {
            CatsPreview.CatSelected.OnClickItem(SelectedItem);
        }
        else
        {
            CatsPreview.CatSelected.OnClickItem(null);
        }
    }

    /// <summary>
    /// Opens the sub window.
    /// </summary>
    /// <param name="itemKey">Item key.</param>
    /// <param name="catModelKey">Cat model key.</param>
    public void OpenSubWindow(string itemKey, string catModelKey = null)
    {
        var cm = CatCustomizationKit.Instance.GetCatModelFixed(catModelKey);
        SelectCat(cm);
        // An empty itemKey opens no tab but still selects the cat.
        _OpenSubWindow(!String.IsNullOrEmpty(itemKey) ? CatCustomizationKit.Instance.GetItemByNameKey(itemKey) : null, true);
    }

    /// <summary>
    /// Opens the cats window.
    /// </summary>
    public void OpenModelsWindow()
    {
        SelectedCategory = CatItemType.CatModel;
        CatsPreview.ChangeCategory(CatItemType.CatModel);
        // Tab indices 0, 1 and 2 map to categoryWindows for models, accessories and skins.
        _OpenSubWindow(0);
        SelectItem(SelectedCat);
    }


    /// <summary>
    /// Opens the accessory window.
    /// </summary>
    public void OpenAccessoryWindow()
    {
        SelectedCategory = CatItemType.CatAccessory;
        CatsPreview.ChangeCategory(CatItemType.CatAccessory);
        _OpenSubWindow(1);
        SelectItem(null);
        // Accessories need a selectable cat; otherwise the default cat is swapped in after the
        // selection clears.
        if (!SelectedCat.Selectable()) SelectCat(CatCustomizationKit.Instance.GetDefaultCatModel());
    }

    /// <summary>
    /// Opens the skin window.
    /// </summary>
    public void OpenSkinWindow()
    {
        SelectedCategory = CatItemType.CatSkin;
        CatsPreview.ChangeCategory(CatItemType.CatSkin);
        _OpenSubWindow(2);
        SelectItem(null);
        if (!SelectedCat.Selectable()) SelectCat(CatCustomizationKit.Instance.GetDefaultCatModel());
    }

    /// <summary>
    /// Saves the customization.
    /// </summary>
    public void SaveCustomization()
    {
        // Reads _catsPreview directly, so the preview must exist. Each preview cat is saved, then
        // the player, then the customization data is synced and the scene cats are updated.
        foreach (var c in _catsPreview.cats) c.SavePreview();
        
        ProgressUtil.Instance.CurrentPlayer.Save();
        ProgressUtil.Instance.MyGameData.SyncMyData<CustomizationData>("customizationData");

        BaseSceneCatsController.Current.UpdateCustomization();
    }

	/// <summary>
	/// Buys the selected item
	/// </summary>
	public void BuySelectedItem()
	{
        // There is nothing to buy when no item is selected or it is already selectable.
        if (SelectedItem == null || SelectedItem.Selectable())
            return;

        var itemKey = SelectedItem.NameKey;
        // Runs after purchase. It rebuilds the lists and reselects the item to refresh the
        // preview; for a bought cat it rebuilds the selectable cats before selecting it.
        Action buyCatCallback = () =>
        {
    		// Recreate all items in categories.
	        foreach (var view in categoryViews) view.RecreateItems();
            SelectItem(SelectedItem);

            // If we buy cat, select it.
            var cat = SelectedItem as CatModel;
            if (cat != null)
            {
                _InitCatsModelsSelectable();
                SelectCat(cat);
            }
        };

        // The shop hides during the purchase flow; the shop and preview objects go along with the
        // callback.
        GUIManager.Instance.HidePanel(gameObject);
        BaseSceneCatsController.Current.BuyCatItem(itemKey, buyCatCallback, new GameObject[] { gameObject, CatsPreview.gameObject });
    }
    
    /// <summary>
    /// Makes the gift.
    /// </summary>
    public void MakeGift()
    {
            if (SelectedItem != null)
            {
                // When a gift can be sent now, the gift popup opens with a friend selector for
                // this item; otherwise a limit dialog appears. The shop hides in both cases.
                if (SelectedItem.CanMakeGiftNow())
                {
                    var popup = GetInstance<PopupWindow>(GUIConst.GetGiftWindowName(ProgressUtil.Instance.AppRequests.IsGiftingEnabledForInvitableFriends()));
                    popup.SetButtonsCallback(buttons[0].hideObjects);
                    popup.Init();

                    var fsv = popup.GetComponentInChildren<FriendSelectorView>();
                    fsv.InitGiftMenu(buttons[0], SelectedItem.NameKey);
                    GUIManager.Instance.HidePanel(gameObject);
                }
                else
                {
                    var popup = PopupDialog.GetInstance("GUI/Popups/SimplePopupDialog");
                    popup.Init(null, Language.Get("send_gift.limit_reached", "Gifts"), string.Empty, string.Empty, string.Empty, 0, buttons[0].hideObjects);
                    GUIManager.Instance.HidePanel(gameObject);
                }
            }
    }

    /// <summary>
    /// Asks for gift.
    /// </summary>
    public void AskForGift()
    {
        if (SelectedItem != null)
        {
            var giftKey = SelectedItem.NameKey;
            // The key is captured before the async call, so the analytics event logs the item
            // asked for even if the selection changes.
            ProgressUtil.Instance.AppRequests.AskForGift(SelectedItem, null, delegate(bool res) { _AskGiftCallback(giftKey, res); });
        }
    }

    public void TakeScreenshot()
    {
        if (SocialMain.Instance.IsLoggedIn())
        {
            // The preview animation returns to its first frame before capture.
            _catsPreview.ResetAnimationToStartFrame();
            if (!SocialMain.Instance.IsSharingPhotosEnabled())
            {
                // Without photo sharing, the "loading" marker hides the take button until the
                // upload finishes.
                _screenshotURL = "loading";
                UpdateShopWindow();
            }
            screenshotMaker.UploadScreenshot(CatsPreview, SelectedCat, SelectedCategory);
        }
        else
        {
            var popup = PopupDialog.GetInstance("GUI/Popups/PopupNeedLogin");
            popup.Init(null, Language.Get("shop.login_fail", "Customization"), string.Empty, string.Empty, string.Empty, 0, new GameObject[] { gameObject });
            GUIManager.Instance.HidePanel(gameObject);
        }
    }

    public void ShareScreenshot()
    {
        // Sharing needs a login and a stored URL; clearing the URL afterwards brings the take
        // button back.
        if (SocialMain.Instance.IsLoggedIn() && !String.IsNullOrEmpty(_screenshotURL))
        {
            SocialMain.Instance.ShareScreenshot(_screenshotURL);
            _screenshotURL = null;
            UpdateShopWindow();
        }
    }

    public void ResetCustomization()
    {
	    CatsPreview.CatSelected.ResetToDefault();
        UpdateShopWindow();
    }
    
    public void ChangePageByStep(int step)
    {
        // If SelectedCat is not in the list, index 0 is used. Stepping wraps, e.g. with 3 cats,
        // index 2 plus 1 goes to 0 and index 0 minus 1 goes to 2.
        int selectedCatIndex = 0;

        for (int i = 0; i < CatsModelsSelectable.Length; i++)
        {
            if (CatsModelsSelectable[i] == SelectedCat)
            {
                selectedCatIndex = i;
                break;
            }
        }
        
        selectedCatIndex += step;
        if (selectedCatIndex < 0)
        {
            selectedCatIndex = CatsModelsSelectable.Length - 1;
        }
        else if (selectedCatIndex > CatsModelsSelectable.Length - 1)
        {
            selectedCatIndex = 0;
        }
        
        // In the models tab the cat is selected as the item; elsewhere only the cat changes and
        // the chosen item stays.
        if (SelectedCategory == CatItemType.CatModel)
        {
            SelectItem(CatsModelsSelectable[selectedCatIndex]);
        }
        else
        {
            SelectCat(CatsModelsSelectable[selectedCatIndex]);
        }
    }

    #endregion

    #region auto.methods

    private void OnDrag(Vector2 delta)
    {
        // Reads _catsPreview directly and rotates the selected cat's platform.
        _catsPreview.CatSelected.rotatingPlatform.Rotate(Vector3.up, rotatingPlatformDragFactor * delta.x);
    }

    /// <summary>
    /// Opens the sub window.
    /// </summary>
    /// <param name="index">Index.</param>
    private void _OpenSubWindow(int index)
    {
        // Shows the panel at the index and hides all others; an out-of-range index hides them all.
        for (int i = 0; i < categoryWindows.Length; i++)
        {
            if (i == index) GUIManager.Instance.ShowPanel(categoryWindows[i]);
            else GUIManager.Instance.HidePanel(categoryWindows[i]);
        }
    }

    private void _InitCatsModelsSelectable()
    {
        // Each CatModelsList entry goes through GetCatModelFixed and is kept only if Selectable().
        _catsModelsSelectable = CatCustomizationKit.Instance.CatModelsList.Select(cm => CatCustomizationKit.Instance.GetCatModelFixed(cm)).Where(x => x.Selectable()).ToArray();
    }

    private void _UpdateResetButtonState()
    {
	    // Reset and take-screenshot need the cat and any chosen item to be selectable, and reset
	    // also needs changed customization. Share needs a login, sharing enabled and a stored URL.
	    var isSelectable = SelectedCat.Selectable() && (SelectedItem == null || SelectedItem.Selectable());
        NGUITools.SetActive(goResetButton, isSelectable && CatsPreview.CatSelected.IsCustomizationChanged());
        NGUITools.SetActive(goTakeScreenshot, SocialMain.Instance.IsUploadingPhotosEnabled() && String.IsNullOrEmpty(_screenshotURL) && isSelectable);
        NGUITools.SetActive(goShareScreenshot, SocialMain.Instance.IsLoggedIn() && SocialMain.Instance.IsSharingPhotosEnabled() && !String.IsNullOrEmpty(_screenshotURL));
    }

    /// <summary>
    /// Opens the sub window.
    /// </summary>
    /// <param name="itemSel">Item sel.</param>
    private void _OpenSubWindow(CatItem itemSel, bool autoScroll = false)
    {
        //отображает состояние для каждого окна
        CatModel cm = itemSel as CatModel;
        // The item's type decides the tab; a null or other item opens none.
        if (cm != null)
        {
            OpenModelsWindow();
        }

        CatSkin cs = itemSel as CatSkin;
        if (cs != null)
        {
            OpenSkinWindow();
        }

        CatAccessory cc = itemSel as CatAccessory;
        if (cc != null)
        {
            OpenAccessoryWindow();
        }

        // Open*Window clears or resets the selection, so the item is reselected afterwards and
        // active views page to it.
        if (autoScroll && itemSel != null)
        {
            SelectItem(itemSel);
            foreach (var view in categoryViews)
            {
                if (NGUITools.GetActive(view.gameObject)) view.ChangePageConsists(itemSel.NameKey);
            }
        }
    }

    private void _OnScreenshotUploaded(String screenshotPath)
    {
        // Storing the path and refreshing makes the share button appear; the shop.share_sh FUI
        // then loads if none is loaded yet.
        _screenshotURL = screenshotPath;
        UpdateShopWindow();
        _LoadFUI("shop.share_sh");
    }

    private void _LoadFUI(String fuiKey)
    {
        FUI fui = null;
        // Skipped without a loader or once it reports a FUI loaded; a null result is not
        // initialised.
        if (shopFUILoader && !shopFUILoader.IsFUILoaded())
        {
            fui = shopFUILoader.LoadFUI(fuiKey);
            if (fui != null) fui.Init();
        }
    }

    private void _AskGiftCallback(string giftKey, bool res)
    {
        // Logs only on success and when the analytics instance exists.
        if (res && GoogleAnalyticsWrapper.instance)
        {
            GoogleAnalyticsWrapper.instance.LogEvent("friends", "ask for gift", giftKey, 0L);
        }
    }

    #endregion
}
