/// <summary>
/// A fur of the catalogue. CatCustomizer puts on the material of its SkinNumber.
/// </summary>
public class CatSkin : CatItem
{
    private CatModel _unlocker;

    public CatSkin(string nameKey, int skinNumber, int price, bool freeGift = false, Level? levelDiscount = null, int discountPrice = -1)
        : base(nameKey, price, freeGift, null, levelDiscount, discountPrice)
    {
        SkinNumber = skinNumber;
    }

    /// <summary>
    /// Starts at 1.
    /// </summary>
    public int SkinNumber
    {
        get;
        private set;
    }

    /// <summary>
    /// The cat whose default skin this is: the skin is selectable while that cat is.
    /// </summary>
    public void SetUnlocker(CatModel model)
    {
        _unlocker = model;
    }

    public override bool Selectable(bool withAchievements = false, bool withLevelPrizes = false)
    {
        return base.Selectable(withAchievements, withLevelPrizes) || (_unlocker != null && _unlocker.Selectable(withAchievements, withLevelPrizes));
    }

    protected override string GetPrefix()
    {
        return "skin.";
    }
}
