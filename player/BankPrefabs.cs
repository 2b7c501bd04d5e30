// The bank, waiting, sales and daily bonus popups, for the player's prefab registry.
using UnityEngine;

namespace Player
{
    public static class BankPrefabs
    {
        /// <summary>The star packs that the bank sells (PaymentMain's products without a discount).</summary>
        static readonly int[] Packs = { 20, 50, 140, 300, 1000 };

        public static void Register()
        {
            Engine.RegisterPrefab(GUIConst.POPUP_BANK_NAME, Bank);
            Engine.RegisterPrefab(GUIConst.POPUP_WAITING, Waiting);
            Engine.RegisterPrefab(GUIConst.SALES_POPUP_DIALOG, Sales);
            Engine.RegisterPrefab(GUIConst.DAILY_BONUS_POPUP_DIALOG, DailyBonus);
        }

        /// <summary>The bank: a buy button per pack ("Pack20" ...) with its price label ("Label"), its discount badge
        /// and the pack's stars label, and the close button. A purchase's answer closes the bank.</summary>
        static GameObject Bank()
        {
            var go = new GameObject("PopupBank", typeof(UIPanel));
            var bank = go.AddComponent<PopupWindowBank>();
            bank.getInactive = true;
            bank.valuesStars = new string[Packs.Length];
            bank.labelsStars = new UILabel[Packs.Length];
            bank.buttons = new ButtonBase[Packs.Length + 1];
            for (int i = 0; i < Packs.Length; i++)
            {
                var pack = MenuScene.Button<ButtonConfirm>(go, "Pack" + Packs[i], "purchase", true,
                    "strPurchase", Packs[i] + "_stars", "fillAmount", Packs[i], "hideObjects", new[] { go });
                pack.transform.localPosition = new Vector3(0, 120 - 60 * i, 0);
                Ui.Label(pack.gameObject, "Label", "").transform.localPosition = new Vector3(100, 0, 0);
                pack.discountSprite = Ui.Sprite(pack.gameObject, "Discount", "discount");
                Ui.Label(pack.discountSprite.gameObject, "DiscountLabel", "");
                bank.valuesStars[i] = Packs[i].ToString();
                bank.labelsStars[i] = Ui.Label(pack.gameObject, "Stars", "");
                bank.buttons[i] = pack;
            }
            bank.buttons[Packs.Length] = OptionsPrefabs.Close(go, "BankClose");
            return go;
        }

        /// <summary>The popup that a purchase waits in: the text of its state and the close button.</summary>
        static GameObject Waiting()
        {
            var go = new GameObject("WaitingPopup", typeof(UIPanel));
            var waiting = go.AddComponent<WaitingPopup>();
            waiting.getInactive = true;
            waiting.label = Ui.Label(go, "WaitingLabel", "");
            waiting.buttons = new[] { OptionsPrefabs.Close(go, "WaitingClose") };
            return go;
        }

        /// <summary>The sale's dialog, kept inactive so that Init fades it in. Its buttons leave the closing to
        /// SalesNotification, which opens the bank on "Button Yes".</summary>
        static GameObject Sales()
        {
            var go = new GameObject("SalesPopupDialog", typeof(UIPanel));
            var dialog = go.AddComponent<SalesPopupDialog>();
            dialog.label = OptionsPrefabs.Localized(go, "SalesLabel", "sales.text");
            dialog.buttons = new[] { OptionsPrefabs.Confirm(go, "Button Yes", true, -100, false), OptionsPrefabs.Confirm(go, "Button No", false, 100, false) };
            dialog.closeButtons = new ButtonBase[0];
            go.SetActive(false);
            return go;
        }

        /// <summary>The daily bonus dialog, kept inactive so that Init fades it in: five days, each with its
        /// background, day and award labels and its animation, and the button that takes the bonus.</summary>
        static GameObject DailyBonus()
        {
            var go = new GameObject("DailyBonusPopupDialog", typeof(UIPanel));
            go.SetActive(false);
            var dialog = go.AddComponent<DailyBonusPopupDialog>();
            dialog.spriteDaysBg = new UISprite[5];
            dialog.labelsDays = new UILabel[5];
            dialog.labelsAwards = new UILabel[5];
            dialog.goAnims = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                var day = Ui.Sprite(go, "Day" + (i + 1), "db_2_day");
                day.transform.localPosition = new Vector3(-200 + 100 * i, 0, 0);
                dialog.spriteDaysBg[i] = day;
                dialog.labelsDays[i] = Ui.Label(day.gameObject, "DayLabel", "");
                dialog.labelsAwards[i] = Ui.Label(day.gameObject, "AwardLabel", "");
                dialog.goAnims[i] = Ui.Child(day.gameObject, "Anim", typeof(Animation));
            }
            dialog.buttons = new[] { OptionsPrefabs.Confirm(go, "Button Take", true, 0) };
            dialog.closeButtons = new ButtonBase[0];
            return go;
        }
    }
}
