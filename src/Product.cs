/// <summary>
/// Immutable description of a purchasable item: store key, display names for normal and sale
/// periods, price, the stars it grants, and discount and iOS flags. ISGPConsumable is derived and
/// is true exactly when FillAmount is positive, so the star packs are consumable while
/// "paid_version", with a fill of 0, is not.
/// </summary>
public class Product
{
    public Product(string key, string name, string nameSale, int price, int fillAmount = 0, bool discount = false, bool iosDiscountable = true, bool iosAccessible = true)
    {
        Key = key;
        Name = name;
        NameSale = nameSale;
        Price = price;
        FillAmount = fillAmount;
        Discount = discount;
        IOSDiscountable = iosDiscountable;
        IOSAccessible = iosAccessible;
        ISGPConsumable = fillAmount > 0;
    }

    public string Key { get; private set; }

    public string Name { get; private set; }

    public string NameSale { get; private set; }

    public int Price { get; private set; }

    public int FillAmount { get; private set; }

    public bool Discount { get; private set; }

    public bool IOSDiscountable { get; private set; }

    public bool IOSAccessible { get; private set; }

    public bool ISGPConsumable { get; private set; }
}
