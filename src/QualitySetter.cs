/*
 * QualitySettingsM applies Unity's quality level and stores the chosen level in PlayerPrefs,
 * defaulting to 2. QualitySetter has one checkbox per quality level, with the index equal to the
 * level. Checking a box applies that level at once, then either waits for OptionsMenu confirmation
 * or saves it, and SetQualityByPrefs restores the saved level. An optional anti-aliasing checkbox
 * stores a 1/0 flag.
 */
using UnityEngine;

public static class QualitySettingsM
{
    public static void SetQualityLevel(int level)
    {
        QualitySettings.SetQualityLevel(level);
    }
    
    public static void SaveQualityLevelToPrefs(int level)
    {
        PlayerPrefs.SetInt("0.59Za.quality", level);
    }
    
    public static int GetQualityLevelFromPrefs()
    {
        if ( !PlayerPrefs.HasKey("0.59Za.quality"))
        {
            PlayerPrefs.SetInt("0.59Za.quality", 2); //init quality by default setting
        }

        return PlayerPrefs.GetInt("0.59Za.quality");
    }
}

public class QualitySetter : MonoBehaviour 
{
    public UIToggle[] checkboxes;
    public OptionsMenu optionsMenu;
    public UIToggle aaCheckBox;

    void Awake()
    {
        // Applies the saved level before the handlers are added, so setting the checkboxes here
        // does not trigger OnActivate.
        SetQualityByPrefs();

        for (int i = 0; i < checkboxes.Length; i++)
        {
            checkboxes[i].onChange.Add(new EventDelegate(this, "OnActivate"));
        }

        if ( aaCheckBox ) //is visible (android)
        {
            // A stored value above 0 means anti-aliasing is on, and a missing key reads as 0,
            // meaning off.
            aaCheckBox.value = PlayerPrefs.GetInt("0.59Za.enabledAA") > 0;

            aaCheckBox.onChange.Add(new EventDelegate(this, "OnAAChanged"));
        }
    }
    
    public void SetQualityByChecked()
    {
        // Saves the index of each checked box, so if several are checked the last one wins.
        for (int i = 0; i < checkboxes.Length; i++)
        {
            if (checkboxes[i].value)
            {
                QualitySettingsM.SaveQualityLevelToPrefs(i);
                if ( GoogleAnalyticsWrapper.instance ) {GoogleAnalyticsWrapper.instance.LogEvent("options", "quality level", i.ToString(), 0);}
            }
        }
    }

    public void SetQualityByPrefs()
    {
        int level = QualitySettingsM.GetQualityLevelFromPrefs();
        QualitySettingsM.SetQualityLevel(level);

        for (int i = 0; i < checkboxes.Length; i++)
        {
            // Exactly one checkbox ends up checked, or none if the saved level is outside the
            // array.
            checkboxes[i].value = (i == level);
        }

        CameraScript.UpdateCameras();
    }

    protected void OnActivate()
    {
        for (int i = 0; i < checkboxes.Length; i++)
        {
            // Reacts only to a checked box that differs from the saved level. With a menu, the
            // level is applied but not saved until confirmed, and cancel restores it through
            // SetQualityByPrefs.
            if (checkboxes[i].value && i != QualitySettingsM.GetQualityLevelFromPrefs())
            {
                QualitySettingsM.SetQualityLevel(i);
                CameraScript.UpdateCameras();
                if (optionsMenu)
                {
                    optionsMenu.qualitySetter = this;
                    optionsMenu.OnChange();
                }
                else
                {
                    QualitySettingsM.SaveQualityLevelToPrefs(i);
                }
            }
        }
    }

    protected void OnAAChanged()
    {
        if( aaCheckBox.value != PlayerPrefs.GetInt("0.59Za.enabledAA") > 0 ) //value changed
        {
            // The new flag is written at once, without confirmation, and the cameras are
            // refreshed.
            PlayerPrefs.SetInt( "0.59Za.enabledAA", aaCheckBox.value ? 1 : 0 );
            CameraScript.UpdateCameras();
        }
    }
}
