/*
 * Builds a UserProfile from a Facebook-style user dictionary and returns its SocialExternal id.
 * Only the "id" key is required; name, picture and gender are read when present. Invited friends
 * take their image from the nested picture.data.url value, while other users get a
 * FacebookImageHandle built from their id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookProfileCreator : IProfileCreator
{
    public const string FIELD_FACEBOOK_ID = "id";
    public const string FIELD_FACEBOOK_NAME = "name";
    public const string FIELD_FACEBOOK_PICTURE = "picture";
    public const string FIELD_FACEBOOK_DATA = "data";
    public const string FIELD_FACEBOOK_URL = "url";
    public const string FIELD_FACEBOOK_GENDER = "gender";
	
    /// <summary>
    /// Treats the user as not an invited friend, so the image handle is built from the id.
    /// </summary>
    public UserProfileId Create(Dictionary<string, object> userData, out UserProfile profile)
    {
        return this.Create(userData, out profile, false);
    }

    public UserProfileId Create(Dictionary<string, object> userData, out UserProfile profile, bool invitedFriend)
    {
        // Indexing "id" throws KeyNotFoundException when the key is absent, because nothing checks
        // for it first.
        var userId = new UserProfileId(userData[FIELD_FACEBOOK_ID].ToString(), UserProfileIdType.SocialExternal);
        profile = new UserProfile(userId);
		
        if(userData.ContainsKey(FIELD_FACEBOOK_NAME))
        {
            profile.Name = userData[FIELD_FACEBOOK_NAME].ToString();
        }
        
        if (invitedFriend)
        {
        	if (userData.ContainsKey(FIELD_FACEBOOK_PICTURE))
            {
            	// Expects "picture" to hold a "data" dictionary that holds "url"; if either cast
            	// yields null, the next indexer throws NullReferenceException.
            	profile.UserImageHandle = new UserImageHandle(
					((userData[FIELD_FACEBOOK_PICTURE] as Dictionary<string,object>)[FIELD_FACEBOOK_DATA]
						as Dictionary<string, object>)[FIELD_FACEBOOK_URL] as string);
            }
        }
        else
        {
	        profile.UserImageHandle = new FacebookImageHandle(userId.value);
        }
        
        if (userData.ContainsKey(FIELD_FACEBOOK_GENDER))
        {
            // Gender strings other than exactly "male" or "female" leave whatever gender the
            // UserProfile constructor set.
            if ("male".Equals(userData[FIELD_FACEBOOK_GENDER] as string))
            {
                profile.Gender = UserProfile.ProfileGender.Male;
            }
            
            if ("female".Equals(userData[FIELD_FACEBOOK_GENDER] as string))
            {
                profile.Gender = UserProfile.ProfileGender.Female;
            }
        }
		
        return userId;
    }
}
