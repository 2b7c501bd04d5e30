/// <summary>
/// An item of the customization catalogue: a cat model, a skin or an accessory. Whether it is
/// unlocked is kept in the player's progress under its name key.
/// </summary>
public abstract class CatItem
{
    private int _price;
    private int _discountPrice;
    private Level? _levelPrize;

    /// <summary>
    /// levelPrize: the bonus level that wins the item. levelDiscount: the level whose completion
    /// lowers the price to discountPrice.
    /// </summary>
    protected CatItem(string nameKey, int price, bool freeGift = false, Level? levelPrize = null, Level? levelDiscount = null, int discountPrice = -1)
    {
        NameKey = nameKey;
        _price = price;
        FreeGift = freeGift;
        _levelPrize = levelPrize;
        LevelDiscount = levelDiscount;
        _discountPrice = discountPrice;

        // Subclasses may set their own key, e.g. "gift_acc_crown".
        GiftInventoryKey = "gift_" + nameKey;
    }

    public string NameKey
    {
        get;
        private set;
    }

    /// <summary>
    /// Sent to friends without stars, at most once a day.
    /// </summary>
    public bool FreeGift
    {
        get;
        private set;
    }

    public Level? LevelDiscount
    {
        get;
        private set;
    }

    /// <summary>
    /// The item the tutorials teach to buy.
    /// </summary>
    public bool FUIItem
    {
        get;
        protected set;
    }

    /// <summary>
    /// The inventory item a gift of this item is sent as.
    /// </summary>
    public string GiftInventoryKey
    {
        get;
        protected set;
    }

    /// <summary>
    /// "acc.", "skin." or "cat.": the start of the item's text keys and sprite names.
    /// </summary>
    protected abstract string GetPrefix();

    /// <summary>
    /// Free and unlocked (bought) items are always selectable. withAchievements adds the presents
    /// of the achievement levels reached, withLevelPrizes the prizes of the bonus levels completed.
    /// </summary>
    public virtual bool Selectable(bool withAchievements = false, bool withLevelPrizes = false)
    {
        if (IsFree() || !IsLocked())
        {
            return true;
        }

        if (withAchievements && Achieving.Instance.IsUnlockedByAchievement(NameKey))
        {
            return true;
        }

        return withLevelPrizes && _levelPrize.HasValue && ProgressUtil.Instance.IsLevelCompleted(_levelPrize.Value);
    }

    /// <summary>
    /// Locked until bought (or given); free items stay locked too, as nothing unlocks them.
    /// </summary>
    public bool IsLocked()
    {
        return !ProgressUtil.Instance.IsCatItemUnlocked(NameKey);
    }

    public virtual void Unlock(bool value = true)
    {
        ProgressUtil.Instance.UnlockCatItem(NameKey, value);
    }

    public bool IsFree()
    {
        return _price <= 0;
    }

    /// <summary>
    /// The price in stars. With the discount, a completed discount level gives the discount price
    /// and an active item discount takes its percent off.
    /// </summary>
    public int GetInternalCost(bool withDiscount = true)
    {
        if (!withDiscount)
        {
            return _price;
        }

        int cost = _IsLevelDiscountAchieved() ? _discountPrice : _price;

        Discount discount = DiscountCollection.Instance.GetDiscountForItem(this);
        if (discount != null)
        {
            cost = cost * (100 - discount.DiscountPercent) / 100;
        }

        return cost;
    }

    /// <summary>
    /// The percent taken off the price, 0 when nothing is.
    /// </summary>
    public int GetDiscountPercent()
    {
        Discount discount = DiscountCollection.Instance.GetDiscountForItem(this);
        if (discount != null)
        {
            return discount.DiscountPercent;
        }

        if (_IsLevelDiscountAchieved() && _price > 0)
        {
            return UnityEngine.Mathf.RoundToInt((_price - _discountPrice) * 100f / _price);
        }

        return 0;
    }

    public bool IsLevelPrize(Level lvl)
    {
        return _levelPrize.HasValue && _levelPrize.Value.ID == lvl.ID;
    }

    public bool IsLevelDiscount(Level lvl)
    {
        return LevelDiscount.HasValue && LevelDiscount.Value.ID == lvl.ID;
    }

    /// <summary>
    /// Items bought with stars can always be sent; a free gift waits a day after the last one.
    /// </summary>
    public bool CanMakeGiftNow()
    {
        return !FreeGift || ProgressUtil.IsDayPassedSince(ProgressUtil.Instance.GetLastFreeGiftTicks());
    }

    public string GetLocalizedName()
    {
        return Language.Get(GetPrefix() + NameKey, "Customization");
    }

    public string GetLocalizedDescription()
    {
        return Language.Get(GetPrefix() + NameKey + ".description", "Customization");
    }

    public string GetSpriteName()
    {
        return GetPrefix() + NameKey;
    }

    public string GetSpriteNameSmall()
    {
        return GetSpriteName() + "_small";
    }

    public string GetSpriteSelected()
    {
        return GetSpriteName() + "_selected";
    }

    private bool _IsLevelDiscountAchieved()
    {
        return LevelDiscount.HasValue && _discountPrice >= 0 && ProgressUtil.Instance.IsLevelCompleted(LevelDiscount.Value);
    }
}
