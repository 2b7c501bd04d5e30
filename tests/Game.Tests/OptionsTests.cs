// The options popup: sound, music and their volumes, quality and anti-aliasing, with the confirm
// dialog and its 5-second auto-revert; the language pager; the links. And the rule
// that the auto-revert puts back the saved values, not the defaults.
using Player;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// A count of run.Frames steps. The revert test waits 150 - 20 = 130 frames and expects no
        /// revert yet, then 30 more (160 in all) and expects the revert to have happened.
        /// </summary>
        const int FiveSeconds = 150;

        /// <summary>
        /// Returns an undisposed run; the caller's using block owns it. The final 20 frames let the
        /// popup finish fading in so that clicks on it are accepted.
        /// </summary>
        static GameRun OpenOptions()
        {
            var run = new GameRun(ApplicationUtil.MENU_LEVEL);
            run.Frames(2);
            run.Do("click OptionsButton");
            run.Frames(20);
            return run;
        }

        static UIToggle Toggle(string name) { return PlayerHost.Find(name).GetComponent<UIToggle>(); }

        [Fact]
        public void SoundAndMusic_ReachSoundUtilAndGameMusic_AndOnceConfirmedThePrefs()
        {
            using (var run = OpenOptions())
            {
                var music = SoundUtil.Instance.gameMusic;
                // Dragging the sound slider -60 leaves it at 0.2. The music slider is pressed and
                // released without a drag and stays at 0.5. Both values reach SoundUtil, gameMusic
                // and the prefs with no confirm step.
                run.Do("press SoundSlider");
                run.Do("drag SoundSlider -60 0");
                run.Do("release SoundSlider");
                run.Do("press MusicSlider");
                run.Do("release MusicSlider");
                Assert.Equal(0.2f, SoundUtil.Instance.GetVolume(), 3);
                Assert.Equal(0.5f, music.GetVolume(), 3);
                Assert.Equal(0.2f, PlayerPrefs.GetFloat("0.59Za.soundVolume"), 3);
                Assert.Equal(0.5f, PlayerPrefs.GetFloat("0.59Za.musicVolume"), 3);

                // The toggle mutes at once and swaps the options popup for the confirm dialog, all
                // on the same frame.
                run.Do("click SoundToggle");
                Assert.True(SoundUtil.Instance.Mute);
                Assert.False(Shown("PopupOptions"));
                Assert.True(Shown("DefaultPopupDialog"));
                run.Frames(20);
                // Yes is clicked only after 20 frames, once the dialog has faded in.
                run.Do("click Button Yes");
                run.Frames(20);
                run.Do("click MusicToggle");
                Assert.True(music.Mute);
                // Muting music also stops its AudioSource from playing.
                Assert.False(music.audio.isPlaying);
                run.Frames(20);
                run.Do("click Button Yes");
                run.Frames(20);

                Assert.True(Shown("PopupOptions"));
                Assert.False(Shown("DefaultPopupDialog"));
                // After both confirms the on-flags are stored as 0, and the sound slider reads 0
                // while sound is muted.
                Assert.Equal(0, PlayerPrefs.GetInt("0.59Za.soundOn"));
                Assert.Equal(0, PlayerPrefs.GetInt("0.59Za.musicOn"));
                Assert.Equal(0f, PlayerHost.Find("SoundSlider").GetComponent<UISlider>().value);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AQualityChangeLeftUnanswered_RevertsAfterFiveSeconds_AntiAliasingSavesAtOnce()
        {
            using (var run = OpenOptions())
            {
                // The new quality level applies on the click's frame, before any answer, and the
                // confirm dialog opens.
                run.Do("click Quality4");
                Assert.Equal(4, QualitySettings.GetQualityLevel());
                Assert.True(Shown("DefaultPopupDialog"));
                run.Frames(FiveSeconds - 20);
                Assert.Equal(4, QualitySettings.GetQualityLevel());
                // By 160 frames the unanswered change has reverted to level 2, which was the level
                // before the click. Level 2 is also in the prefs and the dialog is gone.
                run.Frames(30);

                Assert.Equal(2, QualitySettings.GetQualityLevel());
                Assert.Equal(2, PlayerPrefs.GetInt("0.59Za.quality"));
                Assert.False(Shown("DefaultPopupDialog"));
                run.Frames(20);
                // Once the options popup is back, its toggles reflect the reverted level.
                Assert.True(Toggle("Quality2").value);
                Assert.False(Toggle("Quality4").value);

                // Anti-aliasing has no confirm step: the pref holds 1 right after the click.
                run.Do("click AAToggle");
                Assert.Equal(1, PlayerPrefs.GetInt("0.59Za.enabledAA"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void TheAutoRevert_PutsBackTheSavedValues_NotTheDefaults()
        {
            using (var run = OpenOptions())
            {
                // The first mute is confirmed, so the saved soundOn becomes 0.
                run.Do("click SoundToggle");
                run.Frames(20);
                run.Do("click Button Yes");
                run.Frames(20);
                // The second click unmutes at once, and its confirm dialog is left unanswered.
                run.Do("click SoundToggle");
                Assert.False(SoundUtil.Instance.Mute);
                run.Frames(FiveSeconds + 10);

                // After 160 frames the revert restores the confirmed mute in SoundUtil, the
                // toggle, the slider and the prefs.
                Assert.True(SoundUtil.Instance.Mute);
                Assert.False(Toggle("SoundToggle").value);
                Assert.Equal(0f, PlayerHost.Find("SoundSlider").GetComponent<UISlider>().value);
                Assert.Equal(0, PlayerPrefs.GetInt("0.59Za.soundOn"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void TheLanguagePager_SwitchesTheLanguage_AndLabelsRelocalise()
        {
            using (var run = OpenOptions())
            {
                var label = PlayerHost.Find("LanguageLabel").GetComponent<UILabel>();
                // The label is blanked first, so the later check proves that the language switch
                // rewrote it.
                label.text = "";
                run.Do("click LanguageNext");

                // One Next from the starting language gives RU and the RU flag sprite. Two Prev
                // steps from RU then give ZH.
                Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
                Assert.Equal("RU", PlayerHost.Find("Flag").GetComponent<UISprite>().spriteName);
                Assert.Equal(Language.Get("options.language"), label.text);

                run.Do("click LanguagePrev");
                run.Do("click LanguagePrev");
                Assert.Equal(LanguageCode.ZH, Language.CurrentLanguage());
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ThePrivacyLinkAndTheCrossPromotionIcons_OpenTheirUrls()
        {
            using (var run = OpenOptions())
            {
                // The license popup opens over the options popup, and the privacy link lives
                // inside it.
                run.Do("click LicenseButton");
                run.Frames(20);
                run.Do("click PrivacyLink");
                // The privacy URL is ArenaConnect's BaseURL with "privacy" appended.
                Assert.Equal(ArenaConnect.Instance.BaseURL + "privacy", Application.LastOpenedURL);

                // The first Close shuts the license popup and the second shuts options, each with
                // 20 frames for its fade, leaving the Menu and its store icons.
                run.Do("click Button Close");
                run.Frames(20);
                run.Do("click Button Close");
                run.Frames(20);
                run.Do("click IconGooglePlay");
                // The Google Play icon opens the URL held under "android" in
                // ApplicationUtil.CrossPromo.
                Assert.Equal(ApplicationUtil.Instance.CrossPromo["android"], Application.LastOpenedURL);
                Assert.StartsWith("https://apps.example/android/", Application.LastOpenedURL);
                Assert.Empty(Engine.Exceptions);
            }
        }
    }
}
