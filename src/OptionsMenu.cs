/*
 * Options screen controller that asks the player to confirm quality and sound changes.
 * QualitySetter and OptionsSound assign themselves to qualitySetter or soundOptions and call
 * OnChange, which shows a confirm dialog with a timer on its No button. OnConfirm then either
 * commits the new settings or restores them from prefs.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour {
    public QualitySetter qualitySetter;
    public OptionsSound soundOptions;
    public ButtonTimer timerScript = null;
    public GameObject goResetProgress = null;
    public GameObject goLicense = null;

    void Awake()
    {
        if ( !ApplicationUtil.Instance.PlatformSettings.IsResetProgressEnabled() && goResetProgress )
        {
            NGUITools.SetActive( goResetProgress, false );

            Vector3 licensePos = goLicense.transform.localPosition;
            // Moves the license button to the midpoint of the two buttons' x positions, so reset
            // at -100 and license at 100 puts license at 0. goLicense must be assigned whenever
            // goResetProgress is.
            licensePos.x = ( goResetProgress.transform.localPosition.x + goLicense.transform.localPosition.x ) / 2.0f;
            goLicense.transform.localPosition = licensePos;
        }
    }

    public void OnChange()
    {
        PopupDialog dialog = PopupDialog.GetInstance();
        dialog.Init(OnConfirm,
                    Language.Get("options.save_changes"),
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    0,
                    new[] { gameObject });

        // The options menu stays hidden while the dialog is shown.
        NGUITools.SetActive(gameObject, false);

        GameObject goNo = dialog.transform.Find("Button No").gameObject;
        // Reuses the ButtonTimer already on the No button if there is one, adding a new one only
        // the first time.
        timerScript = goNo.GetComponent<ButtonTimer>();
        if (timerScript == null)
            timerScript = goNo.AddComponent<ButtonTimer>();
        timerScript.StartTimer( 5, true );
    }

    public void OnConfirm(bool confirm)
    {
        if ( timerScript ) //already in scene no needs to add
        {
            timerScript.enabled = false;
        }

        if (confirm)
        {
            // Confirm saves the checked states to prefs, while cancel reverts both the live
            // settings and the controls from prefs. Either setter may be unassigned.
            if ( qualitySetter ) { qualitySetter.SetQualityByChecked();}
            if ( soundOptions ) {soundOptions.SetSoundByChecked();}
        }
        else
        {
            if ( qualitySetter ) { qualitySetter.SetQualityByPrefs(); }
            if ( soundOptions ) { soundOptions.SetSoundByPrefs();}
        }
    }
}
