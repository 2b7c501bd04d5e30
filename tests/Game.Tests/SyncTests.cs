// Sign-in to the game's server and the merge of the local progress with the server's saved
// blobs; and its rules: the higher progress of each level is kept, the tutorials restored are
// the saved ones. Steam refuses the licence, so the tests sign in as SteamworkSocialPlatform2 does
// once Steam has given it a ticket; a ticket stands for its holder's Steam id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Arena;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SyncTests
    {
        internal const string SteamA = "76561190000000001", SteamB = "76561190000000002";
        static readonly Level FirstLevel = new Level(1, 1), SecondLevel = new Level(1, 2);
        static string Collector { get { return Achieving.Instance[AchievementType.Collector].Name; } }

        /// <summary>SteamworkSocialPlatform2.Login past Steam: Arena's Steam sign-in, then the login data, taken
        /// as _OnSuccessLogin takes it: my profile under my Steam id and my account's id, the local user becomes
        /// the account and the progress is synced, and the Steam accounts know me by my Steam id.</summary>
        internal static void SignIn(GameRun run, string ticket)
        {
            var arena = ArenaConnect.Instance;
            var accounts = ProgressUtil.Instance.Accounts;
            var steamId = new UserProfileId(ticket, UserProfileIdType.Steam);
            arena.ArenaLoginSteam(ticket, () => arena.GetLoginData(data =>
            {
                var arenaId = new UserProfileId(((Dictionary<string, object>)data)[ArenaConnect.FIELD_ARENA_ID].ToString(), UserProfileIdType.Arena);
                accounts.AddUserProfile(arenaId, new UserProfile(steamId), steamId);
                arena.OnGetLoginData(data, true);
                accounts.MyInternalId = steamId.value;
            }));
            run.Frames(10);
        }

        /// <summary>A blob that the account saved on the server.</summary>
        internal static JsonElement Saved(string accountId, string dataKey)
        {
            return JsonDocument.Parse(ArenaServer.GetGameData(accountId, "cat", dataKey)).RootElement;
        }

        /// <summary>Starts the game again on another machine: its own PlayerPrefs file, the same server.</summary>
        static string OtherMachine(GameRun run)
        {
            string path = run.PrefsPath + ".other.json";
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
            run.Restart(ApplicationUtil.MENU_LEVEL);
            run.Frames(2);
            return path;
        }

        [Fact]
        public void SignIn_SavesTheProgress_AnotherMachineAsksWhichToKeep_ALapsedSessionSignsInAgain()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                var progress = ProgressUtil.Instance;
                progress.SetPointsDirectly(FirstLevel, 2100);
                progress.SetStars(FirstLevel, 3);
                progress.SetCompletedDirectly(1, 1);
                progress.SetStarsBalance(25);
                progress.SetFUICompleted(ConstProgressKeys.KEY_FUI_HALL, true);
                progress.SetAchievementValue(Collector, 7, true);
                SignIn(run, SteamA);

                Assert.Equal(25, Saved("1", "commonData").GetProperty("stars_balance").GetInt32());
                Assert.Equal(3, Saved("1", "levels").GetProperty(FirstLevel.ID)[1].GetInt32());
                Assert.Equal(7, Saved("1", "achievingData").GetProperty("Collector").GetProperty("value").GetInt32());

                // The other machine has progress of its own: both changed, so the dialog asks; yes keeps the server's.
                string other = OtherMachine(run);
                try
                {
                    progress = ProgressUtil.Instance;
                    progress.SetStars(SecondLevel, 2);
                    SignIn(run, SteamA);
                    Assert.True(GameObject.Find("OverlayPopupDialog").activeInHierarchy);
                    Assert.Equal(0, progress.GetStars(FirstLevel));
                    run.Frames(20);
                    run.Do("click OverlayPopupDialog/Button Yes");
                    run.Frames(10);
                    Assert.Null(GameObject.Find("OverlayPopupDialog"));
                    Assert.Equal(3, progress.GetStars(FirstLevel));
                    Assert.Equal(0, progress.GetStars(SecondLevel));
                    Assert.Equal(25, progress.GetStarsBalance());
                    Assert.Equal(7, progress.GetAchievementValue(Collector));

                    // The session lapses: the next save is refused (403) and the game drops the session; signed in
                    // again as SteamworkSocialPlatform2.Relogin does with a new ticket, it saves once more.
                    ArenaServer.EndSessions();
                    progress.AddStarsBalance(5);
                    run.Frames(5);
                    Assert.False(ArenaConnect.Instance.IsLoggedIn);
                    ArenaConnect.Instance.ArenaLoginSteam(SteamA, () => progress.AddStarsBalance(1));
                    run.Frames(5);
                    Assert.True(ArenaConnect.Instance.IsLoggedIn);
                    Assert.Equal(31, Saved("1", "commonData").GetProperty("stars_balance").GetInt32());

                    // Signed out, the session's cookie is no longer sent.
                    ArenaConnect.Instance.LogOut();
                    object me = null;
                    ArenaConnect.Instance.GetLoginData(data => me = data);
                    run.Frames(5);
                    Assert.Null(me);
                }
                finally { File.Delete(other); }
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void SigningIn_KeepsTheHigherProgressOfEachLevel_OfThePlayersOwnAndThatMadeSignedOut()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL))
            {
                run.Frames(2);
                var progress = ProgressUtil.Instance;
                // The prefs as an earlier sign-in of account 1 left them, then progress made signed out.
                progress.CurrentPlayer.ChangeUserId("a1");
                progress.SetPointsDirectly(FirstLevel, 2100);
                progress.SetStars(FirstLevel, 3);
                progress.SetPointsDirectly(SecondLevel, 400);
                progress.SetStars(SecondLevel, 1);
                progress.CurrentPlayer.ChangeUserId("unlogged");
                progress.SetPointsDirectly(FirstLevel, 500);
                progress.SetStars(FirstLevel, 1);
                progress.SetPointsDirectly(SecondLevel, 3000);
                progress.SetStars(SecondLevel, 3);

                SignIn(run, SteamA);

                Assert.Equal(new[] { 2100, 3, 3000, 3 }, new[] { progress.GetPoints(FirstLevel), progress.GetStars(FirstLevel),
                    progress.GetPoints(SecondLevel), progress.GetStars(SecondLevel) });
                var levels = Saved("1", "levels");
                Assert.Equal(2100, levels.GetProperty(FirstLevel.ID)[0].GetInt32());
                Assert.Equal(3, levels.GetProperty(SecondLevel.ID)[1].GetInt32());
            }
        }

        [Fact]
        public void RestoredTutorials_AreTheSavedOnes()
        {
            using (var run = new GameRun(ApplicationUtil.MENU_LEVEL, true))
            {
                run.Frames(2);
                var saved = new CommonGameData(JSONUtil.Deserialize("{\"stars_balance\":3,\"tutorials\":[\"hall\",\"shop.0\"]}"));
                saved.SynchroWithPrefs(false);

                var progress = ProgressUtil.Instance;
                Assert.True(progress.IsFUICompleted(ConstProgressKeys.KEY_FUI_HALL));
                Assert.True(progress.IsFUICompleted(ConstProgressKeys.KEY_FUI_SHOP_BUY_ITEM));
                Assert.False(progress.IsFUICompleted(ConstProgressKeys.KEY_FUI_MAIN_MENU));
                Assert.False(progress.IsFUICompleted(ConstProgressKeys.KEY_FUI_RATING));
            }
        }
    }
}
