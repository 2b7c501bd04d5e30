/// <summary>
/// Holds compile-time payment identifiers: the paid-version purchase id, five star-pack purchase
/// ids each with a parallel _dc5 id, a prefix string for iOS purchases, an inventory key and text
/// keys grouped under the payment prefix for waiting, success and failure messages. The waiting
/// message has a separate iOS key. Because every member is const, its value is copied into each
/// calling assembly at compile time, so changing one requires rebuilding all of its users.
/// PRICE_JUMPING_ENABLED is a constant false, so any branch on it is fixed when compiled.
/// </summary>
public static class PaymentConst {
    public const string PURCHASE_PAID_VERSION = "paid_version";
    public const string IOS_PURCHASE_PREFIX = "ltcip_";
    public const bool PRICE_JUMPING_ENABLED = false;

    public const string PURCHASE_20_STARS = "20_stars";
    public const string PURCHASE_50_STARS = "50_stars";
    public const string PURCHASE_140_STARS = "140_stars";
    public const string PURCHASE_300_STARS = "300_stars";
    public const string PURCHASE_1000_STARS = "1000_stars";

    public const string PURCHASE_20_STARS_DC5 = "20_stars_dc5";
    public const string PURCHASE_50_STARS_DC5 = "50_stars_dc5";
    public const string PURCHASE_140_STARS_DC5 = "140_stars_dc5";
    public const string PURCHASE_300_STARS_DC5 = "300_stars_dc5";
    public const string PURCHASE_1000_STARS_DC5 = "1000_stars_dc5";

    public const string INVENTORY_KEY_STARS_FILLED = "stars_f";

    public const string TEXT_KEY_WAITING = "payment.waiting";
    public const string TEXT_KEY_WAITING_IOS = "payment.waiting.ios";
    public const string TEXT_KEY_PURCHASE_SUCCESS_COINS = "payment.success.coins";
    public const string TEXT_KEY_PURCHASE_SUCCESS_AD = "payment.success.ad";
    public const string TEXT_KEY_PURCHASE_FAIL = "payment.fail";
}
