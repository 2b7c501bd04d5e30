// The menu cats: touches, tips, the tail, drags and the clew, through the Menu scene and the
// engine's mouse; and the rules that a drop on an occupied spot lands beside the cat there and that a
// locked cat takes no part in the idle scenes.
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test drives the Menu scene with mouse commands and reads the cats' animation and sound
    /// state.
    /// </summary>
    public class MenuCatsTests
    {
        /// <summary>
        /// The height at which a dropped cat lands. It is compared to two decimals.
        /// </summary>
        const float CatMinY = -2.57f;

        static CatControllerNew Cat(string name) { return PlayerHost.Find(name).GetComponent<CatControllerNew>(); }

        /// <summary>
        /// Gives a text such as "[animation purr]". The tests compare either the whole text or its
        /// start.
        /// </summary>
        static string Shows(Component c) { return WidgetState.Describe(c); }

        /// <summary>
        /// An empty text means that no tip is shown.
        /// </summary>
        static string Tip { get { return PlayerHost.Find("CatDialog").GetComponentInChildren<UILabel>().text; } }

        /// <summary>The engine's mouse at a world point (seen by the main camera), then moved by screen steps, held.</summary>
        static Vector3 Press(GameRun run, Vector3 world, params float[] steps)
        {
            // The steps are (dx, dy) pairs in screen pixels, and a trailing odd value is ignored.
            // No release is sent: the last point is returned for the caller.
            var p = Camera.main.WorldToScreenPoint(world);
            run.Do(string.Format("mouse {0} {1} down", p.x, p.y));
            for (int i = 0; i + 1 < steps.Length; i += 2)
            {
                p += new Vector3(steps[i], steps[i + 1], 0);
                run.Do(string.Format("mouse {0} {1} move", p.x, p.y));
            }
            return p;
        }

        /// <summary>
        /// Releases wherever the last mouse command left the pointer.
        /// </summary>
        static void Up(GameRun run) { var p = Input.mousePosition; run.Do(string.Format("mouse {0} {1} up", p.x, p.y)); }

        static void TipsDone()
        {
            // Marks both tips done, so they stop showing after the next Restart, as the first test
            // proves.
            ProgressUtil.Instance.SetFUICompleted("cat_w", true);
            ProgressUtil.Instance.SetFUICompleted("cat_h", true);
        }

        [Fact]
        public void ATipShows_PawAndBodyPlayTheirReactionsAndFinishTheTips_WhichThenShowNoMore()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                // An idle cat shows a tip about half the times it could start its scene.
                Random.InitState(1);
                // The loop waits up to 3000 frames for a tip and stops at the first one.
                for (int i = 0; i < 3000 && Tip == ""; i++) run.Frames(1);
                var cat = Cat("lazy_cat");
                Assert.StartsWith("fui.cat_", Tip);

                // The paw is pressed and moved up-left twice by (-6, 6). The release then marks
                // the "cat_w" tip done.
                Press(run, cat.transform.Find("Paw").position, -6, 6, -6, 6);
                run.Frames(10);
                Assert.StartsWith("[animation touch_paw", Shows(cat.catAnimation));
                Up(run);
                Assert.True(ProgressUtil.Instance.IsFUICompleted("cat_w"));

                run.Frames(60);
                // A stroke right from left of the body, then left from the body, gives the purr
                // animation and sound. The release marks "cat_h" done.
                Press(run, cat.transform.Find("Body").position + Vector3.left, 20, 0, 20, 0);
                run.Frames(20);
                Press(run, cat.transform.Find("Body").position, -20, 0, -20, 0);
                run.Frames(20);
                Assert.Equal("[animation purr]", Shows(cat.catAnimation));
                Assert.Equal("CatSound_purr", cat.audio.LastPlayed.name);
                Up(run);
                Assert.True(ProgressUtil.Instance.IsFUICompleted("cat_h"));

                run.Restart(ApplicationUtil.MENU_LEVEL);
                // After a restart both tips are done, so the tip text stays empty on each of 400
                // frames.
                for (int i = 0; i < 400; i++)
                {
                    run.Frames(1);
                    Assert.Equal("", Tip);
                }
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void APulledTail_PlaysItsSound_AndTheCatRunsOff()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                var cat = Cat("lazy_cat");
                float x = cat.transform.position.x;
                // The tail is pulled right in three steps of 6 pixels. After the release the cat
                // runs left by more than 5 units.
                Press(run, cat.transform.Find("Tail").position, 6, 0, 6, 0, 6, 0);
                run.Frames(30);
                Assert.StartsWith("[animation touch_tail", Shows(cat.catAnimation));
                Assert.Equal("CatSound_tail", cat.audio.LastPlayed.name);

                Up(run);
                run.Frames(50);
                Assert.Equal("[animation run]", Shows(cat.catAnimation));
                Assert.True(cat.transform.position.x < x - 5);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AThrownClew_WakesTheSleepingLazyCat()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                // The tips are marked done before the Restart, so they stay out of the scene. The
                // test then waits up to 600 frames for the sleep loop.
                TipsDone();
                run.Restart(ApplicationUtil.MENU_LEVEL);
                var cat = Cat("lazy_cat");
                for (int i = 0; i < 600 && Shows(cat.catAnimation) != "[animation sleep_loop]"; i++) run.Frames(1);
                run.Frames(90);
                var clew = Object.FindObjectsOfType<CatClew>().Single(c => c.isJumping);
                // After 90 more frames a clew is bouncing within 3 units above its lowest y.
                Assert.InRange(clew.transform.position.y, clew.minY - 0.01f, clew.minY + 3f);

                // Held over the clew's bounce until it is caught, then carried over the cat and let go.
                var p = Press(run, new Vector3(clew.transform.position.x, clew.minY + 1, clew.dragZ), 0, 6);
                // The press is repeated at the clew until it turns kinematic, meaning it is
                // caught, with at most 60 tries.
                for (int i = 0; i < 60 && !clew.rigidbody.isKinematic; i++) Press(run, clew.transform.position, 0, 3);
                Assert.True(clew.rigidbody.isKinematic);
                var above = Camera.main.WorldToScreenPoint(new Vector3(cat.transform.position.x, 1, clew.dragZ));
                // The clew is carried in 10 even steps to a point over the cat at y 1, in the
                // clew's drag plane.
                for (int i = 1; i <= 10; i++)
                    run.Do(string.Format("mouse {0} {1} move", Mathf.Lerp(p.x, above.x, i / 10f), Mathf.Lerp(p.y, above.y, i / 10f)));
                run.Frames(30);
                Up(run);
                // Waits up to 30 frames for the sleep loop to end. The kick sound and the wake-up
                // animation then show the cat was woken.
                for (int i = 0; i < 30 && Shows(cat.catAnimation) == "[animation sleep_loop]"; i++) run.Frames(1);

                Assert.Contains(cat.audio.Played, c => c.name == "kick");
                Assert.Equal("[animation sleep_wake_up]", Shows(cat.catAnimation));
                Assert.Empty(Engine.Exceptions);
            }
        }

        /// <summary>Lifts the lazy cat by its back, carries it to a screen point over a world x and lets it go.</summary>
        static void LiftAndDrop(GameRun run, CatControllerNew cat, float x)
        {
            // The cat is pressed 0.3 above its back and lifted 20 pixels, then 50 pixels above the
            // press. It is carried sideways at that height and dropped, then given 30 frames.
            var p = Press(run, cat.transform.Find("Back").position + new Vector3(0, 0.3f, 0), 0, 10, 0, 10);
            run.Frames(15);
            run.Do(string.Format("mouse {0} {1} move", p.x, p.y + 50));
            run.Frames(10);
            var to = Camera.main.WorldToScreenPoint(new Vector3(x + 0.5f, 0, cat.transform.position.z));
            run.Do(string.Format("mouse {0} {1} move", to.x, p.y + 50));
            run.Frames(10);
            Up(run);
            run.Frames(30);
        }

        [Fact]
        public void ADropOnAnOccupiedSpot_LandsBesideTheCatThere_OnAFreeSpotTheCatStays()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                // Unlocking is saved first, and the Restart is needed for the Menu to place the
                // prankster.
                ProgressUtil.Instance.UnlockCatItem("prankster", true);
                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(2);
                var cat = Cat("lazy_cat");
                var other = Cat("prankster");

                // On a free spot the cat stays at x 5, and it is still there after 60 more frames.
                LiftAndDrop(run, cat, 5f);
                Assert.Equal(5f, cat.transform.position.x, 1);
                run.Frames(60);
                Assert.Equal(5f, cat.transform.position.x, 1);

                // Dropped at the prankster's x, the cat lands at the floor height and more than
                // 1.5 of the prankster's radius away from it.
                LiftAndDrop(run, cat, other.transform.position.x);
                Assert.Equal(CatMinY, cat.transform.position.y, 2);
                Assert.True(Mathf.Abs(cat.transform.position.x - other.transform.position.x) > 1.5f * other.charController.radius);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ALockedCat_TakesNoPartInTheIdleScenes()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                TipsDone();
                run.Restart(ApplicationUtil.MENU_LEVEL);
                var cats = Object.FindObjectOfType<MainMenuCatsController>().Cats;
                float x = cats[0].transform.position.x;
                run.Frames(260);
                // With only the first cat unlocked, the other cats stay hidden. The first one
                // walks more than 0.5 to the left within 260 frames.
                Assert.All(cats.Skip(1), c => Assert.False(c.gameObject.activeInHierarchy));
                Assert.True(cats[0].transform.position.x < x - 0.5f);

                ProgressUtil.Instance.UnlockCatItem("prankster", true);
                run.Restart(ApplicationUtil.MENU_LEVEL);
                var prankster = Cat("prankster");
                run.Frames(200);
                // Once the prankster is unlocked, it joins an idle scene and talks within 200
                // frames.
                Assert.StartsWith("[animation talk_", Shows(prankster.catAnimation));
                Assert.Empty(Engine.Exceptions);
            }
        }
    }
}
