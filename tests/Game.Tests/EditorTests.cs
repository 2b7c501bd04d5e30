// The level editor's text of a level and the offer of a level left in the middle.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EditorTests
    {
        /// <summary>The placed objects by name and place.</summary>
        static string[] Layout()
        {
            // Positions are printed to three decimals and the lines are sorted. Two layouts then
            // compare equal whatever order the objects are found in, and float noise below the
            // third decimal is ignored.
            return Object.FindObjectsOfType<SaveScript>().Select(s => s.name + " " + s.transform.position.ToString("F3")).OrderBy(s => s).ToArray();
        }

        /// <summary>A room built from a level's text, as the editor plays it.</summary>
        static void Simulate(GameRun run, string text)
        {
            // The callers read the room right after this returns, so the frames it needs are run
            // here.
            ApplicationUtil.Instance.LoadLevelSimulate(text);
            run.Frames(5);
        }

        [Fact]
        public void TheArrangedLevelSavedAsText_LoadsAgainAndPlaysAsALevel()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(3);
                // The caller saves a level's own text, then changes it by dragging an item in, so
                // the saved text has something placed beyond the level's start.
                Simulate(run, Resources.Load<TextAsset>("Levels/1_1").text);
                LevelTests.Drag(run, LevelTests.Screen("Item Book"), LevelTests.Screen(4f, 4f));
                string text = LevelSerializer.SaveAllToString();
                // The saved text keeps the room preset. Level 1_1 is played in room 1_a, as the
                // recovery test below also shows.
                Assert.Equal("1_a", LevelSerializer.GetRoomPresetName(text));

                Simulate(run, text);
                // The simulated level keeps the exact text it was given.
                Assert.Equal(text, ApplicationUtil.Instance.SimulateLevelContainer.StrData);
                // The hook's place must come back unchanged after the text is loaded again.
                Assert.Equal(new Vector3(-6f, 12f, 0f), GameObject.Find("Hook(Clone)").transform.position);
                // Starting the game lets time run. The kettlebell then falls below y 8, which
                // shows the loaded level plays and is not only shown.
                run.Do("click Button Start Game");
                run.Frames(10);
                Assert.True(MovableObjectScript.timescale > 0f);
                Assert.True(GameObject.Find("Kettlebell(Clone)").transform.position.y < 8f);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ALayoutSavedAndLoaded_GivesTheSameObjectsAtTheSamePlaces()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(3);
                Simulate(run, Resources.Load<TextAsset>("Levels/1_2").text);
                LevelTests.Drag(run, LevelTests.Screen("Item Plank"), LevelTests.Screen(-10.9f, 11.95f));
                var layout = Layout();
                string text = LevelSerializer.SaveAllToString();

                // An empty room of another preset, then the text loaded in it as the editor loads it.
                Simulate(run, "{\"roomPreset\":\"1_b\"}");
                // The fresh 1_b room has none of the placed objects, so whatever Layout finds next
                // came from the text alone.
                Assert.Empty(Layout());
                LevelSerializer.CreateAllByString(text);
                Assert.Equal(layout, Layout());
            }
        }

        /// <summary>Level 1_1 left in the middle: the game stops while it is played, and starts again in the Hall.</summary>
        static GameRun LeftInTheMiddle()
        {
            // Entering level 1_1 through Door 0 and then restarting the game stands for quitting
            // mid-level. The Back button then leads to the menu, where the recovery offer must
            // appear. The caller disposes the returned run.
            var run = new GameRun(ApplicationUtil.HALL_LEVEL);
            run.Frames(3);
            run.Do("click Door 0");
            run.Frames(30);
            run.Restart(ApplicationUtil.HALL_LEVEL);
            run.Frames(3);
            run.Do("click BackButton");
            run.Frames(30);
            Assert.NotNull(GameObject.Find("OverlayPopupDialog"));
            return run;
        }

        [Fact]
        public void ALevelLeftInTheMiddle_IsOfferedAtTheMenu_AndAcceptedLoadsAgain()
        {
            using (var run = LeftInTheMiddle())
            {
                // Accepting loads the level's room again with its objects in place.
                run.Do("click Button Yes");
                run.Frames(30);
                Assert.Equal("1_a", Application.loadedLevelName);
                Assert.Equal("1_1", ApplicationUtil.Instance.CurrentLevelContainer.Lvl.ID);
                Assert.NotNull(GameObject.Find("Hook(Clone)"));
                string levelId, recovery;
                bool abandoned;
                // Played again, it is the level kept for the next recovery.
                Assert.True(ProgressUtil.Instance.GetLevelRecovery(out levelId, out recovery, out abandoned));
                Assert.Equal("1_1", levelId);
            }
        }

        [Fact]
        public void ADeclinedRecovery_IsCleared_AndNotOfferedAgain()
        {
            using (var run = LeftInTheMiddle())
            {
                // Declining returns to the menu and empties the record of the level played. A trip
                // into the Hall and back then shows no offer.
                run.Do("click Button No");
                run.Frames(20);
                Assert.Equal(ApplicationUtil.MENU_LEVEL, Application.loadedLevelName);
                Assert.Empty(ProgressUtil.Instance.CurrentPlayer.GetString(ConstProgressKeys.KEY_LEVEL_PLAYED));
                run.Do("click Image Button Play");
                run.Frames(20);
                run.Do("click BackButton");
                run.Frames(30);
                Assert.Null(GameObject.Find("OverlayPopupDialog"));
            }
        }

        [Fact]
        public void ADialogOfHigherPriority_AnswersTheOfferNo_AndIsAnsweredItself()
        {
            using (var run = LeftInTheMiddle())
            {
                bool? answer = null;
                // Showing a dialog of higher priority answers the open offer with No at once,
                // before any frame runs, so the record is already cleared. The Yes click that
                // follows then goes to the new dialog, whose callback receives true.
                UniversalDialog.instance.ShowNativeDialog("progress.title", "progress.msg.2", "", "", r => answer = r, UniversalDialogPriority.High);
                Assert.Empty(ProgressUtil.Instance.CurrentPlayer.GetString(ConstProgressKeys.KEY_LEVEL_PLAYED));
                run.Do("click Button Yes");
                run.Frames(20);
                Assert.True(answer);
                Assert.Equal(ApplicationUtil.MENU_LEVEL, Application.loadedLevelName);
            }
        }
    }
}
