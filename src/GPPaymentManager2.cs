/*
 * Google Play billing manager built on AndroidInAppPurchaseManager events. Init registers product
 * keys, subscribes handlers and loads the store. Billing setup then triggers a request for product
 * details, and when that finishes the owned SKUs go to PaymentMain.OnPurchasesLoad and isInited
 * becomes true. Purchases that PaymentMain says need consuming are consumed first and reported
 * only after the consume event; others are reported straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class GPPaymentManager2 : BasePaymentManager
{
    /// <summary>
    /// Static, so the flag is shared by all instances and stays true once set.
    /// </summary>
    private static bool _isInited = false;

    public override void Init(List<Product> products)
    {
        GUILog.AddLine("gp", "init");
        // Every product key is registered before loadStore so billing knows which SKUs belong to
        // the game.
        products.ForEach(x => SA_Singleton<AndroidInAppPurchaseManager>.Instance.addProduct(x.Key));

        GUILog.AddLine("gp", "add product");

        // The purchase and consume handlers stay attached for the manager's life, while the setup
        // handler detaches itself after its first call.
        AndroidInAppPurchaseManager.ActionProductPurchased += _OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += _OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += _OnBillingConnected;

        SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore(
            "YOUR_GOOGLE_PLAY_LICENSE_KEY");

        GUILog.AddLine("gp", "load store");
    }

    public override void Purchase(string productId)
    {
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.purchase(productId);
    }

    public override bool IsConsumedItemsEnabled()
    {
        return true;
    }

    public override void Consume(string productId)
    {
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.consume(productId);
    }


    public static bool isInited
    {
        get { return _isInited; }
    }

    private void _OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // A purchase that needs consuming is not reported here; _OnProductConsumed reports it once
        // the consume succeeds, so the item is granted only after consumption.
        if(purchase.state == GooglePurchaseState.PURCHASED && PaymentMain.Instance.NeedConsume(purchase.SKU))
        {
            Consume(purchase.SKU);
        }
        else
        {
            // Purchases that need no consuming, and purchases in any other state, are reported
            // here, with success only for PURCHASED.
            PaymentMain.Instance.OnPurchase(purchase.SKU, purchase.state == GooglePurchaseState.PURCHASED);
        }
    }

    private void _OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        // Reports the consumed purchase as a success only if its state is PURCHASED.
        PaymentMain.Instance.OnPurchase(purchase.SKU, purchase.state == GooglePurchaseState.PURCHASED);
    }

    private void _OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            AndroidMessage.Create("Product Purchased", result.purchase.SKU, true);
            _OnProcessingPurchasedProduct(result.purchase);
        }
        else
        {
            // A failed purchase only shows a message, and PaymentMain.OnPurchase is not called.
            AndroidMessage.Create("Product Purchase Failed",
                result.response.ToString() + " " + result.message, false);
        }


        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
    }

    private void _OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {
            AndroidMessage.Create("Product Consumed", result.purchase.SKU, true);
            _OnProcessingConsumeProduct(result.purchase);
        }
        else
        {
            // A failed consume also only shows a message, so that purchase is never reported to
            // PaymentMain.
            AndroidMessage.Create("Product Cousume Failed",
                result.response.ToString() + " " + result.message, false);
        }


        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
    }

    private void _OnBillingConnected(BillingResult result)
    {
        // Detaches itself so billing setup is handled only once, even if the event is raised
        // again.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= _OnBillingConnected;


        if (result.isSuccess)
        {
            //Store connection is Successful. Next we loading product and customer purchasing details
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.retrieveProducDetails();
            // The retrieve handler is attached only after a successful setup; on failure
            // initialization stops here and isInited stays false.
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished +=
                _OnRetrieveProductsFinised;
        }


        AndroidMessage.Create("Connection Responce",
            result.response.ToString() + " " + result.message, true);

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    private void _OnRetrieveProductsFinised(BillingResult result)
    {
        // One-shot as well: detaches before handling the result.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -=
            _OnRetrieveProductsFinised;


        if (result.isSuccess)
        {
            _isInited = true;

            AndroidMessage.Create("Success",
                "Billing init complete inventory contains: " +
                SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.purchases.Count + " products", true);


            List<string> purchaseList = new List<string>();
            foreach (GooglePurchaseTemplate purchaseItem in SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory
                .purchases)
            {
                GUILog.AddLine("gp", "purchased item : " + purchaseItem.SKU + " state = " + purchaseItem.state);
                // Only PURCHASED entries count as owned; other states are logged and skipped, and
                // an empty list is still passed on.
                if (purchaseItem.state == GooglePurchaseState.PURCHASED)
                {
                    purchaseList.Add(purchaseItem.SKU);
                }
            }

            PaymentMain.Instance.OnPurchasesLoad(purchaseList);
        }
        else
        {
            // On failure isInited stays false and OnPurchasesLoad is not called.
            AndroidMessage.Create("Connection Responce",
                result.response.ToString() + " " + result.message, true);
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }
}
