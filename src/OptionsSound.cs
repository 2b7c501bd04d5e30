/*
 * Binds the sound and music checkboxes and sliders, plus an optional voice toggle, to SoundUtil.
 * Changes apply immediately. When an OptionsMenu is linked it then asks for confirmation:
 * _soundOnPrefs and _musicOnPrefs hold the last confirmed state, SetSoundByPrefs reverts to it and
 * SetSoundByChecked commits the new one. Without a menu each change is committed and logged at
 * once. Voice can be turned on only after microphone permission is granted.
 */
using System.Collections;
using UnityEngine;

public class OptionsSound : MonoBehaviour 
{
    public UIToggle soundCheckbox;
    public UIToggle musicCheckbox;
    public OptionsMenu optionsMenu;
    public UISlider soundSlider;
    public UISlider musicSlider;
    public UISprite voiceOnCB;
    public UISprite voiceOffCB;
    public UISprite voiceCross;

    /// <summary>
    /// Last confirmed on/off states, used to revert when the options dialog is cancelled.
    /// </summary>
    private bool _soundOnPrefs;
    private bool _musicOnPrefs;
    /// <summary>
    /// Mirrors SoundUtil's voice setting and changes only when VoiceOptionChange is raised, not
    /// when SwitchVoice runs.
    /// </summary>
    private bool _voiceEnabled;

    void Awake()
    {
        // A muted channel shows its slider at 0 rather than its stored volume.
        if ( soundSlider ) {soundSlider.value = SoundUtil.Instance.Mute ? 0.0f : SoundUtil.Instance.GetVolume();}
        soundCheckbox.value = !SoundUtil.Instance.Mute;
        _soundOnPrefs = !SoundUtil.Instance.Mute;

        if ( musicSlider ) {musicSlider.value = SoundUtil.Instance.gameMusic.Mute ? 0.0f : SoundUtil.Instance.gameMusic.VolumeFromUserPrefs;}
        musicCheckbox.value = !SoundUtil.Instance.gameMusic.Mute;
        _musicOnPrefs = !SoundUtil.Instance.gameMusic.Mute;

        // EventDelegate finds handlers by method name, so renaming these methods breaks the
        // bindings.
        musicCheckbox.onChange.Add(new EventDelegate(this, "OnMusicSwitch"));
        soundCheckbox.onChange.Add(new EventDelegate(this, "OnSoundSwitch"));
        if (musicSlider)
        {
            musicSlider.onChange.Add(new EventDelegate(this, "OnMusicVolumeChange"));
        }

        if ( soundSlider )
        {
            soundSlider.onChange.Add(new EventDelegate(this,"OnSoundVolumeChange"));
        }
        
        if ( voiceOnCB ) // if setting is visible
        {
            // Syncs the sprites with the current setting before subscribing, so they are correct
            // without waiting for the first event.
            _OnVoiceOptionChange( SoundUtil.Instance.IsVoiceEnabled() );

            SoundUtil.Instance.VoiceOptionChange += _OnVoiceOptionChange;
        }
    }

    void OnDestroy()
    {
        // Unsubscribes only if Awake subscribed, and only while SoundUtil still exists.
        if ( voiceOnCB && SoundUtil.InstanceIsNotNull() )
        {
            SoundUtil.Instance.VoiceOptionChange -= _OnVoiceOptionChange;
        }
    }

    private void _OnVoiceOptionChange(bool voiceEnabled)
    {
        _voiceEnabled = voiceEnabled;

        // The on sprite is shown exactly when the off sprite and its cross are hidden.
        NGUITools.SetActive( voiceOnCB.gameObject, _voiceEnabled );
        NGUITools.SetActive( voiceOffCB.gameObject, !_voiceEnabled );
        NGUITools.SetActive( voiceCross.gameObject, !_voiceEnabled );
    }

    public void EnableVoice()
    {
        // EnableVoice and DisableVoice switch only when the state differs, so repeated calls do
        // nothing.
        if ( !_voiceEnabled )
        {
            SwitchVoice();
        }
    }
    
    public void DisableVoice()
    {
        if ( _voiceEnabled )
        {
            SwitchVoice();
        }
    }

    public void SwitchVoice()
    {
        if (_voiceEnabled)
        {
            // Disabling needs no permission and takes effect at once.
            SoundUtil.Instance.SetVoiceEnabled(false);
            SoundUtil.Instance.OnVoiceOptionChange();
        }
        else if ( !_EnableVoiceIfAuthorized() )
        {
            // Without permission, it asks for permission and retries once the request finishes; if
            // still denied, voice stays off.
            StartCoroutine( _RequestMicrophoneAutorization() );
        }
    }

    private IEnumerator _RequestMicrophoneAutorization()
    {
        // Waits for the user's answer to the microphone request before checking again.
        yield return Application.RequestUserAuthorization( UserAuthorization.Microphone );

        _EnableVoiceIfAuthorized();
    }

    private bool _EnableVoiceIfAuthorized()
    {
        if ( !Application.HasUserAuthorization( UserAuthorization.Microphone ) )
        {
            return false;
        }
        SoundUtil.Instance.SetVoiceEnabled(true);
        SoundUtil.Instance.OnVoiceOptionChange();
        return true;
    }

