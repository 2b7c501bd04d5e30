// Friends mapped from their Steam ids to their accounts, their progress read as the Hall reads
// it; a gift bought with stars and a call for help sent to a friend, who receives them as app
// requests and accepts them; and the rule that a gift is received once. Each player signs in on
// the same machine in turn, as SyncTests.SignIn does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.SyncTests;

namespace Game.Tests
{
    public class FriendsTests
    {
        /// <summary>SocialMain.OnFriendsGetCallback past Steam: the friends' Steam ids are mapped to their accounts
        /// on the server, whose profiles come from the server too (Steam gives none here). Gives the map.</summary>
        static Dictionary<string, string> Befriend(GameRun run, params string[] steamIds)
        {
            var accounts = ProgressUtil.Instance.Accounts;
            Dictionary<string, string> map = null;
            accounts.MapFriendsInternalIds(steamIds.ToList(), m => { map = m; accounts.GetNewAccounts(m.Values.ToArray()); });
            run.Frames(5);
            return map;
        }

        /// <summary>The player who signs in after the first: the game starts again on the same machine.</summary>
        static void Next(GameRun run, string ticket)
        {
            run.Restart(ApplicationUtil.MENU_LEVEL);
            run.Frames(2);
            SignIn(run, ticket);
        }

        static UserProfile Friend(string accountId)
        {
            var accounts = ProgressUtil.Instance.Accounts;
            return accounts.GetFriendProfile(accountId, accounts.AppReqsIdType);
        }

        /// <summary>A cat item that is given for stars, as FriendSelectorView gives it: its cost is spent, then it goes.</summary>
        static void Give(GameRun run, CatItem item, params UserProfile[] friends)
        {
            bool? sent = null;
            Assert.True(ProgressUtil.Instance.TrySpendStars(item.GetInternalCost() * friends.Length, "gift_" + item.NameKey, friends.Length));
            ProgressUtil.Instance.AppRequests.MakeGift(item, friends, ok => sent = ok);
            run.Frames(5);
            Assert.True(sent);
        }

        static List<AppRequest> Requests(GameRun run)
        {
            List<AppRequest> requests = null;
            ProgressUtil.Instance.AppRequests.GetAppRequests(r => requests = r);
            run.Frames(5);
            return requests;
        }

        static CatItem GiftItem()
        {
            return CatCustomizationKit.Instance.Select(x => x.Value).First(x => !x.IsFree() && !x.FreeGift && x.GetInternalCost() > 0);
        }

        [Fact]
        public void FriendsProgress_IsMappedFromTheirSteamIds_AndGivesTheirFloorInTheHall()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                var progress = ProgressUtil.Instance;
                progress.SetRoomOpened(2, true, true);
                progress.SetCompletedDirectly(2, 9);
                int floor = LevelStorage.GetInstance().GetFloor(progress.IsRoomOpened, progress.GetCompleted);
                var kit = CatCustomizationKit.Instance;
                string cat = kit.CatModelsList.First(x => !kit.GetItemByNameKey(x).IsFree());
                kit.GetItemByNameKey(cat).Unlock();
                SignIn(run, SteamB);

                Next(run, SteamA);
                var map = Befriend(run, SteamB, "76561190000000099");
                Assert.Equal(new Dictionary<string, string> { { SteamB, "1" } }, map);
                // In the Hall, the friend's cat stands on the friend's floor, with the friend's profile.
                run.Do("click Image Button Play");
                run.Frames(30);
                Assert.Equal(13, floor);
                var friend = HallSceneScript.Instance.floors[floor].GetFloorCats().Single(c => !c.CatInfo.Mine);
                Assert.Equal("Player 1", friend.Profile.Name);
                Assert.Contains(friend.CatInfo.CatModelKey, new[] { CatCustomizationKit.LAZY_CAT, cat });
                Assert.False(ProgressUtil.Instance.IsCatItemUnlocked(cat));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AGiftAndACallForHelp_AreReceivedAsAppRequests_AcceptingThemGivesWhatTheyCarry()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                SignIn(run, SteamB);
                Next(run, SteamA);
                ProgressUtil.Instance.AddStarsBalance(1000, false, false);
                Befriend(run, SteamB);
                var item = GiftItem();
                Give(run, item, Friend("1"));
                Assert.Equal(1000 - item.GetInternalCost(), ProgressUtil.Instance.GetStarsBalance());
                bool? asked = null;
                ProgressUtil.Instance.AppRequests.AskForBonusLevel(1, new[] { Friend("1") }, ok => asked = ok);
                run.Frames(5);
                Assert.True(asked);

                Next(run, SteamB);
                Befriend(run, SteamA);
                var requests = Requests(run);
                Assert.Equal(new[] { "make_gift", "ask_for_bonus_level" }, requests.Select(r => r.Data.requestType));
                PopupWindow.GetInstance<PopupAppRequests>(GUIConst.POPUP_APP_REQ_WINDOW_NAME).InitAppRequestsMenu(requests.ToArray());
                run.Frames(20);
                Assert.NotNull(GameObject.Find("GetButton"));
                Assert.NotNull(GameObject.Find("SendBackButton"));

                // The gift, as its Get button takes it (the shop that the button opens next is the shop's own).
                Assert.True(item.IsLocked());
                requests[0].Process();
                requests[0].Delete();
                Assert.False(item.IsLocked());
                run.Do("click HelpButton");
                run.Frames(10);
                Assert.False(GameObject.Find("HelpButton").GetComponent<ButtonBase>().IsEnabled);
                Assert.Empty(Requests(run));

                // The friend who asked counts the help for the room's bonus level.
                Next(run, SteamA);
                Befriend(run, SteamB);
                RoomsData rooms = null;
                ProgressUtil.Instance.MyGameData.SyncMyRoomData(r => rooms = r);
                run.Frames(5);
                Assert.Equal(new[] { "1" }, rooms.GetFriendsHelped(1));
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void AGiftToTwoFriends_IsReceivedOnceByEach()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                SignIn(run, SteamA);
                Next(run, SteamB);
                Next(run, "76561190000000003");
                ProgressUtil.Instance.AddStarsBalance(1000, false, false);
                Befriend(run, SteamA, SteamB);
                Give(run, GiftItem(), Friend("1"), Friend("2"));

                Next(run, SteamA);
                var gift = Assert.Single(Requests(run));
                gift.Process();
                gift.Delete();
                gift.Delete();
                run.Frames(5);
                Assert.Empty(Requests(run));

                Next(run, SteamB);
                Assert.Single(Requests(run));
                Next(run, SteamA);
                Assert.Empty(Requests(run));
            }
        }
    }
}
