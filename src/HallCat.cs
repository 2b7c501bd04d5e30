/*
 * Stores, read-only after construction, what describes one hall cat: its model, skin and accessory
 * keys, the owner's profile and whether it belongs to the player.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hall cat.
/// </summary>
public class HallCat {
    public HallCat(string catModelKey, string catSkinKey, List<string> catAccessoryKeys, UserProfile profile, bool mine) {
        CatModelKey = catModelKey;
        CatSkinKey = catSkinKey;
        CatAccessoryKeys = catAccessoryKeys;
        Profile = profile;
        Mine = mine;
    }

	public string CatModelKey {
		get; private set;
	}
	
	public string CatSkinKey {
		get; private set;
	}
	
	public List<string> CatAccessoryKeys {
		get; private set;
	}

    public UserProfile Profile {
        get; private set;
    }

    public bool Mine {
        get; private set;
    }
	
    /// <summary>
    /// The player's own cat always shows "My cat". Any other cat shows its profile name, or
    /// "Unknown friend" when it has no profile.
    /// </summary>
    public string GetName() {
        return Mine ? "My cat" : Profile != null ? Profile.Name : "Unknown friend";
    }
}
