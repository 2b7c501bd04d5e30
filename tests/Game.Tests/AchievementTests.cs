// Achievements: completed levels move them on as the level's completion does, the list shows
// their levels and presents, a bought present shows unlocked, the notification panel walks the
// reached tiers and opens the window at the present; the "achievement soon" notice. Leaderboards:
// the rating window, behind the Steam gate. And the rules: a level never goes down; a
// present is given once.
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;

namespace Game.Tests
{
    /// <summary>
    /// Fills room 1's saved progress with CompleteLevels, then checks the achievement levels,
    /// presents and windows that follow from it, mostly through the menu scene's UI. CompleteLevels
    /// writes stars, points and the inventory pass for each level, then runs one CheckLevelUp over
    /// five achievement types. Row finds an achievement's row in the open list by its title label.
    /// Each test owns a GameRun in a using block, advances frames so popups and animations settle,
    /// and clicks controls by path. Restarts reload the menu from saved state, so levels and given
    /// presents are checked again after them.
    /// </summary>
    public class AchievementTests
    {
        /// <summary>Levels 1..count of room 1 completed with these stars, then the achievements checked, as the
        /// level's completion (CatBed) saves and checks them.</summary>
        static void CompleteLevels(int count, int stars)
        {
            var progress = ProgressUtil.Instance;
            // The bound is inclusive, so a count of 14 writes levels (1,1) to (1,14); a count of 0
            // writes nothing, but the check below still runs.
            for (int n = 1; n <= count; n++)
            {
                var lvl = new Level(1, n);
                progress.SetStars(lvl, stars);
                // Points are fixed at 1000 whatever the stars, so only the star count and level
                // count differ between calls.
                progress.SetPointsDirectly(lvl, 1000);
                progress.SetInventoryPassed(lvl, true);
            }
            // Runs once after all levels are written, not once per level, so one call can raise
            // several achievements and queue their tiers together.
            Achieving.Instance.CheckLevelUp(AchievementType.Collector, AchievementType.Inventor,
                AchievementType.Winner, AchievementType.Champion, AchievementType.Recordsman);
        }

        static Transform Row(string achievement)
        {
            var list = Object.FindObjectOfType<AchievementView>();
            // Matches the raw label text, the key plus ".title", so it finds a row only while the
            // label shows the key; First throws if no row matches.
            return list.rows.First(r => r.labelTitle.text == achievement + ".title").transform;
        }

        [Fact]
        public void CompletedLevels_RaiseTheAchievements_TheListShowsThem_ThePanelWalksThemToTheWindow()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                var cat = CatCustomizationKit.Instance.GetDefaultCatModel().NameKey;
                // Before any progress the default cat cannot wear this accessory, which proves the
                // later success comes from the reached tier.
                Assert.False(CatCustomizationKit.Instance.SelectCatAccessory(cat, "baseball"));
                // Unlocked by hand so the list's second present counts as bought.
                CatCustomizationKit.Instance.GetItemByNameKey("ozzy").Unlock();
                // Fourteen levels at three stars reach tier 1 of collector and inventor but not
                // winner, as the asserts below show.
                CompleteLevels(14, 3);

                Assert.Equal(1, ProgressUtil.Instance.GetAchievementLevel("collector"));
                Assert.Equal(1, ProgressUtil.Instance.GetAchievementLevel("inventor"));
                Assert.Equal(0, ProgressUtil.Instance.GetAchievementLevel("winner"));
                // The tier's present is given: the cat may wear it.
                Assert.True(CatCustomizationKit.Instance.SelectCatAccessory(cat, "baseball"));
                // Twenty frames let the short notification queue bring up the present's name.
                run.Frames(20);
                Assert.Equal(CatCustomizationKit.Instance.GetItemByNameKey("baseball").GetLocalizedName(),
                    ShortNotificationsQueue.instance.label.text);

                run.Do("click Image Button Achievements");
                run.Frames(20);
                var collector = Row("collector");
                // The level label shows the tier number as text.
                Assert.Equal("1", collector.Find("Level").GetComponent<UILabel>().text);
                Assert.Equal("acc.baseball", collector.Find("Present1/Item").GetComponent<UISprite>().spriteName);
                // Bought, the second present shows unlocked; the third stays locked.
                Assert.False(collector.Find("Present2/Locked").gameObject.activeSelf);
                Assert.True(collector.Find("Present3/Locked").gameObject.activeSelf);
                run.Do("click Button Close");
                run.Frames(60);

