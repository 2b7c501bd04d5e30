/*
 * Represents one discount whose on/off state or target item is stored in ProgressUtil under its
 * key, not in the object itself. A discount is turned on either with a plain marker through
 * SetActive or for one customization item through SetActiveForItem, and Use consumes an active
 * one. Stars discounts also change the store purchase key through GetModifiedPurchaseKey.
 */
using System.Collections.Generic;
using UnityEngine;

public class Discount
{
    public Discount(string key, DiscountUsageType usageType, int percent)
    {
        Key = key;
        UsageType = usageType;
        // Keeps the percent in 1..99, so 0 becomes 1 and 120 becomes 99.
        DiscountPercent = Mathf.Clamp(percent, 1, 99);
    }

    public string Key { get; private set; }
    public DiscountUsageType UsageType { get; private set; }
    public int DiscountPercent { get; private set; }

    public bool IsActive()
    {
        return ProgressUtil.Instance.IsDiscountActive(Key);
    }

    public bool SetActiveForRandomItem()
    {
        List<CatItem> items = new List<CatItem>();
        foreach ( KeyValuePair<string, CatItem> kvp in CatCustomizationKit.Instance )
        {
            items.Add(kvp.Value);
        }

        // Candidates are items that are not selectable, not cat models, not FUIItem and have no
        // level discount. They must also not already be the target of another discount.
        items =
            items.FindAll(
                item => !item.Selectable() && !(item is CatModel) && !item.FUIItem && !item.LevelDiscount.HasValue &&
                        DiscountCollection.Instance.GetAllDiscounts().Find(d => d != this && d.IsActiveForItem(item)) == null);
        if (items.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so the index is 0..Count-1. With no
            // candidates nothing is stored and false is returned.
            SetActiveForItem(items[Random.Range(0, items.Count)]);
            return true;
        }

        return false;
    }

    public void SetActive(bool value)
    {
        // Null clears the stored value, and a fixed marker string marks the discount active
        // without tying it to an item.
        ProgressUtil.Instance.SetActiveDiscount(Key, value ? "active" : null);
    }

    public void SetActiveForItem(CatItem catItem)
    {
        ProgressUtil.Instance.SetActiveDiscount(Key, catItem.NameKey);
    }

    public bool IsActiveForItem(CatItem catItem)
    {
        // Compares the item's NameKey with the stored value, so a discount that was cleared or set
        // with the plain marker matches no item.
        return catItem.NameKey.Equals(ProgressUtil.Instance.GetDiscountValue(Key));
    }

    public CatItem GetCatItemThisDiscountFor()
    {
        string value = ProgressUtil.Instance.GetDiscountValue(Key);

        if (!string.IsNullOrEmpty(value))
        {
            return CatCustomizationKit.Instance.GetItemByNameKey(value);
        }


        return null;
    }

    /// <summary>
    /// One-shot consumption: deactivates the discount and returns true only when it was active,
    /// otherwise returns false and changes nothing.
    /// </summary>
    public bool Use()
    {
        if ( IsActive() )
        {
            SetActive(false);
            return true;
        }

        return false;
    }

    public string GetModifiedPurchaseKey(string key)
    {
        // Only Stars discounts append a fixed suffix; other usage types return the key unchanged.
        return key + (UsageType == DiscountUsageType.Stars ? "_dc5" : string.Empty);
    }
}
