/*
 * Holds one social profile and helpers that pick gender-specific text, choose a picture URL, and
 * give a readable name. The picture URL comes from the Facebook Graph API only for Facebook
 * accounts while SocialMain has an access token. A single lazily built placeholder profile stands
 * in for unknown friends.
 */
using System;

public class SocialProfileM
{

    public enum ProfileGender
    {
        Undefined = 0,
        Male = 1,
        Female = 2
    }
    
    public SocialProfileM(String id)
    {
        Id = id;
    }

    public SocialProfileM(String id, String externalId, String name, String imageURL, ProfileGender gender = ProfileGender.Undefined)
    {
        Id = id;
        ExternalId = externalId;
        Name = name;
        ImageURL = imageURL;
        Gender = gender;
    }

    public static string GetLocalizedTextForProfile(string key, string sheetTitle, SocialProfileM profile)
    {
        // Prefers the key with ".f" appended for female profiles when the sheet has it, e.g.
        // "won.f" over "won"; a null profile or missing variant falls back to the plain key.
        if (profile != null && profile.Gender == ProfileGender.Female && Language.Has(key + ".f", sheetTitle))
            return Language.Get(key + ".f", sheetTitle);
        return Language.Get(key, sheetTitle);
    }

    public string GetImageURL200()
    {
        // Without an access token the stored ImageURL is used even for Facebook accounts.
        return IsFacebookAccount && !string.IsNullOrEmpty(SocialMain.Instance.GetSocialAccessToken()) ? GetFacebookImageURL(ExternalId) : ImageURL;
    }

    public string GetFixedName()
    {
        return !string.IsNullOrEmpty(Name) ? Name : "Anonymous Buddy";
    }

    private static string GRAPH_URL = "https://graph.facebook.com/";
    public static string GetFacebookImageURL(string id)
    {
        // Builds a Graph API picture address for the id, carrying the current access token and
        // asking for a 200 by 200 picture.
        return GRAPH_URL + id + "/picture?access_token=" + SocialMain.Instance.GetSocialAccessToken() + "&width=200&height=200";
    }

    private static SocialProfileM _emptyFriendProfile = null;
    public static SocialProfileM EmtpyFriendProfile
    {
        get
        {
            if (_emptyFriendProfile == null)
            {
                // One instance is shared by every caller, and its setters are public, so changing
                // it changes the placeholder everywhere.
                _emptyFriendProfile = new SocialProfileM(String.Empty, String.Empty, "Anonymous Buddy", String.Empty, ProfileGender.Undefined);
            }
            
            return _emptyFriendProfile;
        }
    }

    public String Id { get; set; }
    public String Name { get; set; }
    public String ImageURL { get; set; }
    public Boolean IsFacebookAccount { get; set; }
    public ProfileGender Gender { get; set; }
    public string ExternalId { get; set; }
}
