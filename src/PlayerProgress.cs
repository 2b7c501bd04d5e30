/*
 * Stores per-user values in Unity PlayerPrefs, prefixing every key with a fixed tag and a user id
 * so several users' data can sit side by side on one device. Level progress is cached in a
 * dictionary and kept as JSON text under lvl_<id>. Changing user rebuilds the prefix and clears
 * the cache; when leaving the unlogged user, it also hands the old data to ProgressUtil.MovePrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerProgress : IPlayerProgress
{
	string _prefix;
	int _counter;
	string _currentUserId;
    Dictionary<string, LevelProgress> _dictLP = new Dictionary<string, LevelProgress>();

	public PlayerProgress() 
	{
		_UpdatePrefix();
	}

	public PlayerProgress(string userId)
	{
		_UpdatePrefix(userId);
	}

	void _UpdatePrefix(string userId = null)
	{
		if (userId == null) {
			// With no id given, it falls back to the last logged user saved in prefs, or to
			// "unlogged" if none is saved.
			userId = _GetCurrentUserId();
		}		
		_prefix = "0.59Za." + userId + ".";	
		GUILog.AddLine("fb", "Update Prefix " + _prefix);
	}

	string _GetCurrentUserId()
	{
		if (string.IsNullOrEmpty (_currentUserId)) {
			_currentUserId = PlayerPrefs.GetString("0.59Za.last_logged_user_id");
			if (string.IsNullOrEmpty (_currentUserId)) {
				_currentUserId = "unlogged";
			}
		}
		return _currentUserId;
	}

	public IPlayerProgress ChangeUserId(string newUserId)
	{
		// Passing the current id does nothing.
		if (! _currentUserId.Equals (newUserId)) {
			string oldUserId = _currentUserId;
			_currentUserId = newUserId;
			// Called without an argument, it picks up the new _currentUserId set above.
			_UpdatePrefix ();
			GUILog.AddLine("fb", "Move Prefs " + oldUserId + " " + newUserId);
			if ("unlogged".Equals (oldUserId)) {			
				// A second instance built on the old prefix lets MovePrefs read the unlogged keys
				// while this instance writes under the new ones.
				PlayerProgress unlogged = new PlayerProgress (oldUserId);
                // The cache is emptied so that level progress is reloaded under the new prefix.
                _dictLP.Clear();
				ProgressUtil.Instance.MovePrefs (unlogged, this);
			} else {
                _dictLP.Clear();
            }
			PlayerPrefs.SetString ("0.59Za.last_logged_user_id", _currentUserId);
		}		
		return this;
	}

	public void SetInt(string key, int value) {	
		// Zero deletes the key. GetInt returns 0 for a missing key, so reading back still gives 0,
		// and IsExists treats it as absent.
		if (value != 0) {
			PlayerPrefs.SetInt (_prefix + key, value);
		} else {
			PlayerPrefs.DeleteKey(_prefix + key);
		}
	}
	
	public int GetInt(string key) {
		return PlayerPrefs.GetInt (_prefix + key);
	}

    public bool SetBest(string key, int value)
    {
        // With 50 stored, a value of 40 returns false and changes nothing, while 60 is stored and
        // returns true.
        if (value > GetInt(key))
        {
            SetInt(key, value);
            return true;
        }
        return false;
    }

	public void SetBool(string key, bool value) {
		SetInt (key, value ? 1 : 0);
	}

	public bool IsExists(string key) {	
		// True only for positive stored values.
		return GetInt (key) > 0;
	}

	public void SetString(string key, string value) {
        if (!string.IsNullOrEmpty(value))
        {
            PlayerPrefs.SetString(_prefix + key, value);
        }
        else
        {
            PlayerPrefs.DeleteKey(_prefix + key);
        }
	}
	
	public string GetString(string key, string defaultValue = "") {
		return PlayerPrefs.GetString (_prefix + key, defaultValue);
	}

	public void SetLong(string key, long value) {
		// Longs are kept as text because PlayerPrefs has no long type.
		PlayerPrefs.SetString (_prefix + key, value.ToString () );
	}
	
	public long GetLong(string key) {
		// A missing key gives 0, and stored text that is not a number throws FormatException.
		return (PlayerPrefs.HasKey (_prefix + key) ? long.Parse (PlayerPrefs.GetString (_prefix + key)) : 0);
	}

    public LevelProgress GetLevelProgress(Level lvl)
    {
        LevelProgress levelProgress = null;
        string lvlId = lvl.ID;
        if (_dictLP.ContainsKey(lvlId))
        {
            // The cached instance itself is returned, so changes a caller makes to it persist only
            // after SaveLevelProgress.
            levelProgress = _dictLP[lvlId];
        }
        else
        {
            string jsonData = GetString(string.Format("lvl_{0}", lvlId), string.Empty);
            if (!string.IsNullOrEmpty(jsonData))
            {
                try
                {
                    object data = JSONUtil.Deserialize(jsonData);
                    levelProgress = new LevelProgress(data);
                    _dictLP.Add(lvlId, levelProgress);
                }
                catch (System.Exception ex)
                {
                    // On a parse failure, the error is logged and the code falls through to a
                    // fresh empty progress, which is then cached.
                    Debug.LogError("PlayerProgress::GetLevelProgress " + ex.Message);
                }
            }
            if (levelProgress == null)
            {
                levelProgress = new LevelProgress();
                _dictLP.Add(lvlId, levelProgress);
            }
        }

        return levelProgress;
    }

    public void SetLevelProgress(Level lvl, LevelProgress lp)
    {
        string lvlId = lvl.ID;
        if (!_dictLP.ContainsKey(lvlId))
        {
            _dictLP.Add(lvlId, lp);
        }
        else
        {
            _dictLP[lvlId] = lp;
        }
        // Writes to PlayerPrefs straight away.
        SaveLevelProgress(lvl);
    }

    public void SaveLevelProgress(Level lvl)
    {
        string lvlId = lvl.ID;
        if (_dictLP.ContainsKey(lvlId))
        {
            string data = JSONUtil.Serialize(_dictLP[lvlId].GetObjectToSerialize());
            SetString(string.Format("lvl_{0}", lvlId), data);
        }
    }

    public void ClearLevelProgress(Level lvl)
    {
        string lvlId = lvl.ID;
        // Drops the level from both the cache and PlayerPrefs.
        _dictLP.Remove(lvlId);
        DeleteKey(string.Format("lvl_{0}", lvlId));
    }

    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(_prefix + key);
    }

	public void Save()
    {
        // Only counts calls; nothing is written to PlayerPrefs here.
        _counter++;
	}
}
