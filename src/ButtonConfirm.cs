/*
 * A confirm button with three modes: a store purchase, a purchase paid with in-game stars, or a
 * plain confirm that runs the base action and reports the confirm flag. Purchase results arrive in
 * OnPurchase, which runs the base action, clears the pending flag, notifies the receiver and
 * listeners, and passes the result to the waiting popup. The button plays no click sound of its
 * own.
 */
using UnityEngine;

public sealed class ButtonConfirm : ButtonBase
{
    public string methodName = "OnConfirm";
    public bool confirm = true;
    public GameObject eventReciever;
    public bool purchase;
    public string strPurchase;
    public bool purchasing;
    public int fillAmount;
    public string inventoryItem = string.Empty;
    public string inventoryAdditionalInfo = string.Empty;
    public bool internalPurchase;
    public int internalCost;
    public UISprite discountSprite;
    public Discount discount;
    private WaitingPopup _waitingPopup;
    public event System.Action<bool> OnConfirmAction;

    public void UnsubscribeFromAll()
    {
        OnConfirmAction = null;
    }

    public override void PlayButtonSound()
    {
    }

    protected override void Act()
    {
        if (purchase)
        {
            // The purchasing flag blocks a second store request until OnPurchase clears it, and a
            // waiting popup stays up in the meantime.
            if (!purchasing)
            {
                purchasing = true;
                _waitingPopup = PopupWindow.GetInstance<WaitingPopup>("GUI/Popups/WaitingPopup");
                _waitingPopup.Init();
                // A positive fillAmount sends the item through the star purchase, with any active
                // star discount applied.
                if (fillAmount > 0)
                {
                    var activeDiscount = DiscountCollection.Instance.GetDiscountForStars(strPurchase);
                    PaymentMain.Instance.PurchaseStars(strPurchase, OnPurchase, activeDiscount);
                }
                else
                {
                    PaymentMain.Instance.Purchase(strPurchase, OnPurchase);
                }
            }
        }
        else if (internalPurchase)
        {
            var progressUtil = ProgressUtil.Instance;
            var dc = discount;
            // If the spend succeeds, the result path runs at once with success true. Otherwise the
            // panels close and the bank popup opens with hideObjects.
            if (progressUtil.TrySpendStars(internalCost, inventoryItem, 1, dc))
            {
                OnPurchase(string.Empty, true, 0);
                if (GoogleAnalyticsWrapper.instance)
                {
                    GoogleAnalyticsWrapper.instance.LogEvent("in-game purchases", inventoryItem, discount != null ? "discount" : inventoryAdditionalInfo, 0);
                }
            }
            else
            {
                foreach (var item in hideObjects)
                {
                    GUIManager.Instance.HidePanel(item);
                }
                var popup = PopupWindow.GetInstance<PopupWindowBank>("GUI/Popups/PopupBank");
                popup.Init(hideObjects);
            }
        }
        else
        {
            base.Act();

            if (eventReciever && !string.IsNullOrEmpty(methodName))
            {
                // This message is sent in addition to any message the base action sends, and it
                // carries the confirm flag as its argument.
                eventReciever.SendMessage(methodName, System.Convert.ToBoolean(confirm), SendMessageOptions.DontRequireReceiver);
            }

            if (OnConfirmAction != null)
            {
                OnConfirmAction(confirm);
            }
        }
    }

    public void OnPurchase(string purchaseId, bool success, int quantity)
    {
        // The base action runs only while this object is active, so a result that arrives after
        // the panel has closed changes no panels.
        if (NGUITools.GetActive(gameObject))
        {
            base.Act();
        }

        if (purchasing)
        {
            purchasing = false;
        }

        if (eventReciever && !string.IsNullOrEmpty(methodName))
        {
            eventReciever.SendMessage(methodName, System.Convert.ToBoolean(success), SendMessageOptions.DontRequireReceiver);
        }

        if (OnConfirmAction != null)
        {
            // Listeners receive the confirm flag, while the receiver above received the success
            // value.
            OnConfirmAction(confirm);
        }

        if (_waitingPopup)
        {
            _waitingPopup.OnPurchase(purchaseId, success);
        }
    }

    public void UpdateDCStars()
    {
        if (!discountSprite)
        {
            return;
        }
        
        // The discount badge is shown only when a star discount exists, with a label such as
        // "-20%".
        var discount = DiscountCollection.Instance.GetDiscountForStars(strPurchase);
        NGUITools.SetActive(discountSprite.gameObject, discount != null);
        if (discount != null)
        {
            discountSprite.GetComponentInChildren<UILabel>().SetLocalizedText(string.Format("-{0}%", discount.DiscountPercent));
        }
    }
}
