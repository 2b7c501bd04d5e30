// The boot scene shows the loading screen, starts analytics and asks Steam for the licence;
// Steam refuses, and the game waits there.
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void Boot_AsksSteamAndWaitsAtTheLoadingScreen()
        {
            using (var run = new GameRun(PlayerHost.BootScene))
            {
                run.Frames(90);

                Assert.Equal(PlayerHost.BootScene, Application.loadedLevelName);
                Assert.NotNull(Object.FindObjectOfType<LoadingScene>());
                Assert.NotNull(GameObject.Find("Steam"));
                Assert.Contains(GoogleAnalyticsV3.Hits, h => h.HitType == "session" && h.Action == "start");
                Assert.Null(ApplicationUtil.Instance.Async);
                Assert.Empty(Engine.Exceptions);
            }
        }
    }
}
