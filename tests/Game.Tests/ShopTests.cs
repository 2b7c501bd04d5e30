// The shop from the Menu: browse, try on, rotate, buy with stars, save and reset the look; the
// photo of the dressed cat; and the purchase rules: short of stars, already unlocked, discounts.
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>The Menu with the given stars (set up through ProgressUtil), the shop opened from its button.</summary>
        static GameRun OpenShop(int stars)
        {
            var run = new GameRun(ApplicationUtil.MENU_LEVEL);
            run.Frames(2);
            // Stars are added after the start frames and before the shop opens.
            ProgressUtil.Instance.AddStarsBalance(stars, false, false);
            run.Do("click ShopButton");
            run.Frames(20);
            return run;
        }

        /// <summary>
        /// Looked up on each use rather than cached.
        /// </summary>
        static ShopWindow Shop { get { return Object.FindObjectOfType<ShopWindow>(); } }

        /// <summary>A click on the list row that shows the item (rows share a name, so the row is found by its key).</summary>
        static void ClickItem(GameRun run, string key)
        {
            // Rows are matched by itemKey, and First throws if no row shows the key.
            var row = Object.FindObjectsOfType<ShopItemUI>().First(r => r.itemKey == key);
            // The row's main button is clicked directly, then one frame runs so the click's
            // handlers can finish.
            UICamera.HostClick(row.mainButton.gameObject);
            run.Frames(1);
        }

        /// <summary>
        /// Returns the selected cat's "Hat Point" object; a worn accessory shows up as its first
        /// child.
        /// </summary>
        static GameObject Hat { get { return Shop.CatsPreview.CatSelected.Cat.transform.Find("Hat Point").gameObject; } }

        /// <summary>
        /// Buying takes two clicks, BuyButton and then Yes in the confirm dialog, each followed by
        /// 20 frames so the next click lands after the fade.
        /// </summary>
        static void Buy(GameRun run)
        {
            run.Do("click BuyButton");
            run.Frames(20);
            run.Do("click Button Yes");
            run.Frames(20);
        }

        [Fact]
        public void PageTryOnRotateAndBuy_ThenSaveAndResetTheLook_AndABoughtCatJoinsTheSwitcher()
        {
            using (var run = OpenShop(200))
            {
                run.Do("click Button_Accessory");
                // Paging down for 30 frames brings up the ShopUp control.
                run.Do("click ShopDown");
                run.Frames(30);
                Assert.True(Shown("ShopUp"));
                ClickItem(run, "baseball");
                Assert.Equal("cap_baseball", Hat.transform.GetChild(0).name);
                // The cap costs 15, so buying it takes the balance from 200 to 185.
                Assert.Equal("15", Text("Cost"));
                // A 30-unit drag on the shop turns the preview platform to 300 degrees around y.
                run.Do("drag ShopWindow 30 0");
                run.Do("release ShopWindow");
                Assert.Equal(300f, Shop.CatsPreview.CatSelected.rotatingPlatform.localEulerAngles.y, 1);

                Buy(run);
                Assert.Equal(185, ProgressUtil.Instance.GetStarsBalance());
                Assert.True(ProgressUtil.Instance.IsCatItemUnlocked("baseball"));
                Assert.True(Shown("Toast"));
                // Once the item is bought, the Buy button is hidden and a toast shows.
                Assert.False(Shown("BuyButton"));

                // Saving stores the cap as the lazy cat's only accessory.
                run.Do("click SaveButton");
                Assert.Equal(new[] { "baseball" }, ProgressUtil.Instance.GetFullAccessoryList(CatCustomizationKit.LAZY_CAT));
                // Clicking the worn cap takes it off, and Reset puts the saved look back.
                ClickItem(run, "baseball");
                Assert.Equal(0, Hat.transform.childCount);
                run.Do("click ResetButton");
                Assert.Equal("cap_baseball", Hat.transform.GetChild(0).name);

                run.Do("click CatsTab");
                ClickItem(run, CatCustomizationKit.PRANKSTER);
                Assert.False(Shown("CatSwitcher"));
                // The balance goes from 185 to 35, so the cat cost 150 stars.
                Buy(run);
                Assert.Equal(35, ProgressUtil.Instance.GetStarsBalance());
                Assert.True(ProgressUtil.Instance.IsCatItemUnlocked(CatCustomizationKit.PRANKSTER));
                Assert.True(Shown(CatCustomizationKit.PRANKSTER)); // the menu's cat
                run.Frames(100); // the toasts fade in and out; clicks wait for fades
                // CatNext from the bought cat moves to LAZY_CAT, which shows the new cat has
                // joined the switcher.
                run.Do("click CatNext");
                Assert.Equal(CatCustomizationKit.LAZY_CAT, Shop.SelectedCat.NameKey);
                Assert.Empty(Engine.Exceptions);

                // After a restart the 35 stars and the cap unlock are still there.
                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(2);
                Assert.Equal(35, ProgressUtil.Instance.GetStarsBalance());
                Assert.True(ProgressUtil.Instance.IsCatItemUnlocked("baseball"));
            }
        }

        [Fact]
        public void ThePhoto_IsTakenAfterTheCameraRenders_SignedOutThePhotoButtonAsksToSignIn()
        {
            using (var run = OpenShop(0))
            {
                // Steam offers no photo upload: the button stays hidden.
                Assert.False(Shown("TakeScreenshot"));
                var shop = Shop;
                var preview = shop.CatsPreview;
                // The upload is called directly because the button is hidden.
                shop.screenshotMaker.UploadScreenshot(preview, shop.SelectedCat, shop.SelectedCategory);
                // During the call the text camera is switched on and its label filled. One frame
                // later the camera is off again, and the cat camera carries a CameraOnPostRender
                // component.
                Assert.True(preview.textCamera.gameObject.activeSelf);
                Assert.StartsWith("passport.nickname.", preview.shLabel.text);
                run.Frames(1);
                Assert.False(preview.textCamera.gameObject.activeSelf);
                Assert.NotNull(preview.catCamera.GetComponent<CameraOnPostRender>());

                // What the photo button sends: signed out, the shop asks to sign in.
                shop.gameObject.SendMessage("TakeScreenshot");
                run.Frames(20);
                // While signed out, the need-login popup shows the text "shop.login_fail" and the
                // shop is hidden.
                Assert.Equal("shop.login_fail", Text("PopupNeedLogin/Label"));
                Assert.False(Shown("ShopWindow"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ShortOfStars_BalanceAndUnlocksStay()
        {
            using (var run = OpenShop(10))
            {
                run.Do("click Button_Accessory");
                ClickItem(run, "baseball");
                // Ten stars is short of the cap's 15, so the purchase changes neither the balance
                // nor the unlocks.
                Buy(run);
                Assert.Equal(10, ProgressUtil.Instance.GetStarsBalance());
                Assert.False(ProgressUtil.Instance.IsCatItemUnlocked("baseball"));
            }
        }

        [Fact]
        public void AnUnlockedItem_AndTheDefaultSkinOfAnOwnedCat_AreNotOfferedForStarsAgain()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                // Both items are unlocked before the shop opens, so its rows are built with them
                // already owned.
                ProgressUtil.Instance.UnlockCatItem("baseball", true);
                ProgressUtil.Instance.UnlockCatItem(CatCustomizationKit.PRANKSTER, true);
                ProgressUtil.Instance.AddStarsBalance(100, false, false);
                run.Do("click ShopButton");
                run.Frames(20);
                run.Do("click Button_Accessory");
                ClickItem(run, "baseball");
                // The owned cap's row sits in the MyStuff selection.
                Assert.Equal(ShopItemView.ShopSelection.MyStuff, Object.FindObjectsOfType<ShopItemUI>().First(r => r.itemKey == "baseball").GetComponentInParent<ShopItemView>().shopSelection);
                Assert.False(Shown("BuyButton"));
                run.Do("click SkinsTab");
                // The SKIN_4 row shows no Buy button either, and the balance stays at 100.
                ClickItem(run, CatCustomizationKit.SKIN_4);
                Assert.False(Shown("BuyButton"));
                Assert.Equal(100, ProgressUtil.Instance.GetStarsBalance());
            }
        }

        [Fact]
        public void AnItemDiscount_TakesItsPercentOffThatItemsPrice_AndIsUsedUpByThePurchase()
        {
            using (var run = OpenShop(100))
            {
                // The bonus-level discount for level 1 is fetched by its formatted key and applied
                // to the ozzy item only.
                var discount = DiscountCollection.Instance.GetByKey(string.Format(DiscountCollection.KEY_BONUS_LEVEL, 1));
                discount.SetActiveForItem(CatCustomizationKit.Instance.GetItemByNameKey("ozzy"));
                run.Do("click Button_Accessory");
                ClickItem(run, "ozzy");
                // Ozzy shows 16 with a -20% label, which is 20 × 0.8. The star item, which has no
                // discount, stays at 30.
                Assert.Equal("16", Text("Cost"));
                Assert.Equal("-20%", Text("ShopWindow/Discount/DiscountLabel"));
                ClickItem(run, "star");
                Assert.Equal("30", Text("Cost"));

                ClickItem(run, "ozzy");
                Buy(run);
                // 100 - 16 = 84, so the discounted price was charged, and the discount is no
                // longer active.
                Assert.Equal(84, ProgressUtil.Instance.GetStarsBalance());
                Assert.False(discount.IsActive());
            }
        }
    }
}
