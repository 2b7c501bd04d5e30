// Progress kept through ProgressUtil and PlayerPrefs, per user, across restarts of the program.
using Player;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests
    {
        static readonly Level FirstLevel = new Level(1, 1);

        [Fact]
        public void Progress_IsThereAgainAfterARestart()
        {
            using (var run = new GameRun(PlayerHost.BootScene))
            {
                var progress = ProgressUtil.Instance;
                // Stars, points, stars per level and an opened room are all set through
                // ProgressUtil.
                progress.AddStarsBalance(25, false, false);
                progress.SetPointsDirectly(FirstLevel, 2100);
                progress.SetStars(FirstLevel, 3);
                progress.SetRoomOpened(2, true, true);
                // The player is saved explicitly before the restart.
                progress.CurrentPlayer.Save();

                // After a restart, Instance is fetched again, because the old reference belongs to
                // the program run that ended.
                run.Restart(PlayerHost.BootScene);

                progress = ProgressUtil.Instance;
                Assert.Equal(25, progress.GetStarsBalance());
                Assert.Equal(3, progress.GetStars(FirstLevel));
                Assert.True(progress.IsLevelCompleted(FirstLevel));
                Assert.True(progress.IsRoomOpened(2));
                // Room 3 stays closed, so only the room that was set was stored.
                Assert.False(progress.IsRoomOpened(3));
            }
        }

        [Fact]
        public void SpendingMoreStarsThanTheBalance_FailsAndChangesNothing()
        {
            using (new GameRun(PlayerHost.BootScene))
            {
                var progress = ProgressUtil.Instance;
                progress.AddStarsBalance(10, false, false);

                // Asking for 11 with a balance of 10 fails and leaves 10. Spending exactly 10
                // succeeds and leaves 0, so spending down to zero is allowed.
                Assert.False(progress.TrySpendStars(11, "unlock_cat_house", 1));
                Assert.Equal(10, progress.GetStarsBalance());
                Assert.True(progress.TrySpendStars(10, "unlock_cat_house", 1));
                Assert.Equal(0, progress.GetStarsBalance());
            }
        }

        [Fact]
        public void TwoUsersProgress_StaysApart()
        {
            using (var run = new GameRun(PlayerHost.BootScene))
            {
                var progress = ProgressUtil.Instance;
                // Progress is kept per user id, and switching the id switches every value read
                // after it.
                progress.CurrentPlayer.ChangeUserId("a1");
                progress.AddStarsBalance(7, false, false);
                progress.SetStars(FirstLevel, 2);

                progress.CurrentPlayer.ChangeUserId("a2");
                // The second user starts at zero stars and no level stars.
                Assert.Equal(0, progress.GetStarsBalance());
                Assert.Equal(0, progress.GetStars(FirstLevel));
                progress.AddStarsBalance(3, false, false);

                // a2's 3 stars are there after the restart without an explicit Save, and a2 is
                // still the current user. Switching back to a1 brings back its 7 stars and 2 level
                // stars.
                run.Restart(PlayerHost.BootScene);
                progress = ProgressUtil.Instance;
                Assert.Equal(3, progress.GetStarsBalance());
                progress.CurrentPlayer.ChangeUserId("a1");
                Assert.Equal(7, progress.GetStarsBalance());
                Assert.Equal(2, progress.GetStars(FirstLevel));
            }
        }
    }
}
