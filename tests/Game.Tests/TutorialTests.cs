// The tutorials of a new player's first visits and the help in a level.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        static bool Locked(string button) { return !GameObject.Find(button).GetComponent<ButtonBase>().IsEnabledByFUI; }

        [Fact]
        public void FirstVisitsShowTheTutorials_EachStepMovesOnWhenDone_ADoneTutorialIsSavedAndNotShownAgain()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL, true))
            {
                run.Frames(3);
                // The menu points at Play: the other buttons wait.
                Assert.True(GameObject.Find("Image Button Play/FUIReferer/FUIHighlight").activeSelf);
                Assert.True(Locked("OptionsButton"));
                run.Do("click Image Button Play");
                Assert.True(ProgressUtil.Instance.IsFUICompleted("menu"));
                run.Frames(20);

                // The hall's arrow shows the first door; the back button waits until it is opened.
                Assert.NotNull(GameObject.Find("FUI/arrow"));
                Assert.True(Locked("BackButton"));
                run.Do("click Door 0");
                Assert.True(ProgressUtil.Instance.IsFUICompleted("hall"));
                run.Frames(30);

                // Level 1_1: the guide's text and next button, then the plank dragged onto its phantom, then start.
                Assert.Equal("level.1_1.1", GameObject.Find("fui_text(Clone)").GetComponent<UILabel>().text);
                run.Do("click fui_next(Clone)");
                Assert.Equal(new Vector3(-14.25f, 7.43f, 0f), GameObject.Find("phantom_15(Clone)").transform.position);
                Assert.Equal("level.1_1.2", GameObject.Find("fui_text(Clone)").GetComponent<UILabel>().text);
                // Its arrow is drawn on the screen point of the place that it marks.
                var ui = GameObject.Find("UI Root").transform.Find("Camera").camera;
                Vector2 arrow = ui.WorldToScreenPoint(GameObject.Find("arrow_down(Clone)").transform.position);
                Assert.True(Vector2.Distance(arrow, Camera.main.WorldToScreenPoint(new Vector3(-14.25f, 11.43f, 0f))) < 1f);
                LevelTests.Drag(run, LevelTests.Screen("Item Plank"), LevelTests.Screen(-14.25f, 7.43f));
                Assert.Equal("level.1_1.3", GameObject.Find("fui_text(Clone)").GetComponent<UILabel>().text);
                Assert.False(ProgressUtil.Instance.IsLevelFUICompleted(new Level(1, 1)));
                run.Do("click Button Start Game");
                Assert.True(ProgressUtil.Instance.IsLevelFUICompleted(new Level(1, 1)));
                Assert.Empty(Engine.Exceptions);

                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(3);
                Assert.False(Locked("OptionsButton"));

                // The shop: its guide gives the stars of the tutorial's accessory and leads to its purchase.
                run.Do("click ShopButton");
                run.Frames(20);
                Assert.True(Locked("CatsTab"));
                run.Do("click Button_Accessory");
                run.Do("click Fade/ShopItem(Clone)(Clone)/ItemButton");
                run.Do("click BuyButton");
                run.Frames(20);
                run.Do("click Button Yes");
                Assert.True(ProgressUtil.Instance.IsFUICompleted("shop.0"));
                Assert.True(CatCustomizationKit.Instance.FUIAccessory.Selectable());
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void TheHelpButtonPlacesTheSolutionForItsStars_TheLevelOpenedAgainIsAsGiven()
        {
            using (var run = LevelTests.FirstLevel())
            {
                ProgressUtil.Instance.SetStarsBalance(7);
                run.Do("click Button Help");
                run.Frames(30);
                Assert.True(ApplicationUtil.Instance.CurrentLevelContainer.HelpMode);
                Assert.Equal(new Vector3(4f, 3f, 0f), GameObject.Find("Book(Clone)").transform.position);
                Assert.Equal(2, ProgressUtil.Instance.GetStarsBalance());

                // The game restarted, the level opened from its door is as the file gives it: the solution waits in the inventory.
                run.Restart(ApplicationUtil.HALL_LEVEL);
                run.Frames(5);
                run.Do("click Door 0");
                run.Frames(30);
                Assert.False(ApplicationUtil.Instance.CurrentLevelContainer.HelpMode);
                Assert.Null(GameObject.Find("Book(Clone)"));
                Assert.Equal("2", LevelTests.Count("Item Book"));
                Assert.Empty(Engine.Exceptions);
            }
        }
    }
}
