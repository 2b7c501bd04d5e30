/*
 * Bank window. After the base Init shows it, each confirm button gets its price text, adjusted for
 * any stars discount. Each star amount label is marked " x2" while a sale is running.
 */
using UnityEngine;

public class PopupWindowBank : PopupWindow
{
    public string[] valuesStars;
    public UILabel[] labelsStars;

    public override void Init(params GameObject[] showObjects)
    {
        base.Init(showObjects);
        foreach (var b in buttons)
        {
            b.showObjects = showObjects;

            // Set payment price
            if (b is ButtonConfirm)
            {
                ButtonConfirm buttonConfirm = (ButtonConfirm)b;
 
                Discount discount = DiscountCollection.Instance.GetDiscountForStars(buttonConfirm.strPurchase);
                buttonConfirm.UpdateDCStars();

                // With a discount, the price is looked up under the discount's modified purchase
                // key instead of the plain one.
                string priceKey = discount != null ? discount.GetModifiedPurchaseKey(buttonConfirm.strPurchase) : buttonConfirm.strPurchase;
                int priceValue;
                // If no price is known for the key, the button keeps its current label.
                if(PaymentMain.Instance.TryGetPriceValue(priceKey, out priceValue))
                {
                    Debug.Log(priceKey + " " + priceValue);
                    UILabel price = b.transform.Find("Label").GetComponent<UILabel>();
                    // The value is divided by 100 for display, so 499 shows as "$ 4.99".
                    price.SetLocalizedText(string.Format("$ {0}", (priceValue/100.0f).ToString("F2")));
                }
            }
        }

        SaleData sale = PaymentMain.Instance.CurrentSale;
        // labelsStars must be at least as long as valuesStars, since both are indexed together.
        for(int i = 0; i < valuesStars.Length; ++i)
        {
            var value = valuesStars[i];
            if(sale != null)
            {
                value += " x2";
            }
            labelsStars[i].SetLocalizedText(value);
        }
    }
}
