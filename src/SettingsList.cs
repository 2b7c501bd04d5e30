/*
 * Holds name/value pairs deserialized from XML param elements and serves typed lookups from a
 * dictionary. InitDictionary fills that dictionary, so it must run after deserialization and
 * before any lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

[System.Serializable]
public class SettingsList
{
	[XmlElement("param")]
	public List<SettingsItem> list = new List<SettingsItem>();

    private Dictionary<string, string> settings = new Dictionary<string, string>();

    public void InitDictionary()
    {
        list.ForEach(item =>
        {
            // The first entry for a name wins, and later duplicates are ignored.
            if (!settings.ContainsKey(item.name))
            {
                settings.Add(item.name, item.value);
            }
        });
    }

    public bool TryGetStringValue(string key, out string value)
    {
        return settings.TryGetValue(key, out value);
    }

    public bool TryGetIntValue(string key, out int value)
    {
        string stringValue;
        var res = settings.TryGetValue(key, out stringValue);
        // A missing key yields 0 and false; int.Parse uses the current culture and throws on
        // non-numeric text.
        value = res ? int.Parse(stringValue) : 0;
        return res;
    }

    public bool TryGetFloatValue(string key, out float value)
    {
        string stringValue;
        var res = settings.TryGetValue(key, out stringValue);
        // float.Parse uses the invariant culture, so the decimal separator does not follow the
        // device locale.
        value = res ? float.Parse(stringValue, CultureInfo.InvariantCulture) : 0;
        return res;
    }

    /// <summary>
    /// One param element, with its name and value read from XML attributes.
    /// </summary>
    public class SettingsItem
    {
        [XmlAttribute()]
		public string name;
    	[XmlAttribute()]
		public string value;

        public SettingsItem() {}

        public SettingsItem(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
    }
}
