/*
 * Keeps one shared table of social profiles keyed by internal user id, and builds those profiles
 * from dictionaries of fields laid out differently by each social provider. AddUserData turns raw
 * user data into a SocialProfileM through _CreateProfileByData, picking the field layout by
 * provider (the current SocialMain provider when none is given). It then hands the profile to Add,
 * which either stores it or merges its non-empty fields into the profile already held. Invitable
 * friends are built the same way but kept in a separate list that SetInvitableFriends replaces as
 * a whole, so id lookups never see them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Singleton class which creates profiles from json object and saves them in dictionary as couples id/profile
/// </summary>
public class ProfilesCollection
{
    /// <summary>
    /// Provider names compared against the provider string in _CreateProfileByData; both Facebook
    /// names select the same branch.
    /// </summary>
    public const string PROVIDER_FACEBOOK_TOKEN = "facebook-token";
    public const string PROVIDER_FACEBOOK = "facebook";
    public const string PROVIDER_VKONTAKTE = "vk";
    public const string PROVIDER_GOOGLE_PLUS = "google";
    public const string PROVIDER_ARENA = "arena";
    /// <summary>
    /// Field keys read from provider data; several providers share the key "id", so the provider,
    /// not the key, decides how a field is read.
    /// </summary>
    public const string FIELD_FACEBOOK_ID = "id";
    public const string FIELD_FACEBOOK_NAME = "name";
    public const string FIELD_FACEBOOK_PICTURE = "picture";
    public const string FIELD_FACEBOOK_DATA = "data";
    public const string FIELD_FACEBOOK_URL = "url";
    public const string FIELD_FACEBOOK_GENDER = "gender";
    public const string FIELD_VK_UID = "uid";
    public const string FIELD_VK_FIRST_NAME = "first_name";
    public const string FIELD_VK_LAST_NAME = "last_name";
    public const string FIELD_VK_PHOTO_ORIG = "photo_200";
    public const string FIELD_VK_SEX = "sex";
    public const string FIELD_GOOGLE_ID = "id";
    public const string FIELD_GOOGLE_DISPLAY_NAME = "displayName";
    public const string FIELD_GOOGLE_IMAGE = "image";
    public const string FIELD_GOOGLE_URL = "url";
    public const string FIELD_ARENA_ID = "id";
    public const string FIELD_ARENA_NICKNAME = "nickname";
    public const string FIELD_ARENA_PICTURE = "picture";
    public const string FIELD_ACCOUNT_ID = "account_id";
    public const string FIELD_SCORE = "score";
    public const string FIELD_POSITION = "position";

    /// <summary>
    /// Eagerly created shared instance; MySocialProfile reads through it rather than through the
    /// current object.
    /// </summary>
    public static readonly ProfilesCollection Instance = new ProfilesCollection();

    /// <summary>
    /// Internal user id to profile; entries are never replaced, only updated in place by Add, so
    /// references handed out earlier stay current.
    /// </summary>
    private Dictionary<string, SocialProfileM> dict = new Dictionary<string, SocialProfileM>();
    private List<SocialProfileM> _installedFriendsProfiles = new List<SocialProfileM>();
    /// <summary>
    /// Invitable friends live only here, not in dict, so ContainsKey, GetFriendProfile and the
    /// indexer never find them.
    /// </summary>
    private List<SocialProfileM> _invatableFriendsProfiles = new List<SocialProfileM>();

    /// <summary>
    /// Must name an id already passed to Add before MySocialProfile is read, because the indexer
    /// throws KeyNotFoundException for an unknown key.
    /// </summary>
    public string MyInternalId { get; set; }
    public SocialProfileM MySocialProfile
    {
        get
        {
            return MyInternalId != null ? Instance[MyInternalId] : null;
        }
    }

    /// <summary>
    /// Add profile to collection. If profile with specified id allready exists - old profile will be updated.
    /// </summary>
    /// <param name="id">internal user Id</param>
    /// <param name="profile">profile</param>
	public void Add(string id, SocialProfileM profile)
    {
        // On a repeat id the new object is discarded and only its filled fields are copied, e.g.
        // stored Name "Ann" with an incoming empty Name stays "Ann". IsFacebookAccount can be
        // switched on this way but never back off.
        if (dict.ContainsKey(id))
        {
            SocialProfileM oldProfile = dict[id];

            if(!string.IsNullOrEmpty(profile.ExternalId))
                oldProfile.ExternalId = profile.ExternalId;
            if (!string.IsNullOrEmpty(profile.Name))
                oldProfile.Name = profile.Name;
            if (!string.IsNullOrEmpty(profile.ImageURL))
                oldProfile.ImageURL = profile.ImageURL;
            if (profile.Gender != SocialProfileM.ProfileGender.Undefined)
                oldProfile.Gender = profile.Gender;
            if (profile.IsFacebookAccount)
                oldProfile.IsFacebookAccount = profile.IsFacebookAccount;
        }

        // Reached only for a new id, since the merge branch above never adds to dict.
        if (!dict.ContainsKey(id))
            dict.Add(id, profile);
    }

    /// <summary>
    /// Create profile from couple "id/userData", according current SocialMain platform and add it to collection
    /// </summary>
    /// <param name="id">Internal user id</param>
    /// <param name="userData">Fields and values</param>
	public void AddUserData(string id, Dictionary<string, object> userData)
    {
        // Uses the provider of the active platform, or an empty string when there is none, which
        // _CreateProfileByData treats with the arena layout.
        AddUserData(id, userData, SocialMain.Instance.GetCurrentProvider());
    }

    /// <summary>
    /// Create profile from couple "id/userData", according specified platform and add it to collection
    /// </summary>
    /// <param name="id">Internal user id</param>
    /// <param name="userData">Fields and values</param>
    /// <param name="provider">profile platform</param>
    public void AddUserData(string id, Dictionary<string, object> userData, string provider)
    {
        Add(id, _CreateProfileByData(id, userData, provider));
    }

    public void SetInvitableFriends(Dictionary<string, object> friendsData, string provider)
    {
        // Clearing first makes each call a full replacement of the list, not an append.
        _invatableFriendsProfiles.Clear();
        foreach (KeyValuePair<string, object> pair in friendsData)
        {
            // Each dictionary key becomes the friend's profile Id; the value must be that friend's
            // own field dictionary.
            _invatableFriendsProfiles.Add(_CreateProfileByData(pair.Key, (pair.Value as Dictionary<string, object>), provider));
        }
    }

    public SocialProfileM[] GetInvitableFriendsProfiles()
    {
        // Returns a new array on each call, so callers can't change the list, though the profiles
        // inside are the same shared objects.
        return _invatableFriendsProfiles.ToArray();
    }

    /// <summary>
    /// Get internal user id by external user id (see SocialProfileM class)
    /// </summary>
    /// <param name="externalId"></param>
    /// <returns></returns>
	public string GetInternalIdByExternal(string externalId)
    {
        // Linear scan in dictionary order; the first profile whose ExternalId matches wins.
        foreach (KeyValuePair<string, SocialProfileM> pair in dict)
        {
            if (pair.Value.ExternalId == externalId)
            {
                return pair.Key;
            }
        }
        // An empty string, not null, signals that no profile matched.
        return String.Empty;
    }

    /// <summary>
    /// Check if profile with specified id allready exists in collection
    /// </summary>
    /// <param name="key">internal user id</param>
    /// <returns></returns>
	public Boolean ContainsKey(String key)
    {
        return dict.ContainsKey(key);
    }

    /// <summary>
    /// Return profile with specified id. If it is not exist - create wrapper profile (EmtpyFriendProfile in SocialProfileM class)
    /// </summary>
    /// <param name="key">internal user id</param>
    /// <returns></returns>

	public SocialProfileM GetFriendProfile(String key)
    {
        // Non-throwing lookup; a missing id yields the one shared EmtpyFriendProfile instance, not
        // a new object.
        return dict.ContainsKey(key) ? dict[key] : SocialProfileM.EmtpyFriendProfile;
    }

    public SocialProfileM this[string key]
    {
        get
        {
            // Throws KeyNotFoundException for an unknown id; use ContainsKey or GetFriendProfile
            // when the id may be absent.
            return dict[key];
        }
    }

    /// <summary>
    /// Maps one provider's field dictionary onto a new profile with the given internal id; any
    /// field missing from userData leaves the matching property at its default.
    /// </summary>
    private SocialProfileM _CreateProfileByData(string id, Dictionary<string, object> userData, string provider)
    {

        SocialProfileM profile = new SocialProfileM(id);

        // The provider string selects the branch; anything not VK, Google or Facebook, including
        // an empty string, falls through to the arena layout.
        if (ProfilesCollection.PROVIDER_VKONTAKTE.Equals(provider))
        {
            if (userData.ContainsKey(ProfilesCollection.FIELD_VK_UID))
                profile.ExternalId = userData[ProfilesCollection.FIELD_VK_UID].ToString();
            // Name is set only when both parts exist, joined by a space, e.g. "Ivan" and "Petrov"
            // give "Ivan Petrov".
            if (userData.ContainsKey(ProfilesCollection.FIELD_VK_FIRST_NAME) && userData.ContainsKey(ProfilesCollection.FIELD_VK_LAST_NAME))
                profile.Name = userData[ProfilesCollection.FIELD_VK_FIRST_NAME].ToString() + " " + userData[ProfilesCollection.FIELD_VK_LAST_NAME].ToString();
            if (userData.ContainsKey(ProfilesCollection.FIELD_VK_PHOTO_ORIG))
                profile.ImageURL = userData[ProfilesCollection.FIELD_VK_PHOTO_ORIG].ToString();
            if (userData.ContainsKey(ProfilesCollection.FIELD_VK_SEX))
            {
                // The value is compared as text, so a numeric 1 or a string "1" both give Female;
                // any value other than 1 or 2 leaves Gender Undefined.
                if ("1".Equals(userData[ProfilesCollection.FIELD_VK_SEX].ToString()))
                    profile.Gender = SocialProfileM.ProfileGender.Female;
                if ("2".Equals(userData[ProfilesCollection.FIELD_VK_SEX].ToString()))
                    profile.Gender = SocialProfileM.ProfileGender.Male;
            }
        }
        else if (ProfilesCollection.PROVIDER_GOOGLE_PLUS.Equals(provider))
        {
            if(userData.ContainsKey(ProfilesCollection.FIELD_GOOGLE_ID))
                profile.ExternalId = userData[ProfilesCollection.FIELD_GOOGLE_ID].ToString();
            if (userData.ContainsKey(ProfilesCollection.FIELD_GOOGLE_DISPLAY_NAME))
                profile.Name = userData[ProfilesCollection.FIELD_GOOGLE_DISPLAY_NAME].ToString();
            // The image field is a nested dictionary whose url entry holds the picture address.
            if (userData.ContainsKey(ProfilesCollection.FIELD_GOOGLE_IMAGE))
                profile.ImageURL = (userData[ProfilesCollection.FIELD_GOOGLE_IMAGE] as Dictionary<string, object>)[ProfilesCollection.FIELD_GOOGLE_URL].ToString();
        }
        else if (ProfilesCollection.PROVIDER_FACEBOOK.Equals(provider) || ProfilesCollection.PROVIDER_FACEBOOK_TOKEN.Equals(provider))
        {
            if (userData.ContainsKey(ProfilesCollection.FIELD_FACEBOOK_ID))
            {
                profile.ExternalId = userData[ProfilesCollection.FIELD_FACEBOOK_ID].ToString();
                // An id in Facebook data is what marks the profile as a Facebook account, which
                // GetImageURL200 later relies on.
                profile.IsFacebookAccount = true;
            }
            if (userData.ContainsKey(ProfilesCollection.FIELD_FACEBOOK_NAME))
                profile.Name = userData[ProfilesCollection.FIELD_FACEBOOK_NAME].ToString();
            if (userData.ContainsKey(ProfilesCollection.FIELD_FACEBOOK_PICTURE))
                profile.ImageURL = ((userData[ProfilesCollection.FIELD_FACEBOOK_PICTURE] as Dictionary<string, object>)[ProfilesCollection.FIELD_FACEBOOK_DATA] as Dictionary<string, object>)[ProfilesCollection.FIELD_FACEBOOK_URL] as String;
            if (userData.ContainsKey(ProfilesCollection.FIELD_FACEBOOK_GENDER))
            {
                // Only the exact strings "male" and "female" set a gender; other values leave
                // Undefined.
                if ("male".Equals(userData[ProfilesCollection.FIELD_FACEBOOK_GENDER] as String))
                    profile.Gender = SocialProfileM.ProfileGender.Male;
                if ("female".Equals(userData[ProfilesCollection.FIELD_FACEBOOK_GENDER] as String))
                    profile.Gender = SocialProfileM.ProfileGender.Female;
            }
        }
        else
        {
            if (userData.ContainsKey(ProfilesCollection.FIELD_ARENA_ID))
                profile.ExternalId = userData[ProfilesCollection.FIELD_ARENA_ID].ToString();
            
            if (userData.ContainsKey(ProfilesCollection.FIELD_ARENA_NICKNAME))
                profile.Name = userData[ProfilesCollection.FIELD_ARENA_NICKNAME] as String;
            if (userData.ContainsKey(ProfilesCollection.FIELD_ARENA_PICTURE))
                profile.ImageURL = userData[ProfilesCollection.FIELD_ARENA_PICTURE] as String;
        }
        return profile;
    }

}
