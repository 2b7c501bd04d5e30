/*
 * App Store payment manager built on IOSInAppPurchaseManager events. Init registers the
 * iOS-accessible products under prefixed identifiers, subscribes to restore, verification,
 * StoreKit init and transaction events, then loads the store. A successful init calls
 * PaymentMain.OnInit. Each transaction is mapped back to the plain product key before
 * PaymentMain.OnPurchase, and restored purchases arrive through the same transaction handler as
 * new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IOSPaymentManager2 : BasePaymentManager
{
    public override void Init(List<Product> products)
    {
        foreach ( Product prod in products )
        {
            // Products without IOSAccessible are never registered with the store.
            if ( prod.IOSAccessible )
            {
                ISN_Singleton<IOSInAppPurchaseManager>.Instance.addProductId(_SpecifyProductId(prod.Key));
            }
        }


        IOSInAppPurchaseManager.OnRestoreComplete += _OnRestoreComplete;
        IOSInAppPurchaseManager.OnVerificationComplete += _OnVerificationComplete;
        // A failed init is only logged, and sent to analytics when the wrapper exists, so
        // PaymentMain.OnInit is not called.
        IOSInAppPurchaseManager.OnStoreKitInitComplete += x =>
        {
            if (x.IsSucceeded)
            {
                GUILog.AddLine("inapp", "on store init complete");
                PaymentMain.Instance.OnInit();
            }
            else
            {
                GUILog.AddLine("inapp",
                    "on store init failed " + x.Error.Code + " " + x.Error.Description);
                if (GoogleAnalyticsWrapper.instance)
                {
                    GoogleAnalyticsWrapper.instance.LogException("store init error",
                        x.Error.Description,
                        x.Error.Code,
                        false);
                }
            }
        };

        IOSInAppPurchaseManager.OnTransactionComplete += _OnTransactionComplete;



        // The store is loaded last, after every handler is attached.
        IOSInAppPurchaseManager.Instance.loadStore();
    }

    public override void Purchase(string productId)
    {
        // Callers pass the plain key, and the store id gets the same prefix as in Init.
        IOSInAppPurchaseManager.Instance.buyProduct(_SpecifyProductId(productId));
    }

    public override void RestorePurchases()
    {
        // Restored items come back through _OnTransactionComplete in the Restored state;
        // _OnRestoreComplete only shows the final message.
        IOSInAppPurchaseManager.Instance.restorePurchases();
    }

    public bool RefillingBalanceAfterPurchasing()
    {
        return false;
    }

    public override string GetWaitingTextKey()
    {
        return "payment.waiting.ios";
    }

    private string _SpecifyProductId( string input )
    {
        // Store ids are the plain key with a fixed prefix, which _DespecifyProductId reverses.
        return "ltcip_" + input;
    }

    private string _DespecifyProductId(string output)
    {
        // Replace removes every occurrence of the prefix, not just a leading one, and leaves ids
        // without it unchanged.
        return output.Replace( "ltcip_", string.Empty );
    }

    private void _OnTransactionComplete(IOSStoreKitResult res)
    {
        GUILog.AddLine("inapp", "on transaction complete " + res.ProductIdentifier + " " + res.State);

        switch (res.State)
        {
            case InAppPurchaseState.Purchased:
            // A restored purchase is granted exactly like a new one.
            case InAppPurchaseState.Restored:
                PaymentMain.Instance.OnPurchase(_DespecifyProductId( res.ProductIdentifier ), true);
                break;

            case InAppPurchaseState.Deferred:
                // A deferred transaction reports nothing to PaymentMain.
                break;

            case InAppPurchaseState.Failed:
                // A failure is reported and, when the analytics wrapper exists, the StoreKit error
                // is logged.
                PaymentMain.Instance.OnPurchase(_DespecifyProductId(res.ProductIdentifier), false);
                if (GoogleAnalyticsWrapper.instance)
                {
                    GoogleAnalyticsWrapper.instance.LogException("transaction failed",
                        res.Error.Description,
                        res.Error.Code,
                        false);
                }
                break;
        }
    }

    private void _OnRestoreComplete(IOSStoreKitRestoreResult res)
    {
        if (res.IsSucceeded)
        {
            GUILog.AddLine("inapp", "On Restore Complete success");
            IOSNative.showMessage("Success", "Restore Completed", true);
        }
        else
        {
            GUILog.AddLine("inapp", "On Restore Failed error code = " + res.Error.Code + " " + res.Error.Description);
            if (GoogleAnalyticsWrapper.instance)
            {
                GoogleAnalyticsWrapper.instance.LogException("restore purchases error",
                    res.Error.Description,
                    res.Error.Code,
                    false);
            }
            IOSNative.showMessage("Fail", "Restore Failed", true);
        }
    }

    private void _OnVerificationComplete(IOSStoreKitVerificationResponse response)
    {
        GUILog.AddLine("inapp", response.status + " " + response.receipt);
        // Verification results are only logged and shown and do not affect purchase reporting.
        IOSNative.showMessage("Verification", "Transaction verification status: " + response.status.ToString(), true);
        Debug.Log("ORIGINAL JSON ON: " + response.originalJSON);
    }

    private void _OnInitialized(UnionAssets.FLE.CEvent e)
    {
        PaymentMain.Instance.OnInit();
    }
}
