/*
 * Indexes profiles by id type and then by id value, creating the inner dictionary for a type on
 * first use. Adding an id that is already present merges the new data into the stored profile and
 * returns the stored one.
 */
using System.Collections.Generic;


public class UserProfileCollection
{
	private Dictionary<UserProfileIdType, Dictionary<string, UserProfile>> _dict = new Dictionary<UserProfileIdType, Dictionary<string, UserProfile>>();
	
	public bool IsUserProfileExists(UserProfileId userProfileId)
	{
		var profileDict = _GetProfileDict(userProfileId.type);
		var profileKey = userProfileId.value;
		
		return profileDict.ContainsKey(profileKey);
	}
	
	public UserProfile GetUserProfile(UserProfileId userProfileId)
	{
		var profileDict = _GetProfileDict(userProfileId.type);
		var profileKey = userProfileId.value;
		
		return profileDict.ContainsKey(profileKey) ? profileDict[profileKey] : null;
	}
	
	public UserProfile AddUserProfile(UserProfileId userProfileId, UserProfile userProfile)
	{
		var profileDict = _GetProfileDict(userProfileId.type);
		var profileKey = userProfileId.value;
		
		// On a match the passed profile is not stored, so callers must use the returned profile.
		if(profileDict.ContainsKey(profileKey))
		{
			var existingUserProfile = profileDict[profileKey];
			existingUserProfile.UpdateProfileData(userProfile);
			existingUserProfile.AddNewUserId(userProfileId);
			
			return existingUserProfile;
		}
		else
		{
			// A new profile is stored as given and then receives the id. If it already holds an id
			// of that type, it keeps its old id.
			profileDict.Add(profileKey, userProfile);
			userProfile.AddNewUserId(userProfileId);
			return userProfile;
		}
	}
	
	private Dictionary<string, UserProfile> _GetProfileDict(UserProfileIdType type)
	{
		// Lookups also create the inner dictionary for their type, so even queries add entries to
		// the outer map.
		if(!_dict.ContainsKey(type))
		{
			_dict.Add(type, new Dictionary<string, UserProfile>());
		}

		return _dict[type];
	}
}
