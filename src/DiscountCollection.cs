/*
 * Lazily created singleton holding a fixed set of discounts. They are kept both in a dictionary
 * for lookup by key and in a list in creation order for searches. It builds three RandomCatItem
 * discounts for bonus levels and one Stars discount. It looks up the discount tied to a given item
 * or the active Stars discount, and on iOS it filters the latter by product.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class DiscountCollection : IEnumerable<KeyValuePair<string, Discount>>
{
    public const string KEY_BONUS_LEVEL = "bonus_lvl_{0}";
    public const string KEY_DAILY_5 = "daily_5";
    private static DiscountCollection _instance;

    private Dictionary<string, Discount> _discounts;
    private List<Discount> _discountsList;

    private DiscountCollection()
    {
        _discounts = new Dictionary<string, Discount>();
        _discountsList = new List<Discount>();

        for (int i = 1; i <= 3; i++)
        {
            // Gives keys bonus_lvl_1..3 with percents 20, 50 and 80; for i = 2 the percent is 20 +
            // 30 * 1 = 50.
            _AddNewDiscount(new Discount(string.Format(KEY_BONUS_LEVEL, i), DiscountUsageType.RandomCatItem, 20 + 30 * (i - 1)));
        }

        _AddNewDiscount(new Discount(KEY_DAILY_5, DiscountUsageType.Stars, 50));
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _discounts.GetEnumerator();
    }

    public static DiscountCollection Instance
    {
        get { return _instance ?? (_instance = new DiscountCollection()); }
    }


    public IEnumerator<KeyValuePair<string, Discount>> GetEnumerator()
    {
        return _discounts.GetEnumerator();
    }

    public List<Discount> GetAllDiscounts()
    {
        // Returns a copy, so callers can filter or change the list without touching the
        // collection.
        return new List<Discount>(_discountsList);
    }

    public Discount GetDiscountForItem(CatItem item)
    {
        // Returns the first RandomCatItem discount whose stored target is this item, or null when
        // none is.
        return _discountsList.Find(x => x.UsageType == DiscountUsageType.RandomCatItem && x.IsActiveForItem(item));
    }

    public Discount GetDiscountForStars()
    {
        return _discountsList.Find(x => x.UsageType == DiscountUsageType.Stars && x.IsActive());
    }

    public Discount GetDiscountForStars( string strPurchase )
    {
        Discount discount = _discountsList.Find(x => x.UsageType == DiscountUsageType.Stars && x.IsActive());
        // On iOS an active Stars discount applies only to products marked IOSDiscountable; other
        // platforms get it for any product.
        if ( ApplicationUtil.Instance.PlatformSettings is IOSPlatformSettings && discount != null )
        {
            Product prod = PaymentMain.Instance.GetProductInfo( strPurchase );

            return prod.IOSDiscountable ? discount : null;
        }

        return discount;
    }

    public Discount GetByKey(string key)
    {
        // Returns null for an unknown key instead of throwing.
        return _discounts.ContainsKey(key) ? _discounts[key] : null;
    }

    private void _AddNewDiscount(Discount discount)
    {
        // Dictionary.Add throws on a duplicate key, so each discount key must be unique, and the
        // dictionary and list must always be updated together.
        _discounts.Add(discount.Key, discount);
        _discountsList.Add(discount);
    }
}
