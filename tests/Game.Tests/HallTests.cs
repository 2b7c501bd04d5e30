// The Hall: browsing the floors, the doors, rooms opening, the player's cat and the
// dancing cats; and the rules that a closed door loads nothing and that a bought level is paid once.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    public class HallTests
    {
        /// <summary>
        /// Room 1's level built with the third argument set. Complete and LevelCompletedFirst use
        /// it where the tests stand for the bonus level that closes room 1.
        /// </summary>
        static readonly Level Bonus1 = new Level(1, 1, true);

        /// <summary>
        /// Read afresh on each use. The tests compare it exactly with whole-number sums such as 2 *
        /// 18 + 14, so the camera must rest exactly on its target, not merely near it.
        /// </summary>
        static float CameraY { get { return Camera.main.transform.position.y; } }

        /// <summary>The Menu, the given progress, then the play button into the Hall.</summary>
        static GameRun Hall(Action<ProgressUtil> setup = null)
        {
            // Each GameRun has its own PlayerPrefs file, so the progress set up here is gone when
            // the using block of the test ends.
            var run = new GameRun(ApplicationUtil.MENU_LEVEL);
            run.Frames(2);
            // The setup runs after the Menu's first frames and before the play button is clicked,
            // so the Hall is built from the changed progress.
            if (setup != null) setup(ProgressUtil.Instance);
            // Enter asserts the scene change, so a setup that keeps the Hall from loading fails
            // here rather than later in the test body.
            Enter(run);
            return run;
        }

        static void Enter(GameRun run)
        {
            // Do asserts that the command's output has no "error:", so a missing Play button fails
            // at once.
            run.Do("click Image Button Play");
            run.Frames(20);
            Assert.Equal(ApplicationUtil.HALL_LEVEL, Application.loadedLevelName);
        }

        /// <summary>A tap with the mouse on a door of the centred floor: doors 0 to 3 at x 256, 512, 768, 1024, the
        /// bonus floor's one door at 640.</summary>
        static void Tap(GameRun run, int x)
        {
            // Down and up at the same point, with no frames between them, make a tap and not a
            // drag. The y of 300 stays fixed, so only x picks the door.
            run.Do("mouse " + x + " 300 down");
            run.Do("mouse " + x + " 300 up");
            // These 15 frames let the door's response, a popup or a level load, appear before the
            // test looks at it.
            run.Frames(15);
        }

        /// <summary>Drags the hall up by that many floors (18 units, 720 pixels each).</summary>
        static void Up(GameRun run, int floors)
        {
            // The drag is negative to go up. Up(run, 1) drags -720 and raises CameraY by 18, and
            // Up(run, 10) drags -7200. The first test reads the camera straight after, with no
            // frames stepped.
            run.Do("drag DragHall 0 " + (-720 * floors));
            // The release ends the drag. Without it, a later tap or drag would continue the held
            // one.
            run.Do("release DragHall");
        }

        /// <summary>A level completed as CatBed records it: its points and stars.</summary>
        static void Complete(ProgressUtil progress, Level level)
        {
            // Points and stars are written directly and no level is played. Three stars a level is
            // what the room-opening test sums.
            progress.SetPointsDirectly(level, 1000);
            progress.SetStars(level, 3);
        }

        [Fact]
        public void TheHallOpensAtMyFloor_DragAndWheelMoveBetweenFloors_TheElevatorFollows()
        {
            using (var run = Hall(p => p.SetCompletedDirectly(1, 8)))
            {
                // With this progress the camera opens at 2 * 18 + 14 = 50. One floor up is 68, and
                // one wheel step down takes 20 off, to 48.
                Assert.Equal(2 * 18 + 14, CameraY);
                Up(run, 1);
                Assert.Equal(3 * 18 + 14, CameraY);
                Assert.Equal(3, HallSceneScript.Instance.GetCurrentFloorNum());
                run.Do("scroll -1");
                Assert.Equal(3 * 18 + 14 - 20, CameraY);

                // The press is held over two frames and released only after the checks, so they
                // see the elevator while it is held: floor 42, with the Arrow at 22 * 27 = 594 in
                // its local y.
                run.Do("mouse 1200 650 down");
                run.Frames(2);
                Assert.Equal(42, HallSceneScript.Instance.GetCurrentFloorNum());
                Assert.Equal(22 * 27, GameObject.Find("Arrow").transform.localPosition.y);
                run.Do("mouse 1200 650 up");
                Assert.Empty(Engine.Exceptions);
            }

            // The last room has no bonus level: with all its levels done, my floor is that of its last level.
            using (var run = Hall(p => { p.SetRoomOpened(4, true, false); p.SetCompletedDirectly(4, 40); }))
            {
                Assert.Equal(new Level(4, 40).ID, HallSceneScript.Instance.LastLevel.ID);
                // With room 4 fully done, the camera stands at 42 * 18 + 14 = 770. That is floor
                // 42, the same floor the elevator press reached above.
                Assert.Equal(42 * 18 + 14, CameraY);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AnOpenDoorLoadsItsLevel_ALockedOneIsBoughtWithStars_AndThenOpens()
        {
            using (var run = Hall(p => p.AddStarsBalance(30, false, false)))
            {
                // x 512 is door 1, level (1, 2). It is not yet opened, so the buy dialog shows
                // instead of the level.
                Tap(run, 512);
                Assert.True(Shown("BuyPopupDialog"));
                run.Do("click Button Yes");
                run.Frames(40);
                var progress = ProgressUtil.Instance;
                // The level's cost comes from InternalCosts, so the check holds for any cost up to
                // the 30 stars given.
                Assert.Equal(30 - InternalCosts.instance.GetLevelCost(new Level(1, 2)), progress.GetStarsBalance());
                Assert.True(progress.IsBoughtLevel(new Level(1, 2)));

                // Tapped again, the bought level loads and costs no more stars.
                int balance = progress.GetStarsBalance();
                // The second tap must load the level at once. The balance stays the same and no
                // buy dialog shows, so a bought level is never charged twice.
                Tap(run, 512);
                Assert.Equal(balance, progress.GetStarsBalance());
                Assert.False(Shown("BuyPopupDialog"));
                Assert.Equal(new Level(1, 2).ID, ApplicationUtil.Instance.CurrentLevelContainer.Lvl.ID);
                Assert.Equal(0f, MovableObjectScript.timescale);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ABonusDoorShortOfStars_ShowsTheNeedStarsDialog_ADoorBeyondTheLastLevel_SaysComingSoon()
        {
            using (var run = Hall(p => p.SetStars(new Level(1, 1), 3)))
            {
                // Ten floors up is the bonus floor, whose single door is at x 640.
                Up(run, 10);
                Tap(run, 640);
                Assert.True(Shown("NESDialog"));
                // The dialog shows the stars the player has against the stars the door needs.
                // Three stars were set on level (1, 1), so it shows 3 of 80.
                Assert.Equal("3/80", GameObject.Find("LabelStars").GetComponent<UILabel>().text);

                // A build that ships only the first floor's levels: the next floor's doors are coming soon.
                run.Do("click NESDialog/Button No");
                run.Frames(20);
                run.Do("click BackButton");
                run.Frames(20);
                // The limit is changed on the live LevelStorage after the Hall was first built, so
                // the test leaves the Hall and enters it again for the Hall to use it.
                LevelStorage.GetInstance().levelsAvailable = 4;
                Enter(run);
                Up(run, 1);
                // Door 0 of the next floor lies past the four available levels. The label is
                // compared with its raw key, and no level container is made.
                Tap(run, 256);
                Assert.True(Shown("SimplePopupDialog"));
                Assert.Equal("hall.coming_soon", GameObject.Find("SimplePopupDialog/Label").GetComponent<UILabel>().text);
                Assert.Null(ApplicationUtil.Instance.CurrentLevelContainer);
                Assert.Empty(Engine.Exceptions);
            }

            // The last room opens with 100 stars of the room below it.
            using (var run = Hall(p => p.SetRoomOpened(3, true, false)))
            {
                Up(run, 10);
                Tap(run, 640);
                // With room 3 opened and no stars in it, its bonus door asks for 100.
                Assert.Equal("0/100", GameObject.Find("LabelStars").GetComponent<UILabel>().text);
            }
        }

        [Fact]
        public void ARoomOpens_WithItsStars_AfterThePreviousBonusLevel_OrBought_AndStaysSaved()
        {
            // 27 levels at 3 stars each give 81 stars, which clears the 80 that room 1's bonus
            // door asks for.
            using (var run = Hall(p => { for (int n = 1; n <= 27; n++) p.SetStars(new Level(1, n), 3); }))
            {
                var progress = ProgressUtil.Instance;
                Assert.True(progress.IsBonusLevelUnlocked(1));
                Assert.False(progress.IsRoomOpened(2));

                Complete(progress, Bonus1);
                progress.AddStarsBalance(200, false, false);
                run.Do("click BackButton");
                run.Frames(20);
                Enter(run);
                // Room 2 is checked only after the Hall has been left and entered again.
                Assert.True(progress.IsRoomOpened(2));

                // Room 2's bonus level, bought from the need-stars dialog.
                Up(run, 10);
                Tap(run, 640);
                run.Do("click UnlockButton");
                run.Frames(20);
                run.Do("click Button Yes");
                run.Frames(20);
                Assert.True(progress.IsBonusLevelUnlocked(2));
                // The 200 stars just added fall to 0, so this purchase spends them all.
                Assert.Equal(0, progress.GetStarsBalance());

                // Restart gives every static field its first value again, and singletons become
                // null. ProgressUtil.Instance must therefore be fetched again; the old reference
                // would read stale state.
                run.Restart(ApplicationUtil.MENU_LEVEL);
                progress = ProgressUtil.Instance;
                Assert.True(progress.IsBonusLevelUnlocked(1) && progress.IsRoomOpened(2) && progress.IsBonusLevelUnlocked(2));
                // Buying room 2's bonus level leaves room 3 closed.
                Assert.False(progress.IsRoomOpened(3));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void MyCat_DressedAsChosen_StandsOnMyFloor()
        {
            using (var run = Hall(p =>
            {
                p.SetCompletedDirectly(1, 8);
                p.SelectCatSkin(CatCustomizationKit.LAZY_CAT, "skin_3");
            }))
            {
                run.Frames(5);
                var mine = GameObject.Find("My cat");
                // With the same progress as the first test, the cat stands at 2 * 18 = 36, which
                // is 14 below that test's camera height of 50.
                Assert.Equal(2 * 18, mine.transform.position.y);
                var cat = mine.GetComponentInChildren<CatCustomizer>();
                Assert.Equal(CatCustomizationKit.LAZY_CAT, cat.catModelKey);
                // The selected name "skin_3" is mapped through GetCatSkinFixed, so the material is
                // expected to be named after that skin's number, which may not be 3.
                int skin = CatCustomizationKit.Instance.GetCatSkinFixed("skin_3").SkinNumber;
                Assert.Equal("skin_" + skin, cat.skinRenderers[0].sharedMaterial.name);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AfterABonusLevel_TheDancingCatsShow_ThenTheNewRoomsFirstDoorOpensWithConfetti()
        {
            using (var run = Hall(p =>
            {
                // What completing the bonus level leaves behind (CatBed): its score and the levels that it marks.
                Complete(p, Bonus1);
                // Both values are set on ApplicationUtil before Enter, so the Hall starts as if
                // the bonus level had just been finished and level (2, 1) had just opened.
                ApplicationUtil.Instance.LevelCompletedFirst = Bonus1;
                ApplicationUtil.Instance.NewLevelOpened = new Level(2, 1);
            }))
            {
                Assert.True(Shown("PopupDancingCats"));
                run.Frames(20);
                run.Do("click PopupDancingCats/Button Yes");
                run.Frames(5);
                // The test takes the first controller that has a cat and ignores any empty ones.
                var dancer = GameObject.Find("DancingCats").GetComponentsInChildren<DancingCatController>().First(c => c.Cat);
                Assert.True(dancer.Cat.catAnimation.IsPlaying("dance_rnb"));
                Assert.True(GameObject.Find("DancingCats").audio.isPlaying);

                run.Frames(60);
                Assert.False(Shown("DancingCats"));
                // After the dance the camera moves to 11 * 18 + 14 = 212. NewLevelOpened is set
                // back to null once the Hall has used it.
                Assert.Equal(11 * 18 + 14, CameraY);
                Assert.Null(ApplicationUtil.Instance.NewLevelOpened);
                Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<HallConfittiRotation>());
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ADoorOfALevelNotYetOpened_DoesNotLoadIt()
        {
            using (var run = Hall())
            {
                // Door 3 is level (1, 4), which is not opened, so its buy dialog shows. No
                // declines it, and nothing loads.
                Tap(run, 1024);
                Assert.True(Shown("BuyPopupDialog"));
                run.Do("click Button No");
                run.Frames(20);
                // Eleven floors up, door 0 shows a simple popup and loads no level. After 30 more
                // frames the scene is still the Hall.
                Up(run, 11);
                Tap(run, 256);
                Assert.True(Shown("SimplePopupDialog"));
                Assert.Null(ApplicationUtil.Instance.CurrentLevelContainer);
                run.Frames(30);
                Assert.Equal(ApplicationUtil.HALL_LEVEL, Application.loadedLevelName);
            }
        }
    }
}
