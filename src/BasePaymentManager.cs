/*
 * Shared base for store-specific payment managers. Subclasses must supply Init and Purchase, while
 * the other interface members default to no consumable items, no restore, no waiting text and no
 * current sale.
 */
using System.Collections.Generic;

public abstract class BasePaymentManager : IPaymentManager
{
    public abstract void Init(List<Product> products);
    public abstract void Purchase(string productId);

    public virtual bool IsConsumedItemsEnabled()
    {
        return false;
    }

    /// <summary>
    /// Subclasses that return true from IsConsumedItemsEnabled must override this, because the base
    /// version throws.
    /// </summary>
    public virtual void Consume(string productId)
    {
        throw new System.NotSupportedException();
    }

    public virtual void RestorePurchases()
    {
        
    }

    public void FillBalance(int fillAmount) //adds to stars
    {
        ProgressUtil.Instance.AddStarsBalance(fillAmount, shouldAnim: true, saveToCloud: false, withPrefs: false);
    }

    public virtual string GetWaitingTextKey()
    {
        return null;
    }

    public SaleData GetCurrentSale()
    {
        return null;
    }
}
