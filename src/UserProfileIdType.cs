/*
 * Enumerates the kinds of user profile id: Default, Arena, SocialExternal and Steam.
 */
using UnityEngine;

public enum UserProfileIdType
{
    Default,
    Arena,
    SocialExternal,
    Steam
}
