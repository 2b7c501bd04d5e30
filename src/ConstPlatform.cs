/// <summary>
/// Holds compile-time string constants: settings keys, with an iOS variant marked by a suffix,
/// arena base addresses, game keys, platform identifiers and fan-page addresses. Because they are
/// const, callers compile the values in, so a changed value reaches other assemblies only after
/// they are rebuilt.
/// </summary>
public static class ConstPlatform {
	public const string KEY_CHARITE_TEXT			=	"charity_text";
	public const string KEY_CHARITE_TEXT_IOS		=	"charity_text.ios";
	public const string ARENA_URL					=	"https://arena.example/";
	public const string ARENA_URL_TRUNK				=	"https://trunk.arena.example/";
	public const string GAME_KEY_CAT				=	"cat";
	public const string GAME_KEY_CAT_WEB			=	"cat_web";
	public const string PLATFORM_ID_IOS				=	"ios";
	public const string PLATFORM_ID_ANDROID			=	"android";
	public const string PLATFORM_ID_ARENA			=	"arena";
	public const string PLATFORM_ID_FACEBOOK		=	"facebook";
	public const string PLATFORM_ID_STEAM			=	"steam";
	public const string PLATFORM_ID_LEVEL_EDITOR	=	"level_editor";
	public const string FAN_PAGE_URL				=	"https://www.facebook.com/10000000000001";
	public const string FAN_PAGE_URL_IOS_SCHEME		=	"fb://profile/100000000000001";
}
