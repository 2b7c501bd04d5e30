using System.Collections.Generic;
using UnityEngine;
using Steamworks;

/// <summary>
/// Steam helpers that SteamManager adds to itself once Steam is initialized (SteamManager.Utils).
/// Profiles made here are keyed by Steam id, the key that leaderboard entries use.
/// </summary>
public class SteamworkUtil2 : MonoBehaviour, IProfileCreator
{
	/// <summary>
	/// The field of a user's data that holds the Steam id, e.g. "76561197960287930".
	/// </summary>
	public const string FIELD_STEAM_ID = "id";

	/// <summary>
	/// Steam's language names (SteamApps.GetCurrentGameLanguage) with their language codes. Any
	/// other name gives English.
	/// </summary>
	private static readonly Dictionary<string, LanguageCode> _steamLanguages = new Dictionary<string, LanguageCode>
	{
		{"english", LanguageCode.EN}, {"russian", LanguageCode.RU}, {"ukrainian", LanguageCode.UK},
		{"german", LanguageCode.DE}, {"french", LanguageCode.FR}, {"spanish", LanguageCode.ES},
		{"latam", LanguageCode.ES}, {"italian", LanguageCode.IT}, {"portuguese", LanguageCode.PT},
		{"brazilian", LanguageCode.PT}, {"polish", LanguageCode.PL}, {"czech", LanguageCode.CS},
		{"dutch", LanguageCode.NL}, {"danish", LanguageCode.DA}, {"swedish", LanguageCode.SV},
		{"norwegian", LanguageCode.NO}, {"finnish", LanguageCode.FI}, {"hungarian", LanguageCode.HU},
		{"romanian", LanguageCode.RO}, {"bulgarian", LanguageCode.BG}, {"greek", LanguageCode.EL},
		{"turkish", LanguageCode.TR}, {"arabic", LanguageCode.AR}, {"thai", LanguageCode.TH},
		{"vietnamese", LanguageCode.VI}, {"indonesian", LanguageCode.ID}, {"japanese", LanguageCode.JA},
		{"koreana", LanguageCode.KO}, {"schinese", LanguageCode.ZH}, {"tchinese", LanguageCode.ZH}
	};

	/// <summary>
	/// The profile has the user's Steam name and no picture.
	/// </summary>
	public UserProfileId CreateUserProfileBySteamId(CSteamID steamId, out UserProfile profile)
	{
		UserProfileId profileId = new UserProfileId(steamId.ToString(), UserProfileIdType.Steam);
		profile = new UserProfile(profileId, SteamFriends.GetFriendPersonaName(steamId), null);
		return profileId;
	}

	/// <summary>
	/// The language the player runs the game in on Steam.
	/// </summary>
	public LanguageCode GetCurrentLanguageCode()
	{
		LanguageCode code;
		return _steamLanguages.TryGetValue(SteamApps.GetCurrentGameLanguage(), out code) ? code : LanguageCode.EN;
	}

	/// <summary>
	/// Builds the profile from the Steam id in FIELD_STEAM_ID; SteamworkSocialPlatform2 hands its
	/// friends over in this form.
	/// </summary>
	public UserProfileId Create(Dictionary<string, object> userData, out UserProfile profile)
	{
		return CreateUserProfileBySteamId(new CSteamID(ulong.Parse(userData[FIELD_STEAM_ID].ToString())), out profile);
	}
}
