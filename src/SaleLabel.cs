/*
 * Shows this object only while a sale is current, checking once at Start and again on every
 * sales-data update.
 */
using UnityEngine;

public class SaleLabel : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(PaymentMain.Instance.CurrentSale != null);
        PaymentMain.Instance.SalesDataUpdated += _OnSalesDataUpdated;
    }

    public void _OnSalesDataUpdated()
    {
        gameObject.SetActive(PaymentMain.Instance.CurrentSale != null);
    }
    
    private void OnDestroy()
    {
        // Unsubscribes only while the PaymentMain instance still exists.
        if(!PaymentMain.InstanceIsNull())
        {
            PaymentMain.Instance.SalesDataUpdated -= _OnSalesDataUpdated;
        }
    }
}
