/*
 * Builds the base accounts with a fixed sequence of Steam, Arena and social-external profile id
 * types.
 */
using UnityEngine;

public class SteamworksAccounts : BaseAccounts
{
	public SteamworksAccounts()
		: base(UserProfileIdType.Steam, UserProfileIdType.Steam, UserProfileIdType.Arena, UserProfileIdType.SocialExternal, UserProfileIdType.Arena)
	{
	}
}
