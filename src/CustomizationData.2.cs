using System;
using System.Collections.Generic;

public class CustomizationData : BaseGameData
{
    /// <summary>
    /// Keys of the saved dictionary; both the constructor and ObjectToSerialize use them, so
    /// renaming one breaks loading of existing saves.
    /// </summary>
    const string UNLOCKED_ITEMS = "unlocked_items";
    const string CUSTOMIZED_CATS = "customized_cats";

	const string CAT_NAME_KEY = "cat_key";
	const string SKIN_NAME_KEY = "skin_key";
	const string ACCESSORY_NAME_KEYS = "acc_keys";

	List<string> _unlockedItems = new List<string>();
	List<CustomizedCat> _customizedCats = new List<CustomizedCat>();

	/// <summary>
	/// Non-dictionary data leaves both lists empty. A dictionary must hold UNLOCKED_ITEMS, or the
	/// indexer throws KeyNotFoundException.
	/// </summary>
	public CustomizationData(object data) : base(data)
    {
        Dictionary<string, object> dict = data as Dictionary<string, object>;
        if (dict == null)
        {
            return;
        }

		(dict[UNLOCKED_ITEMS] as List<object>).ForEach(x => {
			_unlockedItems.Add(x.ToString());
		});

        if (dict.ContainsKey(CUSTOMIZED_CATS))
        {
            List<object> catList = dict[CUSTOMIZED_CATS] as List<object>;
            foreach (object catData in catList)
            {
                Dictionary<string, object> catDict = catData as Dictionary<string, object>;
                string catKey = catDict[CAT_NAME_KEY].ToString();
                // A stored null skin becomes an empty string, the same value a freshly created
                // CustomizedCat gets.
                string skinKey = catDict[SKIN_NAME_KEY] == null ? string.Empty : catDict[SKIN_NAME_KEY].ToString();

                List<string> accKeys = new List<string>();
                // Entries saved without accessories load with an empty list, not null.
                if (catDict.ContainsKey(ACCESSORY_NAME_KEYS))
                {
                    (catDict[ACCESSORY_NAME_KEYS] as List<object>).ForEach(item =>
                        {
                            accKeys.Add(item.ToString());
                        });
                }
                    
                CustomizedCat customizedCat = new CustomizedCat(catKey, skinKey, accKeys);
                _customizedCats.Add(customizedCat);
            }
        }
	}

	/// <summary>
	/// True rebuilds the unlocked list from the kit and overwrites every model's skin and
	/// accessories. False pushes this data back, locking kit items absent from the list.
	/// </summary>
	public override void SynchroWithPrefs(bool copyFromPrefs)
	{	
		if (copyFromPrefs) {
			_unlockedItems = new List<string> ();
			foreach (KeyValuePair<string, CatItem> item in CatCustomizationKit.Instance) {
				if (!item.Value.IsLocked ()) {
					_unlockedItems.Add (item.Key);
				}
			}
			foreach (string catKey in CatCustomizationKit.Instance.CatModelsList) {
                CustomizedCat customizedCat = _GetCustomizedCat(catKey);
				customizedCat.SkinNameKey = ProgressUtil.Instance.GetCatSkinSelectedName (catKey);
				customizedCat.AccessoryNameKeys = ProgressUtil.Instance.GetFullAccessoryList (catKey);
			}
		} else {
			foreach (KeyValuePair<string, CatItem> item in CatCustomizationKit.Instance) {
				// Unlock is called for every item, so the list is the full unlocked set, not a
				// delta.
				item.Value.Unlock (_unlockedItems.Contains (item.Key));
			}
			foreach (string catKey in CatCustomizationKit.Instance.CatModelsList) {
				CustomizedCat catItem = _GetCustomizedCat (catKey);
				ProgressUtil.Instance.SelectCatSkin (catKey, catItem.SkinNameKey);
                ProgressUtil.Instance.SetFullAccessoryList(catKey, catItem.AccessoryNameKeys);
			}
		}
	}

	public bool IsCatUnlocked(string catNameKey)
	{
		return _unlockedItems.Contains (catNameKey);
	}

	public string GetCatSkin(string catNameKey)
	{
		// Looking up an unknown cat adds an empty entry, so reads also grow the list that gets
		// serialized.
		CustomizedCat catItem = _GetCustomizedCat (catNameKey);
		return catItem.SkinNameKey;
	}
	public List<string> GetCatAccessories(string catNameKey)
	{
        CustomizedCat catItem = _GetCustomizedCat(catNameKey);
        return catItem.AccessoryNameKeys;
	}
		
    public override object ObjectToSerialize ()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add (UNLOCKED_ITEMS, _unlockedItems);

		List<Dictionary<string, object>> catDictList = new List<Dictionary<string, object>>();
		foreach (CustomizedCat item in _customizedCats) {
			Dictionary<string, object> catDict = new Dictionary<string, object>();
			catDict.Add (CAT_NAME_KEY, item.CatNameKey);
			catDict.Add (SKIN_NAME_KEY, item.SkinNameKey);
			catDict.Add (ACCESSORY_NAME_KEYS, item.AccessoryNameKeys);
			catDictList.Add (catDict);
		}
		dict.Add (CUSTOMIZED_CATS, catDictList);
		return dict;
	}

	/// <summary>
	/// Returns the entry for the key, creating and storing one with empty skin and accessories if
	/// none exists.
	/// </summary>
	CustomizedCat _GetCustomizedCat(string catNameKey)
	{
		CustomizedCat catItem = _customizedCats.Find (x => catNameKey.Equals (x.CatNameKey));
		if (catItem == null) {
			catItem = new CustomizedCat (catNameKey);
			_customizedCats.Add (catItem);
		}
		return catItem;
	}

	class CustomizedCat
	{
		public CustomizedCat(string catNameKey)
		{
			CatNameKey = catNameKey;
			SkinNameKey = string.Empty;
            AccessoryNameKeys = new List<string>();
		}		

        public CustomizedCat(string catNameKey, string skinNameKey, List<string> accessoryNameKeys)
        {
            CatNameKey = catNameKey;
            SkinNameKey = skinNameKey;
            AccessoryNameKeys = accessoryNameKeys;
        }

        public string CatNameKey { get; private set; }
		public string SkinNameKey { get; set; }
		public List<string> AccessoryNameKeys { get; set; }
	}
}
