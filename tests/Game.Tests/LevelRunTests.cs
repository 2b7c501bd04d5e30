// A level's run: the objects set going and put back, the cats in their basket complete the level,
// a dreaming cat's item bought on the spot; the rules of the best result and of a stopped run.
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.LevelTests;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own GameRun inside a using block, so disposing it stops the engine and
    /// deletes that run's PlayerPrefs file before the next test restores the game's static state.
    /// </summary>
    public class LevelRunTests
    {
        /// <summary>
        /// Second is the level that completing First must open, as the completion test checks
        /// through IsLevelOpened and NewLevelOpened.
        /// </summary>
        static readonly Level First = new Level(1, 1), Second = new Level(1, 2);

        /// <summary>The second level, opened by the first one's stars, through its door in the Hall.</summary>
        static GameRun SecondLevel()
        {
            // The first level is given 3500 points and 3 stars before "Door 1" is used, so that
            // the second level is already reachable from the Hall.
            return Open("Door 1", "1_b", p => { p.SetPointsDirectly(First, 3500); p.SetStars(First, 3); });
        }

        /// <summary>Starts the run and waits until the lazy cat lies in the basket and the round's share has faded in.</summary>
        static void RunToTheBasket(GameRun run)
        {
            // GameRun.Restart seeds Random with 1, so a run plays out the same each time and a
            // fixed wait of 260 frames reaches the same moment in every test that calls this.
            run.Do("click Button Start Game");
            run.Frames(260);
        }

        /// <summary>
        /// GameObject.Find returns null when no active object has that name, so a missing object
        /// fails here with a NullReferenceException rather than at an assertion.
        /// </summary>
        static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

        [Fact]
        public void TheRunSetsTheObjectsGoing_StoppingPutsTheLevelBackAsArranged()
        {
            using (var run = SecondLevel())
            {
                // The harpoon and book are placed before any reference is taken, so the run below
                // starts with them in the level and the book can be found again after the stop.
                Drag(run, Screen("Item Harpoon"), Screen(9f, 4f));
                Drag(run, Screen("Item Book"), Screen(9f, 7f));
                var rope = Object.FindObjectOfType<RopeGenerator>();
                var hammer = Find<Hammer>("Hammer(Clone)");
                var box = GameObject.Find("MagneticBox(Clone)").transform;
                var arrow = Find<RopeCutter>("Arrow");
                var kettlebell = GameObject.Find("Kettlebell(Clone)").transform;
                var wagon = GameObject.Find("Wagon").transform;

                run.Do("click Button Start Game");
                // Only thresholds are checked after 40 frames, since mid-motion positions depend
                // on how far the physics has stepped.
                run.Frames(40);
                Assert.True(rope.isBreaked());
                Assert.True(hammer.activated);
                Assert.True(hammer.transform.position.y < 3f);
                Assert.True(box.position.x < -6f);
                Assert.True(arrow.transform.position.x > 12f);
                Assert.True(wagon.localPosition.z < 2f);
                Assert.True(GameObject.Find("lazy_cat").transform.localPosition.x < 8f);

                // After the stop every object must be back exactly where it was arranged, so most
                // positions are compared as exact vectors.
                run.Do("click Button Stop Game");
                run.Frames(5);
                Assert.False(rope.isBreaked());
                Assert.False(hammer.activated);
                Assert.Equal(new Vector3(2f, 3f, 0f), hammer.transform.position);
                Assert.Equal(new Vector3(2f, 7f, 0f), kettlebell.position);
                Assert.Equal(new Vector3(-5f, 9f, 0f), box.position);
                Assert.Equal(new Vector3(1f, 0f, 0f), arrow.transform.localPosition);
                Assert.Equal(2.25f, wagon.localPosition.z);
                // The !Fixed filter picks the dragged book among all movable objects; Single also
                // fails if none or more than one match, and the height is compared to one decimal
                // place.
                Assert.Equal(7f, Object.FindObjectsOfType<MovableObjectScript>().Single(m => !m.Fixed && m.name == "Book(Clone)").transform.position.y, 1);
                Assert.Equal(new Vector3(8f, 0f, 0f), GameObject.Find("lazy_cat").transform.localPosition);
                // No exception may have been raised in the engine during the whole run.
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void TheCatInTheBasketCompletesTheLevel_StarsSaved_NextOpened_SharesThenMenu_TheDoorShowsTheStars()
        {
            using (var run = FirstLevel())
            {
                RunToTheBasket(run);
                Assert.True(RoomCatsController.CurrentR.CheckIfTargetAchieved(null, 0)); // asleep in the basket, it is still there
                Assert.Equal(3, ProgressUtil.Instance.GetStars(First));
                Assert.True(ProgressUtil.Instance.IsLevelOpened(Second));
                Assert.Equal(Second, ApplicationUtil.Instance.NewLevelOpened);
                string levelId, setup;
                bool help;
                Assert.False(ProgressUtil.Instance.GetLevelRecovery(out levelId, out setup, out help)); // a completed level is not offered again

                // The round's share (a new best) shows first, over the end-round menu; then the menu.
                Assert.StartsWith("complete_round.", Find<UILabel>("NotificationText").text);
                // The share is shown over the end-round menu, so the menu is not yet in the scene;
                // it only appears once Next has dismissed the share.
                Assert.Null(GameObject.Find("EndRoundMenu"));
                run.Frames(20);
                run.Do("click Button Next");
                run.Frames(20);
                Assert.Null(GameObject.Find("AchievementNotificationPanel"));
                Assert.NotNull(GameObject.Find("EndRoundMenu"));

                run.Do("click Button Hall");
                run.Frames(40);
                Assert.Equal(ApplicationUtil.HALL_LEVEL, Application.loadedLevelName);
                // Three stars were earned, so every star sprite of the first door must show the
                // lit "hall_star" sprite.
                var stars = GameObject.Find("Door 0").GetComponentsInChildren<UISprite>().Where(s => s.name.StartsWith("Star"));
                Assert.All(stars, s => Assert.Equal("hall_star", s.spriteName));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AnIdleCatDreamsOfAnItem_BuyingItSpendsStarsAndPutsItOn()
        {
            using (var run = FirstLevel())
            {
                var progress = ProgressUtil.Instance;
                // The balance of 1000 covers any item, and afterwards it must equal 1000 minus the
                // item's cost: a cost of 200 leaves 800.
                progress.AddStarsBalance(1000, false, false);
                var cats = RoomCatsController.CurrentR;
                // Polls every 10 frames, for at most 200 × 10 = 2000 frames, until some cat
                // dreams.
                for (int i = 0; i < 200 && cats.DreamerCat == null; i++) run.Frames(10);
                Assert.NotNull(cats.DreamerCat);
                var icon = Find<UISprite>("SpriteItem").spriteName;
                // The dreamed item is identified by matching the cloud's icon against each kit
                // entry's sprite name; First fails if no entry matches.
                var item = CatCustomizationKit.Instance.Select(kv => kv.Value).First(x => x.GetSpriteName() == icon);
                int cost = item.GetInternalCost();

                run.Do("click SpriteCloud");
                run.Frames(20);
                run.Do("click BuyPopupDialog/Button Yes");
                run.Frames(5);
                Assert.True(item.Selectable());
                Assert.Equal(1000 - cost, progress.GetStarsBalance());
                // A bought cat model appears as an object named by its ModelId; any other item
                // must be among the lazy cat's accessories or be its selected skin.
                if (item is CatModel)
                    Assert.NotNull(GameObject.Find(((CatModel)item).ModelId));
                else
                    Assert.Contains(item.NameKey, progress.GetFullAccessoryList(CatCustomizationKit.LAZY_CAT)
                        .Concat(new[] { progress.GetCatSkinSelectedName(CatCustomizationKit.LAZY_CAT) }));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void ALevelReplayedWithFewerStars_KeepsItsBest()
        {
            using (var run = FirstLevel())
            {
                // A stored best of 3 stars and 9000 points, which this run must not lower.
                ProgressUtil.Instance.SetStars(First, 3);
                ProgressUtil.Instance.SetPointsDirectly(First, 9000);
                // Two books and the spare harpoon: more objects than the level's solution needs.
                Drag(run, Screen("Item Book"), Screen(4f, 3f));
                Drag(run, Screen("Item Book"), Screen(4f, 9f));
                Drag(run, Screen("Item Harpoon"), Screen(8f, 6f));
                // The three dragged objects are the only movable objects not fixed to the level.
                Assert.Equal(3, Object.FindObjectsOfType<MovableObjectScript>().Count(m => !m.Fixed));
                RunToTheBasket(run);
                // The level still completes exactly once, while the saved stars and points stay at
                // their stored best.
                Assert.Equal(1, CatBed.LevelCompleteCounter);
                Assert.Equal(3, ProgressUtil.Instance.GetStars(First));
                Assert.Equal(9000, ProgressUtil.Instance.CurrentPlayer.GetLevelProgress(First).Points);
            }
        }

        [Fact]
        public void ARunStoppedBeforeTheCatsArrive_CompletesNothing()
        {
            using (var run = FirstLevel())
            {
                // Stopped after 60 frames, then held for 300 more, which is longer than the 260
                // that RunToTheBasket needs, so a cat still moving would have reached the basket
                // by now.
                run.Do("click Button Start Game");
                run.Frames(60);
                run.Do("click Button Stop Game");
                run.Frames(300);
                Assert.False(ProgressUtil.Instance.IsLevelCompleted(First));
                Assert.Null(GameObject.Find("EndRoundMenu"));
                Assert.Equal(0, CatBed.LevelCompleteCounter);
            }
        }
    }
}
