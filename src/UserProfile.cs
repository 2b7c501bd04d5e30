/*
 * Profile with a name, a gender and an image handle that can hold several ids, at most one per id
 * type when added through AddNewUserId. UpdateProfileData merges another profile by taking only
 * the fields it has set. Gender selects a female variant of localized text when one exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserProfile
{
	private List<UserProfileId> _referencesIds;
	
	public UserProfile(UserProfileId id)
	{
		_referencesIds = new List<UserProfileId>(2);
		
		if(!id.IsEmpty())
		{
			_referencesIds.Add(id);	
		}
	}
	
	public UserProfile(UserProfileId id, string name, UserImageHandle userImageHandle,ProfileGender gender = ProfileGender.Undefined) : this(id)
	{
		Name = name;
		UserImageHandle = userImageHandle;
		Gender = gender;
	}
	
	public string Name { get; set; }
	public ProfileGender Gender { get; set; }
	public UserImageHandle UserImageHandle { get; set; }
	
	/// <summary>
	/// Shared profile built with an empty id, so it starts with no ids.
	/// </summary>
	public static readonly UserProfile EmptryFriendProfile = new UserProfile(new UserProfileId(), "Anonymous Buddy", null, ProfileGender.Undefined);
	
	public string GetFixedName()
	{
		return !string.IsNullOrEmpty(Name) ? Name : "Anonymous Buddy";
	}
	
	public bool AddNewUserId(UserProfileId newId)
	{
		bool res = false;
		
		// An id is rejected, returning false, when it is empty or when an id of the same type is
		// already held.
		if(!newId.IsEmpty() && GetIdByType(newId.type).IsEmpty())
		{
			_referencesIds.Add(newId);
			res = true;
		}
		
		return res;
	}
	
	public UserProfileId GetIdByType(UserProfileIdType type)
	{
		foreach(var id in _referencesIds)
		{
			if(id.type == type)
			{
				return id;
			}
		}
			
		return UserProfileId.EMPTY;
	}
	
	public void UpdateProfileData(UserProfile up)
	{
		if(!string.IsNullOrEmpty(up.Name))
		{
			Name = up.Name;
		}
		
		if(up.UserImageHandle != null)
		{
			UserImageHandle = up.UserImageHandle;
		}
		
		if(up.Gender != ProfileGender.Undefined)
		{
			Gender = up.Gender;
		}
	}

	public static string GetLocalizedTextForProfile(string key, string sheetTitle, UserProfile profile)
	{
		// The female form is looked up under the key plus ".f" and is used only when it exists;
		// otherwise the plain key is used.
		if(profile != null && profile.Gender == ProfileGender.Female && Language.Has(key+".f", sheetTitle))
		{
			return Language.Get(key+".f", sheetTitle);
		}
		else
		{
			return Language.Get(key, sheetTitle);
		}
	}
	
	public void GetImage(MonoBehaviour invoker, Action<Texture2D> onTextureLoad)
	{
		if(UserImageHandle != null)
		{
			UserImageHandle.GetImage(invoker, onTextureLoad);
		}
	}
	
	public enum ProfileGender
	{
		Undefined,
		Male,
		Female
	}
}
