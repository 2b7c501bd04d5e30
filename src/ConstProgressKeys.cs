/*
 * Collects the string constants that name PlayerPrefs entries, along with the version tags for
 * saved progress. Most keys are composite format strings with {0} or {1} placeholders, and the
 * rest are fixed names. Only the last-logged user key and the paid version key are built by
 * prefixing PLAYER_PREFS_VERSION at compile time.
 */
using UnityEngine;

/// <summary>
/// This class contains all strings constants used as keys in playerPrefs
/// </summary>

public sealed class ConstProgressKeys
{
   
    /// <summary>
    /// This is the version of progressutil caching model
    /// </summary>
    public const string PLAYER_PREFS_VERSION = "0.59Za.";

    /// <summary>
    /// No version means it's with the old codebase
    /// </summary>
    public const string NO_VERSION = "1.0";

    /// <summary>
    /// CommonGameData stamps CURRENT_VERSION on fresh or resynced data and uses NO_VERSION for
    /// saves lacking a version key.
    /// </summary>
    public const string CURRENT_VERSION = "2.0";
    
    /// <summary>
    /// Concatenated from constants, so changing PLAYER_PREFS_VERSION changes this key, and values
    /// stored under the old key are no longer found by it.
    /// </summary>
    public const string PREF_LAST_LOGGED_USER_ID = PLAYER_PREFS_VERSION + "last_logged_user_id";

    public const string PAID_VERSION = PLAYER_PREFS_VERSION + ".paid_version";
    public const string UNLOGGED = "unlogged";

    /// <summary>
    /// Each placeholder takes one argument; string.Format(KEY_STARS, 12) gives "stars_12".
    /// </summary>
    public const string KEY_LEVEL               = "lvl_{0}";
    public const string KEY_STARS				= "stars_{0}";
    public const string KEY_POINTS              = "points_{0}";
    public const string KEY_REMAIN_OBJS			= "remain_objs_{0}";
    public const string KEY_INVENTORY_PASSED    = "inv_pass_{0}";
    /// <summary>
    /// Takes two arguments, and formatting it with only one throws FormatException.
    /// </summary>
    public const string KEY_UNLIMITED_OBJECTS   = "unlim_objs_{0}_{1}";
    public const string KEY_BOUGHT_LEVEL        = "bought_lvl_{0}";

    
    /// <summary>
    /// Common stuff
    /// </summary>
    public const string KEY_LEVEL_SCORE_CHANGED = "changes_{0}";
    /// <summary>
    /// Unlike KEY_LEVEL_SCORE_CHANGED, these two take no argument.
    /// </summary>
    public const string KEY_TOTAL_SCORE_CHANGED = "changes_total";
    public const string KEY_TOTAL_STARS_CHANGED = "change_total_stars";

    public const string KEY_COMPLETED           = "completed_{0}";
    public const string KEY_OPENED              = "opened_{0}";
    public const string KEY_BONUS_LEVEL_UNLOCKED = "bonus_unlocked_{0}";
    public const string KEY_LAST_CONNECT        = "last_connect";

    /// <summary>
    /// The values of the stars, paid bonus, help, free gift and daily bonus keys match the field
    /// names CommonGameData uses in its serialized dictionary.
    /// </summary>
    public const string KEY_STARS_BALANCE       = "stars_balance";
    public const string KEY_STARS_FILLED        = "stars_filled";			
    public const string KEY_STARS_DB            = "stars_db";
    public const string KEY_STARS_AD_REWARD     = "stars_ad_reward";
    public const string KEY_STARS_GIFT          = "stars_gift";
    public const string KEY_BONUS_FOR_PAID_VERSION = "bonus_paid";

    public const string KEY_UNUSED_HELPS        = "unused_helps";
    public const string KEY_LAST_HELP_TICKS     = "last_help_t";



    public const string KEY_LAST_FREE_GIFT_TICKS = "last_free_gift_t";
    public const string KEY_SALES_WINDOW_LAST_SHOW_TICKS = "sales_last_show_t";
    public const string KEY_DAILY_BONUS_START_TICKS = "db_t";
    public const string KEY_DAILY_BONUS_DAYS_IN_A_ROW = "db_days";


    //Achieving subsystem
    public const string KEY_ACHIEVEMENT_LEVEL   = "ach_level.{0}";
    public const string KEY_ACHIEVEMENT_VALUE   = "ach_value.{0}";

    //Cat subsystem
    public const string KEY_CAT_ITEM_UNLOCK     = "cat_unlock.{0}";
    public const string KEY_CAT_SKIN_SELECTED   = "cat_skin.{0}";
    public const string KEY_CAT_ACCESSORY_SELECTED   = "cat_acc.{0}";
    /// <summary>
    /// Two-argument form of KEY_CAT_ACCESSORY_SELECTED, with a second placeholder after the first.
    /// </summary>
    public const string KEY_CAT_ACCESSORY_SELECTED_WITH_TYPE   = "cat_acc.{0}.{1}";
    public const string KEY_CAT_NICKNAME_ID     = "cat_nn.{0}";
    public const string KEY_CAT_HOBBY_ID        = "cat_hobby.{0}";

    //Sale subsystem
    public const string KEY_DISCOUNT_ACTIVE     = "discount.{0}";

    public const string KEY_LOCAL_CHANGES       = "changes.{0}";
    public const string LEVEL_CHANGES           = "level_{0}";

    //Forced UI Elements
    public const string KEY_FUI                 = "fui.{0}";
    /// <summary>
    /// KEY_FUI_LEVEL takes one argument, and the names below are plain ids; formatting KEY_FUI with
    /// KEY_FUI_HALL gives "fui.hall".
    /// </summary>
    public const string KEY_FUI_LEVEL           = "fui.level.{0}";
    public const string KEY_FUI_MAIN_MENU       = "menu";
    public const string KEY_FUI_HALL            = "hall";
    public const string KEY_FUI_RATING          = "rating_m";
    public const string KEY_FUI_ACHIEVING       = "ach";
    public const string KEY_FUI_SHOP_BUY_ITEM   = "shop.0";
    public const string KEY_FUI_SHOP_TAKE_SCREENSHOT   = "shop.take_sh";
    public const string KEY_FUI_SHOP_SHARE_SCREENSHOT   = "shop.share_sh";
    public const string KEY_FUI_SHOP_CUSTOMIZE  = "shop.1";
    public const string KEY_FUI_CAT_DRAG        = "cat_h";
    public const string KEY_FUI_CAT_PURR        = "cat_w";
    public const string KEY_FUI_DANCING_CATS    = "bonus_dance";
    public const string KEY_FUI_IHELP           = "ihelp";
    public const string KEY_LEVEL_PLAYED        = "lvl_pld";

    /// <summary>
    /// Plain names without placeholders, used as-is.
    /// </summary>
    public const string KEY_LEVEL_SETUP                 = "lvl_setup";
    public const string KEY_LEVEL_SETUP_LOAD_MODE       = "lvl_setup_load_mode";



}
