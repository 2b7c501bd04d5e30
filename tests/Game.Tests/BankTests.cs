// The bank: packs and prices, buying on Steam; restore and the paid version; the Steam
// sale's label and popup; the daily bonus popup. And the rules: a failed purchase leaves
// the balance as it was; a paid answer (the test's own, on the Steam stand-in) adds the pack's stars once.
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    /// <summary>
    /// Drives the bank from the menu scene: it signs in to the server through ArenaLogin, buys a
    /// pack by clicking it, reads the Steam order the server holds pending, then answers that order
    /// through SteamTestHooks and reads the balance and labels. OpenBank hands a running GameRun to
    /// the caller, who disposes it; Buy needs an open bank and a sign-in first and expects exactly
    /// one pending order. Sale data set on the server and discounts are read only by a restarted
    /// menu. The remaining tests cover restore, the sale popup's frequency and the daily bonus
    /// popup.
    /// </summary>
    public class BankTests
    {
        static GameRun OpenBank()
        {
            // Not wrapped in using here; the caller's using block owns and disposes the run.
            var run = new GameRun(ApplicationUtil.MENU_LEVEL);
            run.Frames(5);
            run.Do("click BankButton");
            run.Frames(20);
            return run;
        }

        /// <summary>The test's own sign-in to the server stand-in (Steam, behind the licence gate, signs in nobody).</summary>
        static void SignIn(GameRun run)
        {
            ArenaConnect.Instance.StartCoroutine(ArenaConnect.Instance.ArenaLogin("test-token"));
            // Five frames let the login coroutine finish before anything is bought.
            run.Frames(5);
        }

        /// <summary>Buys a pack from the open bank; the Steam order that it opened on the server.</summary>
        static ulong Buy(GameRun run, string pack)
        {
            run.Do("click " + pack);
            run.Frames(10);
            Assert.Equal("payment.waiting", Text("WaitingLabel"));
            // Single throws on zero or several pending orders, so each test buys only once.
            return Arena.ArenaServer.PendingSteamOrders().Single();
        }

        [Fact]
        public void Bank_ListsThePacksWithPrices_HalfUnderADiscount_X2InASale()
        {
            using (var run = OpenBank())
            {
                Assert.Equal("$ 0.99", Text("PopupBank/Pack20/Label"));
                Assert.Equal("$ 24.99", Text("PopupBank/Pack1000/Label"));
                Assert.Equal("140", Text("PopupBank/Pack140/Stars"));
                Assert.False(Shown("Pack20/Discount"));

                // Discount and sale data are set before the restart so the new menu loads both.
                DiscountCollection.Instance.GetByKey(DiscountCollection.KEY_DAILY_5).SetActive(true);
                Arena.ArenaServer.SetAppGameData("cat", "steam_sales", "{\"stars_multiplier\":2}");
                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(30);
                run.Do("click BankButton");
                run.Frames(20);
                // 0.99 halves to 0.495 and 24.99 to 12.495, and both show one cent lower, at 0.49
                // and 12.49.
                Assert.Equal("$ 0.49", Text("PopupBank/Pack20/Label"));
                Assert.Equal("$ 12.49", Text("PopupBank/Pack1000/Label"));
                Assert.Equal("-50%", Text("Pack20/Discount/DiscountLabel"));
                // The multiplier only adds " x2" to the label; the star count stays 140.
                Assert.Equal("140 x2", Text("PopupBank/Pack140/Stars"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void BuyingAPack_OpensASteamOrder_WhichSteamNeverPays_TheWaitingPopupCloses()
        {
            using (var run = OpenBank())
            {
                SignIn(run);
                Buy(run, "Pack50");
                // A hundred frames with no answer: the waiting text and zero balance stay as they
                // were.
                run.Frames(100);
                Assert.Equal("payment.waiting", Text("WaitingLabel"));
                Assert.Equal(0, ProgressUtil.Instance.GetStarsBalance());

                run.Do("click WaitingClose");
                run.Frames(20);
                Assert.False(Shown("WaitingPopup"));
                Assert.True(Shown("PopupBank"));
                Assert.Equal(0, ProgressUtil.Instance.GetStarsBalance());
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AFailedPurchase_LeavesTheBalanceAsItWas()
        {
            using (var run = OpenBank())
            {
                // A nonzero balance first, so "unchanged" is told apart from a reset to zero.
                ProgressUtil.Instance.AddStarsBalance(7);
                SignIn(run);
                var order = Buy(run, "Pack20");
                Steamworks.SteamTestHooks.RaiseMicroTxnAuthorizationResponse(order, false);
                run.Frames(20);

                Assert.Equal("payment.fail", Text("WaitingLabel"));
                Assert.Equal(7, ProgressUtil.Instance.GetStarsBalance());
                // A failed answer closes the bank and returns to the main menu.
                Assert.False(Shown("PopupBank"));
                Assert.True(Shown("MainMenu"));
                // The order stays pending on the server after the failure.
                Assert.Equal(new ulong[] { order }, Arena.ArenaServer.PendingSteamOrders());
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void APaidAnswer_AddsThePacksStarsOnce()
        {
            using (var run = OpenBank())
            {
                SignIn(run);
                var order = Buy(run, "Pack20");
                Steamworks.SteamTestHooks.RaiseMicroTxnAuthorizationResponse(order, true);
                run.Frames(20);
                Assert.Equal("payment.success.coins", Text("WaitingLabel"));
                // Pack20 adds 20 stars to an empty balance, and the bank button's label follows.
                Assert.Equal(20, ProgressUtil.Instance.GetStarsBalance());
                Assert.Equal("20", Text("BankButton/StarsBalance"));

                // A second paid answer for the same order, then a restart and a new sign-in.
                Steamworks.SteamTestHooks.RaiseMicroTxnAuthorizationResponse(order, true);
                run.Frames(20);
                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(5);
                SignIn(run);
                run.Frames(20);
                // The balance is still 20 and no order is pending, so the order was settled once.
                Assert.Equal(20, ProgressUtil.Instance.GetStarsBalance());
                Assert.Empty(Arena.ArenaServer.PendingSteamOrders());
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void RestoreAndThePaidVersion_StayUnpaid_NoPaidVersionBonus()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(5);
                Assert.False(Shown("RestoreButton"));
                SignIn(run);
                // Called directly, since its button is hidden.
                PaymentMain.Instance.RestorePurchases();
                run.Frames(20);

                Assert.True(ProgressUtil.Instance.IsFreeVersion());
                Assert.False(ProgressUtil.Instance.IsBonusForPaidVersionUsed());
                Assert.Equal(0, ProgressUtil.Instance.GetStarsBalance());
                // No paid-version key is saved to PlayerPrefs.
                Assert.False(PlayerPrefs.HasKey(ConstProgressKeys.PAID_VERSION));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ASaleOnTheServer_ShowsTheLabelAndItsPopup_NoMoreOftenThanProgressUtilAllows()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(30);
                Assert.False(Shown("SaleLabel"));
                Assert.False(Shown("SalesPopupDialog"));

                Arena.ArenaServer.SetAppGameData("cat", "steam_sales", "{\"stars_multiplier\":2}");
                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(30);
                Assert.True(Shown("SaleLabel"));
                Assert.True(Shown("SalesPopupDialog"));
                // Yes on the sale popup opens the bank, where Pack20 shows the multiplier too.
                run.Do("click Button Yes");
                run.Frames(20);
                Assert.False(Shown("SalesPopupDialog"));
                Assert.True(Shown("PopupBank"));
                Assert.Equal("20 x2", Text("PopupBank/Pack20/Stars"));

                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(30);
                Assert.True(Shown("SaleLabel"));
                // After the next restart the label stays but the popup does not show again.
                Assert.False(Shown("SalesPopupDialog"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void DailyBonusPopup_OpensByItsPath_ShowsItsDaysAndAwards()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(5);
                var dialog = (DailyBonusPopupDialog)PopupDialog.GetInstance(GUIConst.DAILY_BONUS_POPUP_DIALOG);
                // Opened by its constant path and started with null and an empty string.
                dialog.Init(null, string.Empty);
                run.Frames(20);
                Assert.True(Shown("DailyBonusPopupDialog"));
                // Active animations give the days shown, from 1 to 5.
                int days = dialog.goAnims.Count(a => a.activeSelf);
                Assert.InRange(days, 1, 5);
                Assert.Equal("db_2_day", dialog.spriteDaysBg[0].spriteName);
                // The fifth day's background is active only when all five days are shown.
                Assert.Equal(days == 5 ? "db_5_day" : "db_5_day_not_active", dialog.spriteDaysBg[4].spriteName);
                Assert.Equal("award.3", dialog.labelsAwards[2].text);
                Assert.Equal("day", dialog.labelsDays[0].text);

                run.Do("click Button Take");
                run.Frames(20);
                Assert.False(Shown("DailyBonusPopupDialog"));
                // Taking the bonus leaves the star balance at zero.
                Assert.Equal(0, ProgressUtil.Instance.GetStarsBalance());
                Assert.Empty(Engine.Exceptions);
            }
        }
    }
}
