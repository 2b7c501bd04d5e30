/*
 * Payment manager for the Facebook canvas. A purchase opens the FB canvas pay dialog for the
 * product's page URL with the requested quantity. The callback parses the JSON response and
 * reports the outcome to PaymentMain, while Init does nothing.
 */
using System.Collections.Generic;
using Facebook;

public class FBCanvasPaymentManager : BasePaymentManager
{
    private const string PRODUCTS_BASE_URL = "https://games.example/games/cat_fb/product_{0}.html";

    public override void Init(List<Product> products)
    {
    }

    public override void Purchase(string productId)
    {
        // Buys a single item; the overload below lets callers buy several.
        Purchase(productId, 1);
    }

    public void Purchase(string productId, int quantity)
    {
        string productUrl = string.Format(PRODUCTS_BASE_URL, productId);
        ExternalJS.Log("Purchase " + productUrl);
        int quantity2 = quantity;
        FB.Canvas.Pay(productUrl, "purchaseitem", quantity2, null, null, null, null, null,
            x => { _PurchaseCallback(productId, x); });
    }

    private void _PurchaseCallback(string productId, FBResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            ExternalJS.Log("Payment success productId = " + productId + " response = " + result.Text);
            Dictionary<string, object> json = JSONUtil.Deserialize(result.Text) as Dictionary<string, object>;
            string paymentID = json["payment_id"].ToString();
            int quantity = int.Parse(json["quantity"].ToString());
            string status = json["status"].ToString();
            string signedRequest = json["signed_request"].ToString();
            // Success requires both an empty error and a status of completed, and the quantity
            // passed on comes from the response rather than the request.
            PaymentMain.Instance.OnPurchase(productId, "completed".Equals(status), quantity);
            return;
        }

        ExternalJS.LogError("Payment failed productId = " + productId + " error = " + result.Error);
        // Any error is reported as a failed purchase of one item.
        PaymentMain.Instance.OnPurchase(productId, false, 1);
    }
}
