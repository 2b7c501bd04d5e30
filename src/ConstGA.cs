/// <summary>
/// Const GA.
/// </summary>
public class ConstGA {
	//level
	public const string SCREEN_LEVEL = "level";
	/// <summary>
	/// Screen names take a "from/to" form; for example, the shop opened from a level is
	/// "level/shop".
	/// </summary>
	public const string SCREEN_LEVEL_ACHIEVEMENTS = "level/achievements";
	public const string SCREEN_LEVEL_SHOP = "level/shop";
	public const string SCREEN_SHOP = "shop";

	public const string SCREEN_APP_REQUESTS_SHOP = "app reqs/shop";
	public const string SCREEN_ACHIEVEMENTS_SHOP = "achievements/shop";
	public const string SCREEN_NOTIFICATIONS_SHOP = "notifications/shop";
	public const string SCREEN_INVOLVEMENT_SHOP = "involvement/shop";
	public const string SCREEN_BANK = "bank";

	/// <summary>
	/// A category pairs with its events. LogLevelEvent sends CATEGORY_LEVEL with
	/// EVENT_LEVEL_COMPLETED or EVENT_LEVEL_FAILED, and uses the level ID as the label.
	/// </summary>
	public const string CATEGORY_LEVEL = "level";
	public const string EVENT_LEVEL_COMPLETED = "completed";
	public const string EVENT_LEVEL_FAILED = "failed";

	/// <summary>
	/// LogOptionsEvent sends CATEGORY_OPTIONS with the given action. Its bool chooses
	/// LABEL_OPTIONS_ON or LABEL_OPTIONS_OFF as the label.
	/// </summary>
	public const string CATEGORY_OPTIONS = "options";
	public const string EVENT_OPTIONS_RESET_PROGRESS = "reset progress";
	public const string EVENT_OPTIONS_SOUND = "sound";
	public const string EVENT_OPTIONS_MUSIC = "music";
	public const string LABEL_OPTIONS_ON = "on";
	public const string LABEL_OPTIONS_OFF = "off";
	public const string EVENT_OPTIONS_QUALITY_LEVEL = "quality level";

	public const string CATEGORY_FUE = "fue";
	public const string EVENT_FUE_SEES = "sees";
	public const string EVENT_FUE_DONE = "done";

	public const string CATEGORY_PURCHASES = "purchases";

	public const string EVENT_RESTORE_PURCHASES = "restore purchases";

	public const string EVENT_PURCHASE = "purchase";
	public const string EVENT_PURCHASE_SUCCESS = "purchase success";
	public const string EVENT_PURCHASE_FAILED = "purchase failed";

	public const string CATEGORY_IN_GAME_PURCHASES = "in-game purchases";

	/// <summary>
	/// Event names only need to be unique within their category; SCREEN_LEVEL and CATEGORY_LEVEL
	/// share the text "level" but are used in different calls.
	/// </summary>
	public const string CATEGORY_HINT = "hint";
	public const string EVENT_HINT_PURCHASED = "purchased";
	public const string EVENT_HINT_AD_REWARD = "ad reward";
	public const string EVENT_HINT_USED_FUE = "used fue";
	public const string EVENT_HINT_USED = "used";

	public const string CATEGORY_FRIENDS = "friends";
	public const string EVENT_FRIENDS_ASK_FOR_GIFT = "ask for gift";
    public const string EVENT_FRIENDS_ASK_FOR_BONUS_LEVEL = "ask for bonus level";
	public const string EVENT_FRIENDS_MAKE_GIFT = "make gift";
    public const string EVENT_FRIENDS_HELP_BONUS_LEVEL = "help bonus level";

	public const string CATEGORY_DANCING_CATS = "dancing cats";
	public const string EVENT_DANCE = "dance";

	// Social
	public const string SOCIAL_NETWORK_FACEBOOK = "facebook";
	/// <summary>
	/// LogSocial sends the network string, such as SOCIAL_NETWORK_FACEBOOK, together with one of
	/// these actions. It logs them both as a plain event, with the network as category, and as a
	/// social hit.
	/// </summary>
	public const string SOCIAL_ACTION_AUTOLOGIN = "autologin";
	public const string SOCIAL_ACTION_LOGIN_SUCCESS = "login success";
	public const string SOCIAL_ACTION_LOGIN_FAIL = "login fail";
	public const string SOCIAL_ACTION_LOGOUT = "logout";
	public const string SOCIAL_ACTION_SHARE = "share";
	public const string SOCIAL_ACTION_INVITE_FRIENDS = "invite friends";
    public const string SOCIAL_ACTION_UPLOAD_SCREENSHOT = "upload photo";

	/// <summary>
	/// LogException(type, description, ...) logs an event with CATEGORY_ERROR as category and its
	/// type as action, so an error string such as ERROR_STORE_INIT would show up there as the
	/// action.
	/// </summary>
	public const string CATEGORY_ERROR = "error";
	public const string ERROR_ARENA_CONNECTION = "arena connection error";
	public const string ERROR_STORE_INIT = "store init error";
	public const string ERROR_TRANSACTION_FAILED = "transaction failed";
	public const string ERROR_RESTORE_PURCHASES = "restore purchases error";
}
