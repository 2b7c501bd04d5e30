// Stand-in for the game's own web server ("Arena", base URL https://arena.example/ in the platform
// settings): answers, in-process through the WWW stand-in, the calls that ArenaConnect makes, from
// its own in-memory state. The state outlives the game's restarts, as a server does; Reset forgets it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Arena
{
    public static class ArenaServer
    {
        /// <summary>The base URL that the platform settings name (BasePlatformSettings.GetDefaultArenaBaseURL).</summary>
        public const string DefaultBaseUrl = "https://arena.example/";

        internal static ArenaState State = new ArenaState();

        /// <summary>Answers every request to the host of each base URL (the default one when none is given), on any
        /// port, with the server. The engine forgets its hosts on a reset, so this is called after each.</summary>
        public static void Register(params string[] baseUrls)
        {
            if (baseUrls == null || baseUrls.Length == 0) baseUrls = new[] { DefaultBaseUrl };
            foreach (var baseUrl in baseUrls)
            {
                var uri = new Uri(baseUrl, UriKind.Absolute);
                string prefix = uri.AbsolutePath;
                WWW.RegisterHost(uri.Host, request => ArenaRoutes.Handle(request, prefix));
            }
        }

        /// <summary>Forgets every account, session and saved thing: the server as first started.</summary>
        public static void Reset()
        {
            State = new ArenaState();
        }

        /// <summary>Ends every session, as when they lapse: a call with an old session cookie answers 403 until its
        /// game signs in again.</summary>
        public static void EndSessions()
        {
            State.Sessions.Clear();
        }

        /// <summary>Sets the game's own data under name (such as "steam_sales" with {"stars_multiplier":2}, which
        /// starts a Steam sale), or removes it when json is null.</summary>
        public static void SetAppGameData(string gameKey, string name, string json)
        {
            var game = State.Games[gameKey];
            if (json == null) game.AppData.Remove(name);
            else game.AppData[name] = System.Text.Json.JsonDocument.Parse(json).RootElement.Clone();
        }

        /// <summary>The Steam orders opened and not yet finalised, oldest first: the ids that the Steam stand-in's
        /// test hook authorises.</summary>
        public static ulong[] PendingSteamOrders()
        {
            return State.Games.Values.SelectMany(g => g.Orders).Where(o => o.State == "PENDING").Select(o => o.Id).OrderBy(id => id).ToArray();
        }

        /// <summary>The JSON that an account last saved under a game data key, or null.</summary>
        public static string GetGameData(string accountId, string gameKey, string dataKey)
        {
            ArenaGame game;
            var account = State.Account(accountId);
            Dictionary<string, System.Text.Json.JsonElement> data;
            System.Text.Json.JsonElement value;
            if (account == null || !State.Games.TryGetValue(gameKey, out game) || !game.Data.TryGetValue(account.Id, out data)
                || !data.TryGetValue(dataKey, out value)) return null;
            return value.GetRawText();
        }
    }
}