                // The end-round menu's panel, as the level's completion makes and starts it.
                var panel = GUIManager.Instance.CreateGUIFromPrefab(AchievementPrefabs.NotificationPanel(), true);
                var ended = false;
                // Set only when the panel's whole chain ends, which is checked after the window
                // closes.
                panel.callback = () => ended = true;
                // True means a reached tier is queued to show; the panel then shows collector
                // before inventor.
                Assert.True(panel.NextNotification());
                run.Frames(20);
                Assert.Contains("collector.progress", panel.label.text);
                run.Do("click Button Next");
                run.Frames(20);
                Assert.Contains("inventor.progress", panel.label.text);
                // After the last tier the window opens at its present (the inventor's first skin).
                run.Do("click Button Next");
                run.Frames(20);
                Assert.True(Shown("AchievingWindow"));
                Assert.False(Shown("AchievementNotificationPanel"));
                // A long wait lets the window finish opening at the present before the row is
                // read.
                run.Frames(120);
                Assert.Equal("1", Row("inventor").Find("Level").GetComponent<UILabel>().text);
                run.Do("click Button Close");
                run.Frames(20);
                // Still false until the window closes, so the callback waits for the window as
                // well as the panel.
                Assert.True(ended);
                // The free version's ad after the last one: ads never show.
                Assert.Equal(0, KillAdNotification.adsShown);
                // Walking the panel to its end has emptied the reached tiers.
                Assert.False(AchievingNotification.Instance.IsAchievementReached());
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void SoonNotice_ShowsAfterALevel_TheNextPresentAndWhatIsLeft()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                // Ten levels, below the fourteen that reach a tier above, so an achievement is
                // near but not reached.
                CompleteLevels(10, 3);
                // Loads level 10 so the notice has a finished level to follow.
                ApplicationUtil.Instance.LoadLevel(new Level(1, 10));
                var soon = AchievementPrefabs.SoonNotification();
                // True means there is a next present to announce, so the instance is worth
                // creating.
                Assert.True(soon.NeedInstance());
                soon = GUIManager.Instance.CreateGUIFromPrefab(soon, true);
                Assert.True(soon.NextNotification());
                run.Frames(20);
                Assert.True(Shown("AchievementSoonNotification"));
                // The label carries a key ending in ".soon" rather than translated text.
                Assert.Contains(".soon", soon.label.text);
                run.Do("click Button Yes");
                run.Frames(20);
                Assert.False(Shown("AchievementSoonNotification"));
            }
        }

        [Fact]
        public void RatingWindow_ShowsTheTotalBoard_WhichStaysEmptyBehindTheSteamGate()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                // Three levels at two stars give the player scores to rank.
                CompleteLevels(3, 2);
                run.Do("click Image Button Rating");
                run.Frames(20);
                var rating = Object.FindObjectOfType<RatingListWithScroll>();
                Assert.True(Shown("PopupRating"));
                Assert.False(Shown("MainMenu"));
                // The total board is the tab shown first; the player's own board stays hidden.
                Assert.Same(rating.ratingAll, rating.Current);
                Assert.False(rating.ratingMe.gameObject.activeSelf);
                // Not ready, so both boards below stay empty.
                Assert.False(ProgressUtil.Instance.Leaderboard.IsReady());
                Assert.Empty(rating.ratingAll.ratingItems);
                Assert.Empty(rating.ratingMe.ratingItems);

                // No score goes to Steam; the level keeps its mark for a later upload.
                var lvl = new Level(1, 1);
                // The flag marks the level's score as not yet uploaded.
                ProgressUtil.Instance.CurrentPlayer.GetLevelProgress(lvl).SetFlag(LevelProgressFlags.ScoreChanged, true);
                ProgressUtil.Instance.SyncAllScores();
                // The sync leaves the flag set because nothing was sent.
                Assert.True(ProgressUtil.Instance.CurrentPlayer.GetLevelProgress(lvl).GetFlag(LevelProgressFlags.ScoreChanged));

                run.Do("click Button Close");
                run.Frames(20);
                Assert.True(Shown("MainMenu"));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void Level_NeverGoesDown_WhenTheTotalsDrop_NorAcrossARestart()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                CompleteLevels(14, 3);
                // The second pass lowers every level to one star; the reached tier stays at 1.
                CompleteLevels(14, 1);
                Assert.Equal(1, Achieving.Instance[AchievementType.Collector].Level);
                // Restart reloads from saved progress, so the check below covers the stored level
                // too.
                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(2);
                run.Do("click Image Button Achievements");
                run.Frames(20);
                Assert.Equal("1", Row("collector").Find("Level").GetComponent<UILabel>().text);
                Assert.Equal(1, ProgressUtil.Instance.GetAchievementLevel("collector"));
            }
        }

        [Fact]
        public void Present_IsGivenOnce_ATierReachedAgainQueuesNothing()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                CompleteLevels(14, 3);
                // Counts the reached entries from the first pass: two, collector and inventor.
                var reached = AchievingNotification.Instance.GetAchievementsReached(e => e is AchievementReached).Count;
                // Cleared so later asserts see only entries queued after this point.
                AchievingNotification.Instance.Clear();
                // One more level leaves the same tiers reached, so nothing new is queued.
                CompleteLevels(15, 3);
                run.Restart(ApplicationUtil.MENU_LEVEL);
                run.Frames(2);
                CompleteLevels(15, 3);
                Assert.Equal(2, reached);
                Assert.False(AchievingNotification.Instance.IsAchievementReached());
                run.Frames(5);
                // No present notice shows after the restart and repeated pass.
                Assert.False(ShortNotificationsQueue.instance.goNotification.activeSelf);
            }
        }
    }
}
