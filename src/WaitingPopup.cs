/*
 * Waiting popup for payments. It shows the payment module's waiting text when opened, then swaps
 * in a success or failure message on OnPurchase.
 */
using UnityEngine;

public class WaitingPopup : PopupWindow
{
    public UILabel label;

    public override void Init(params GameObject[] showObjects)
    {
        base.Init(showObjects);

        // Falls back to "payment.waiting" when PaymentMain supplies no key.
        var key = PaymentMain.Instance.GetWaitingTextKey() ?? "payment.waiting";
        label.SetLocalizedText(Language.Get(key));
    }

    public void OnPurchase(string purchaseId, bool success)
    {
        string key;
        if(success)
        {
            // Only the purchase id "paid_version" gets the ad-related success text. Every other
            // successful purchase shows the coins text.
            if("paid_version".Equals(purchaseId))
            {
                key = "payment.success.ad";
            }
            else
            {
                key = "payment.success.coins";
            }
        }
        else
        {
            key = "payment.fail";
        }

        label.SetLocalizedText(Language.Get(key));
    }
}