    protected void OnSoundSwitch()
    {
        OnSoundSwitch(soundCheckbox.value);
    }

    protected void OnSoundSwitch(bool soundOn)
    {
        // soundOn equal to Mute means the checkbox differs from the current state, for example
        // checked while muted. Matching states, such as after SetSoundByPrefs, do nothing.
        if (soundOn == SoundUtil.Instance.Mute)
        {
            // SoundMuteSwitch takes the desired on state, so true unmutes and false mutes.
            SoundUtil.Instance.SoundMuteSwitch(soundOn);

            // With an OptionsMenu the change waits for confirmation and the confirmed state is
            // left alone; without one it is committed and logged at once.
            if ( optionsMenu )
            {
                optionsMenu.soundOptions = this;
                optionsMenu.OnChange();
            }
            else
            {
                _soundOnPrefs = soundOn;
                if ( GoogleAnalyticsWrapper.instance ) {GoogleAnalyticsWrapper.instance.LogOptionsEvent("sound", soundOn );}
            }
            
            // The slider follows the switch, showing the stored volume when on and 0 when off.
            if ( soundSlider ) {soundSlider.value = soundOn ? SoundUtil.Instance.GetVolume() : 0.0f;}
        }
    }

    protected void OnSoundVolumeChange()
    {
        // Dragging the slider to 0 mutes sound, and any higher value unmutes it and sets the
        // volume, which keeps checkbox and slider consistent.
        if ( soundSlider.value == 0.0f )
        {
            if ( !SoundUtil.Instance.Mute)
            {
                SoundUtil.Instance.SoundMuteSwitch(false);
            }
        }
        else
        {
            if ( SoundUtil.Instance.Mute)
            {
                SoundUtil.Instance.SoundMuteSwitch(true);
            }
            SoundUtil.Instance.SetSoundVolume(soundSlider.value);
        }
    }

    protected void OnMusicSwitch()
    {
        OnMusicSwitch(musicCheckbox.value);
    }

    protected void OnMusicSwitch(bool musicOn)
    {
        // Same rule as for sound: it acts only when the music checkbox differs from the current
        // music mute state.
        if(musicOn == SoundUtil.Instance.gameMusic.Mute)
        {
            SoundUtil.Instance.MusicMuteSwitch(musicOn);
            if(optionsMenu)
            {
                optionsMenu.soundOptions = this;
                optionsMenu.OnChange();
            }
            else
            {
                _musicOnPrefs = musicOn;
                if ( GoogleAnalyticsWrapper.instance ) {GoogleAnalyticsWrapper.instance.LogOptionsEvent("music", musicOn);}
            }

            if ( musicSlider ) {musicSlider.value = musicOn ? SoundUtil.Instance.gameMusic.VolumeFromUserPrefs : 0.0f;}
        }
    }

    protected void OnMusicVolumeChange()
    {
        // The music slider follows the same rule: 0 mutes, and any other value unmutes and sets
        // the music volume.
        if ( musicSlider.value == 0.0f )
        {
            if ( !SoundUtil.Instance.gameMusic.Mute)
            {
                SoundUtil.Instance.MusicMuteSwitch(false);
            }
        }
        else
        {
            if ( SoundUtil.Instance.gameMusic.Mute )
            {
                SoundUtil.Instance.MusicMuteSwitch(true);
            }
            SoundUtil.Instance.gameMusic.SetVolume(musicSlider.value, true);
        }
    }

    public void SetSoundByPrefs()
    {
        // Mute states are switched before the checkboxes are set, so a switch handler triggered by
        // the checkbox finds the state already matching and opens no second dialog.
        SoundUtil.Instance.SoundMuteSwitch(_soundOnPrefs);
        soundCheckbox.value = _soundOnPrefs;

        SoundUtil.Instance.MusicMuteSwitch(_musicOnPrefs);
        musicCheckbox.value = _musicOnPrefs;
        if ( soundSlider ) {soundSlider.value = _soundOnPrefs ? SoundUtil.Instance.GetVolume() : 0.0f;}
        if ( musicSlider ) {musicSlider.value = _musicOnPrefs ? SoundUtil.Instance.gameMusic.VolumeFromUserPrefs : 0.0f;}
    }

    public void SetSoundByChecked()
    {
        // Commits the checked states as the new confirmed values and logs both to analytics.
        SoundUtil.Instance.SoundMuteSwitch(soundCheckbox.value);
        SoundUtil.Instance.MusicMuteSwitch(musicCheckbox.value);
        _soundOnPrefs = soundCheckbox.value;
        _musicOnPrefs = musicCheckbox.value;
        if ( GoogleAnalyticsWrapper.instance ) {GoogleAnalyticsWrapper.instance.LogOptionsEvent("sound", soundCheckbox.value);}
        if (GoogleAnalyticsWrapper.instance) {GoogleAnalyticsWrapper.instance.LogOptionsEvent("music", musicCheckbox.value);}
    }
}
