/*
 * Implements the payment interface with no effect. Every action does nothing, consumable items are
 * reported as disabled, and the waiting text key and current sale are null.
 */
using System.Collections.Generic;

public class NoPayments : IPaymentManager
{
    public void Init(List<Product> products)
    {
    }

    public void Purchase(string productId)
    {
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
    }

    public string GetWaitingTextKey()
    {
        return null;
    }

    public SaleData GetCurrentSale()
    {
        return null;
    }
}
