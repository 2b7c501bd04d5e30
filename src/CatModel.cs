/// <summary>
/// A cat of the catalogue. Its prefab is "cc_" + ModelId.
/// </summary>
public class CatModel : CatItem
{
    public CatModel(string nameKey, string modelId, CatGender gender, int price, bool freeGift, string defaultSkinKey,
        Level? levelDiscount = null, int discountPrice = -1)
        : base(nameKey, price, freeGift, null, levelDiscount, discountPrice)
    {
        ModelId = modelId;
        Gender = gender;
        DefaultSkinKey = defaultSkinKey;
    }

    public string ModelId
    {
        get;
        private set;
    }

    public CatGender Gender
    {
        get;
        private set;
    }

    /// <summary>
    /// The skin the cat wears while none is chosen; owning the cat makes it selectable.
    /// </summary>
    public string DefaultSkinKey
    {
        get;
        private set;
    }

    protected override string GetPrefix()
    {
        return "cat.";
    }
}
