/*
 * Loads the shared settings list from the game_objects resource on first use of Instance and hands
 * it to configurable components. UpdateSettingsList can replace that list from a game_objects.txt
 * file under path.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;


public sealed class SettingsUtil
{
    private static SettingsUtil instance;

    private FileSystemWatcher fsw;
    private string path;

    private SettingsList settingsList = new SettingsList();

	public SettingsUtil() {
		var textAsset = Resources.Load<TextAsset>("game_objects").text;
		XmlReader xr = XmlReader.Create(new StringReader(textAsset));
		XmlSerializer formatter = new XmlSerializer(typeof(SettingsList));
		settingsList = formatter.Deserialize(xr) as SettingsList;
        settingsList.InitDictionary();
	}
	


    /// <summary>
    /// Passes the same shared list to every component on go that implements IConfigurableComponent,
    /// creating the instance if it doesn't exist yet.
    /// </summary>
    public static void LoadParamsForGameObject(GameObject go)
    {
        foreach (var component in go.GetComponents(typeof(Component)))
        {
            var configurable = component as IConfigurableComponent;
            if (configurable != null)
            {
                configurable.LoadParams(Instance.GetSettingsList());
            }
        }
    }

    public static SettingsUtil Instance
    {
        get
        {
            if (instance == null) {
                instance = new SettingsUtil();
            }
            return instance;
        }
    }

    public SettingsList GetSettingsList()
    {
        return settingsList;
    }

    public bool NeedRefreshSettings { get; set; }

    public void UpdateSettingsList()
    {
        try
        {
            var fs = File.Open(path + "/game_objects.txt", FileMode.Open);
            var sr = new StreamReader(fs, System.Text.Encoding.UTF8);
            var text = sr.ReadToEnd();
    		fs.Close();
            XmlReader xr = XmlReader.Create(new StringReader(text));
    		XmlSerializer formatter = new XmlSerializer(typeof(SettingsList));
    		// The list is replaced only after the file is read and parsed, so any failure leaves
    		// the previous list in place.
    		settingsList = formatter.Deserialize(xr) as SettingsList;
            settingsList.InitDictionary();
		} 
		catch (FileNotFoundException ex) 
		{
			// A missing file is logged to both GUILog and the Unity console; other errors go only
			// to GUILog.
			GUILog.AddLine("su", Time.time + " FileNotFoundException: " + ex.Message);
			Debug.Log(Time.time + " FileNotFoundException: " +  ex.Message);
		}
        catch (Exception ex)
        {
            GUILog.AddLine("su", "error : " + ex.Message);
        }
    }

    private void OnChanged(object source, FileSystemEventArgs e)
    {
        // Only raises the flag; no reload happens here.
        NeedRefreshSettings = true;
    }
}
