/*
 * Fake payment backend configured through public fields. Purchase records the product and a
 * deadline testTime seconds ahead, and Update reports testResult to PaymentMain.OnPurchase once
 * the deadline passes. FillBalance adds stars only when fillAmountOnSuccess is set. Only one
 * purchase is tracked at a time, so a new Purchase replaces a pending one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestPayments : MonoBehaviour, IPaymentManager
{
    public bool testResult;
    public bool fillAmountOnSuccess;
    public float testTime = 3f;
    public string currentProductId;

    private float _purchaseTime;

    public void Init(List<Product> products)
    {
        
    }

    public void Purchase(string productId)
    {
        currentProductId = productId;
        _purchaseTime = Time.time + testTime;
    }

    public bool IsConsumedItemsEnabled()
    {
        return false;
    }

    public void Consume(string productId)
    {
    }

    public void RestorePurchases()
    {
        
    }

    public void FillBalance(int fillAmount)
    {
        if (fillAmountOnSuccess)
        {
            ProgressUtil.Instance.AddStarsBalance(fillAmount, true);
        }
    }

    public string GetWaitingTextKey()
    {
        return null;
    }

    public SaleData GetCurrentSale()
    {
        return null;
    }

    private void Update()
    {
        // For example, a purchase at time 10 with testTime 3 reports on the first frame after 13.
        // Clearing the id afterwards prevents a second report.
        if (!string.IsNullOrEmpty(currentProductId) && Time.time > _purchaseTime)
        {
            PaymentMain.Instance.OnPurchase(currentProductId, testResult);
            currentProductId = null;
        }
    }
}
