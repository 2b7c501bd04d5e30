/// <summary>
/// Holds the string keys under which stored game data entries are filed, such as collected stars,
/// rooms, per-level and common data, and app-level promo, gift, sales and multiplier entries.
/// LEVEL_DATA carries a {0} placeholder that must be formatted before use.
/// </summary>
public sealed class GameDataKeys
{
    public const string STARS_COLLECTED = "starsCollected";
    public const string ACCEPTED_REQUESTS = "accReqsToUser";

    public const string ROOMS = "rooms";
    public const string LEVEL_DATA = "level_{0}";
    public const string COMMON_DATA = "commonData";
    public const string ACHIEVING_DATA = "achievingData";
    public const string CUSTOMIZATION_DATA = "customizationData";
	public const string LEVEL_DATA_NEW = "levels";

	public const string APP_GAME_DATA_CROSS_PROMO = "cross_promo";
	public const string APP_GAME_DATA_STEAM_GIFTS = "steam_gifts";
	public const string APP_GAME_DATA_STEAM_SALES = "steam_sales";
	public const string STARS_MULTIPLIER = "stars_multiplier";
}
