// The Menu scene: scene change with the loader, windows and popups, music and button
// sounds, analytics hits; and the rule that a popup is made once per path.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Returns the named object's UIPanel, so it can only be used while that object exists in
        /// the scene.
        /// </summary>
        static UIPanel Panel(string name) { return GameObject.Find(name).GetComponent<UIPanel>(); }

        [Fact]
        public void PlayButton_ShowsTheLoaderAndItsProgress_ThenTheHall_AndBackToTheMenu()
        {
            // Each test builds its own GameRun on the Menu scene, and the using block disposes it
            // when the test ends.
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                // Two frames let the Menu finish starting before the first click is sent.
                run.Frames(2);
                run.Do("click Image Button Play");
                // The loader is found by its "(Clone)" name, the name an instantiated prefab gets.
                // Its bar is captured right after the click, while the Menu is still the loaded
                // scene.
                var bar = GameObject.Find("GUILoader(Clone)").GetComponent<GUILoader>().progressBar;
                run.Frames(4);
                // Four frames after the click the load is part way done: the fill lies strictly
                // between 0.1 and 0.9, and the Menu is still the loaded scene.
                Assert.InRange(bar.fillAmount, 0.1f, 0.9f);
                Assert.Equal(ApplicationUtil.MENU_LEVEL, Application.loadedLevelName);

                run.Frames(10);
                // Fourteen frames after the click the Hall is loaded, the loader object is gone,
                // and ApplicationUtil.Async is cleared.
                Assert.Equal(ApplicationUtil.HALL_LEVEL, Application.loadedLevelName);
                Assert.Null(GameObject.Find("GUILoader(Clone)"));
                Assert.Null(ApplicationUtil.Instance.Async);

                // Going back from the Hall reloads the Menu within 15 frames. Finding the Play
                // button again shows that the Menu UI was rebuilt.
                run.Do("click BackButton");
                run.Frames(15);
                Assert.Equal(ApplicationUtil.MENU_LEVEL, Application.loadedLevelName);
                Assert.NotNull(GameObject.Find("Image Button Play"));
                // Engine.Exceptions holds whatever was thrown during the run, so an empty list
                // means nothing failed along the way.
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void OptionsButton_FadesTheMenuOutAndThePopupIn_CloseFadesBack_ClicksWaitForTheFade()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                run.Do("click OptionsButton");
                var popup = Panel("PopupOptions");
                var menu = Panel("MainMenu");
                // These checks run on the click's own frame. The popup is fading in (Show, alpha
                // below 1) while the menu is fading out (Hide).
                Assert.Equal(UIPanel.PanelShowHideState.Show, popup.showHideState);
                Assert.Equal(UIPanel.PanelShowHideState.Hide, menu.showHideState);
                Assert.True(popup.alpha < 1f);

                // This Close arrives mid-fade and is ignored. Twenty frames later the popup is
                // fully shown (alpha 1, state None), not closed, and the menu panel has been
                // deactivated.
                run.Do("click Button Close");
                run.Frames(20);
                Assert.Equal(1f, popup.alpha);
                Assert.Equal(UIPanel.PanelShowHideState.None, popup.showHideState);
                Assert.False(menu.gameObject.activeSelf);

                // Once the fade has finished, Close does work and the roles swap: the popup hides
                // while the menu shows.
                run.Do("click Button Close");
                Assert.Equal(UIPanel.PanelShowHideState.Hide, popup.showHideState);
                Assert.Equal(UIPanel.PanelShowHideState.Show, menu.showHideState);
                run.Frames(20);
                // After the fade out the popup is deactivated and the menu is back at full alpha.
                Assert.False(popup.gameObject.activeSelf);
                Assert.Equal(1f, menu.alpha);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void MenuMusicPlays_AndAButtonClickPlaysTheButtonSound()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                // Menu music plays through gameMusic's AudioSource, separately from the
                // BackgroundSound object's source.
                var music = SoundUtil.Instance.gameMusic.audio;
                Assert.True(music.isPlaying);
                Assert.Equal("menu_music", music.clip.name);
                Assert.True(GameObject.Find("BackgroundSound").audio.isPlaying);

                run.Do("click Image Button Rating");
                // The listener's AudioSource records the last clip it played, which is how the
                // click sound is checked.
                Assert.Equal("button_tap", GameObject.Find("MainAudioListener").GetComponent<AudioSource>().LastPlayed.name);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void MenuButtons_SendTheirScreenAndEventHits()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                run.Do("click Image Button Rating");
                // The Rating popup is opened and closed with 20 frames for each fade. The Close
                // click adds no hit to the expected list.
                run.Frames(20);
                run.Do("click Button Close");
                run.Frames(20);
                run.Do("click IconAppStore");
                run.Do("click Image Button Play");

                // Session hits are filtered out, so the comparison covers only the screen and
                // event hits, in the order they were sent.
                var hits = GoogleAnalyticsV3.Hits.Where(h => h.HitType != "session").Select(h => h.ToString()).ToArray();
                Assert.Equal(new[] { "screenview rating", "event cross promo/ios//0", "screenview Hall" }, hits);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void APopupOpenedTwice_IsOneObject()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                run.Do("click OptionsButton");
                // The first instance is kept so it can be compared with the popup found after
                // reopening.
                var first = GameObject.Find("PopupOptions");
                run.Frames(20);
                run.Do("click Button Close");
                run.Frames(20);
                run.Do("click OptionsButton");
                run.Frames(20);

                // The reopened popup is the same object, and only one PopupWindow carries the
                // name, so a second open reuses the popup instead of creating another.
                Assert.Same(first, GameObject.Find("PopupOptions"));
                Assert.Single(Object.FindObjectsOfType<PopupWindow>(), w => w.name == "PopupOptions");
            }
        }
    }
}
