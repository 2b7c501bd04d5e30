/*
 * Restore-purchases button. If PaymentMain is not yet ready at Start, the button hides itself and
 * waits for PurchaseReadyAction to show it again. Pressing it asks PaymentMain to restore
 * purchases.
 */
using System;

public class RestorePurchases : ButtonBase
{
    private void Start()
    {
        if (!PaymentMain.Instance.IsPurchasesRestoreReady())
        {
            PaymentMain.Instance.PurchaseReadyAction += OnPurchasesReady;
            NGUITools.SetActive(gameObject, false);
        }
    }

    public void OnPurchasesReady(object source, EventArgs e)
    {
        NGUITools.SetActive(gameObject, true);
    }

    protected override void Act()
    {
        base.Act();
        
        PaymentMain.Instance.RestorePurchases();
    }
}
