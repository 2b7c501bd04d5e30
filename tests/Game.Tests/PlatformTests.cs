// The platforms that the Steam build leaves unselected, each made as its own build would make
// it: the stores answer unpaid, Facebook signs its one user in to the game's server and posts to
// the feed, the web build's sign-in asks its page, which is not here. The boot of the builds
// without the Steam gate holds, then loads the Menu.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlatformTests
    {
        /// <summary>
        /// Static is included because _instance is a static field, while _paymentManager and
        /// _products are instance fields.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>PaymentMain as PaymentMain.Instance makes it, with the platform's store in place of Steam's.</summary>
        static PaymentMain Payments(System.Func<GameObject, IPaymentManager> store)
        {
            // The object is kept across scene loads, so the payment singleton outlives later scene
            // changes.
            var go = new GameObject("PaymentMain");
            Object.DontDestroyOnLoad(go);
            var main = go.AddComponent<PaymentMain>();
            var manager = store(go);
            // Writing the private static _instance makes PaymentMain.Instance return this object.
            typeof(PaymentMain).GetField("_instance", Private).SetValue(null, main);
            // The store is swapped in before Init, so Init runs on the platform's manager.
            typeof(PaymentMain).GetField("_paymentManager", Private).SetValue(main, manager);
            // Init receives the values of PaymentMain's private _products dictionary as a list.
            manager.Init(((Dictionary<string, Product>)typeof(PaymentMain).GetField("_products", Private).GetValue(main)).Values.ToList());
            return main;
        }

        [Theory]
        [InlineData("ios", new[] { false })]
        [InlineData("googleplay", new bool[0])] // a failed purchase only shows the plug-in's message
        [InlineData("fbcanvas", new[] { false })]
        [InlineData("test", new[] { false })]
        [InlineData("none", new bool[0])]
        public void EachStore_AnswersAPurchaseUnpaid(string platform, bool[] expected)
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                // Each platform name picks its store. The test store is a component on the same
                // object, and any other name gets NoPayments.
                var main = Payments(go =>
                    platform == "ios" ? new IOSPaymentManager2() :
                    platform == "googleplay" ? new GPPaymentManager2() :
                    platform == "fbcanvas" ? new FBCanvasPaymentManager() :
                    platform == "test" ? go.AddComponent<TestPayments>() : (IPaymentManager)new NoPayments());
                var answers = new List<bool>();

                // The callback records only the paid flag of each answer. The 120 frames give
                // answers that arrive later time to come in.
                main.PurchaseStars("50_stars", (id, paid, quantity) => answers.Add(paid));
                run.Frames(120);

                // ios, fbcanvas and test each answer once with paid false. googleplay and none
                // never call back.
                Assert.Equal(expected, answers);
                Assert.Equal(0, ProgressUtil.Instance.GetStarsBalance());
                Assert.True(ProgressUtil.Instance.IsFreeVersion());
                // Only the iOS store reports restore as ready, and only the Google Play store sets
                // GPPaymentManager2.isInited.
                Assert.Equal(platform == "ios", main.IsPurchasesRestoreReady());
                Assert.Equal(platform == "googleplay", GPPaymentManager2.isInited);
            }
        }

        [Fact]
        public void Facebook_SignsInToTheServer_AndPostsToTheFeed()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                try
                {
                    run.Frames(2);
                    // The Facebook platform is written into SocialMain's private field, replacing
                    // the platform it held.
                    typeof(SocialMain).GetField("_socialPlatform", Private).SetValue(SocialMain.Instance, new FacebookPlatform());
                    var logins = new List<bool>();
                    SocialMain.Instance.SocialAction += (sender, e) => logins.Add(e.Login);

                    SocialMain.Instance.Login(SocialPlatformType.Login);
                    run.Frames(30);

                    Assert.Equal(new[] { true }, logins);
                    Assert.True(ArenaConnect.Instance.IsLoggedIn);
                    // The profile is looked up by FB.UserId as a social id. Its Arena id of "1"
                    // shows that the sign-in reached the game's server.
                    var me = ProgressUtil.Instance.Accounts.GetUserProfile(FB.UserId, UserProfileIdType.SocialExternal);
                    Assert.Equal("Stand-in Player", me.Name);
                    Assert.Equal("1", me.GetIdByType(UserProfileIdType.Arena).value);
                    Assert.Equal("Stand-in Player", SocialMain.Instance.GetMyName());

                    var posted = new List<bool>();
                    // The result is checked straight after the call with no frames run, so the
                    // share answers synchronously.
                    SocialMain.Instance.ShareScreenshot("https://studio.example/social/cat/I1.png", posted.Add);
                    Assert.Equal(new[] { true }, posted);
                    Assert.Contains(GoogleAnalyticsV3.Hits, h => h.HitType == "social" && h.Network == "facebook" && h.Action == "share");
                    Assert.Empty(Engine.Exceptions);
                }
                finally
                {
                    // Logging out in finally keeps the Facebook sign-in from carrying into later
                    // tests, even when an assertion fails.
                    FB.Logout();
                }
            }
        }

        [Fact]
        public void WebBuild_SignsInThroughItsPage_WhichIsNotHere()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                // The web loader is created before the start frames, so it is in place when the
                // run begins.
                new GameObject("FacebookLoader").AddComponent<WebPlayerFacebookLoader>();
                run.Frames(2);
                typeof(SocialMain).GetField("_socialPlatform", Private).SetValue(SocialMain.Instance, new FacebookPlatform());

                SocialMain.Instance.Login(SocialPlatformType.Login);
                run.Frames(10);

                // The sign-in fails: a "login fail" social hit is sent, and neither Facebook nor
                // the game's server is signed in.
                Assert.Contains(GoogleAnalyticsV3.Hits, h => h.HitType == "social" && h.Action == "login fail");
                Assert.False(FB.IsLoggedIn);
                Assert.False(ArenaConnect.Instance.IsLoggedIn);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void LoadingSceneVideo_HoldsThreeSeconds_ThenLoadsTheMenu()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                // The scene is registered with a factory and then loaded, leaving the run on
                // LoadingVideo.
                Engine.RegisterScene("LoadingVideo", () => new GameObject("Loading").AddComponent<LoadingSceneVideo>());
                Engine.LoadScene("LoadingVideo");
                // At 85 frames the loading scene still holds. By 125 frames it has loaded the
                // Menu.
                run.Frames(85);
                Assert.Equal("LoadingVideo", Application.loadedLevelName);

                run.Frames(40);
                Assert.Equal(ApplicationUtil.MENU_LEVEL, Application.loadedLevelName);
                Assert.NotNull(GameObject.Find("MainMenu"));
            }
        }
    }
}
