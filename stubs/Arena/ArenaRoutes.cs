// Stand-in for the game's own web server ("Arena"): its endpoints, as ArenaConnect calls them. Paths are
// relative to the base URL; {key} is the game key ("cat"). Sign-in sets a session cookie, which the
// calls on "me", "my/…", "v1/my/…", "accounts/…" and "external_accounts/…" need (else 403, which the
// game takes for an expired session). Anything else answers 404.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Arena
{
    internal sealed class ArenaError : Exception
    {
        public readonly int Status;
        public ArenaError(int status, string message) : base(message) { Status = status; }
    }

    internal static class ArenaRoutes
    {
        const string SessionCookie = "arena_session";
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static ArenaState S { get { return ArenaServer.State; } }

        public static WWWResponse Handle(WWWRequest r, string prefix)
        {
            try
            {
                if (!r.Path.StartsWith(prefix, StringComparison.Ordinal)) throw NotFound();
                return Route(r, r.Path.Substring(prefix.Length).Trim('/').Split('/'));
            }
            catch (ArenaError e)
            {
                return Reply(e.Status, new Dictionary<string, object> { { "error", e.Message } });
            }
        }

        static WWWResponse Route(WWWRequest r, string[] s)
        {
            int n = s.Length;
            switch (s[0])
            {
                case "auth":
                    // POST auth/facebook-token/{key} {"accessToken":…}; GET auth/steam-token/{key}?token=…
                    if (n == 3) return SignIn(r, s[1], GameOf(s[2]));
                    break;
                case "me":
                    if (n == 1) { Need(r, "GET"); return Ok(Me(Session(r))); }
                    break;
                case "my":
                    if (n >= 3) return My(r, s);
                    break;
                case "leaderboard":
                    // GET leaderboard/{key}/all/game?level=L&limit=N: the global board.
                    if (n == 4 && s[2] == "all" && s[3] == "game")
                    {
                        Need(r, "GET");
                        var board = Ranked(GameOf(s[1]).Board(Query(r, "level")), null);
                        long limit = Query(r, "limit");
                        return Ok(board.Take(limit > 0 ? (int)limit : board.Count).ToList());
                    }
                    break;
                case "accounts":
                    // GET accounts/{ids}: profiles; GET accounts/[{ids}]/gamedata/{key}[/{dataKey}]: their saved data.
                    if (n == 2) { Need(r, "GET"); Session(r); return Accounts(s[1]); }
                    if ((n == 4 || n == 5) && s[2] == "gamedata") { Need(r, "GET"); Session(r); return AccountsData(s[1], GameOf(s[3]), n == 5 ? s[4] : null); }
                    break;
                case "external_accounts":
                    // GET external_accounts/facebook/{appId}/{ids}/map or external_accounts/{provider}/{ids}/map.
                    if (n == 5 && s[1] == "facebook" && s[4] == "map")
                    {
                        Need(r, "GET");
                        Session(r);
                        if (s[2] != Facebook.FacebookStandIn.AppId) throw NotFound();
                        return Map("facebook-token", s[3]);
                    }
                    if (n == 4 && s[3] == "map") { Need(r, "GET"); Session(r); return Map(s[1], s[2]); }
                    break;
                case "gamedata":
                    // GET gamedata/{key}/{name}: the game's own data ("steam_sales", "cross_promo", …).
                    if (n == 3)
                    {
                        Need(r, "GET");
                        JsonElement data;
                        if (!GameOf(s[1]).AppData.TryGetValue(s[2], out data)) throw NotFound();
                        return Ok(data);
                    }
                    break;
                case "inventory":
                    // GET inventory/{key}/currency and …/external_currency: the items sold for in-game or real
                    // currency by unit. This server sells none that way (stars come in packs, below).
                    if (n == 3 && (s[2] == "currency" || s[2] == "external_currency")) { Need(r, "GET"); GameOf(s[1]); return Ok(new List<object>()); }
                    break;
                case "notification_device":
                    // POST notification_device/ios/{key} {"device_token":…}
                    if (n == 3 && s[1] == "ios")
                    {
                        Need(r, "POST");
                        var game = GameOf(s[2]);
                        string token = Str(Body(r), "device_token");
                        if (!game.DeviceTokens.Contains(token)) game.DeviceTokens.Add(token);
                        return Ok(new Dictionary<string, object>());
                    }
                    break;
                case "v1":
                    return V1(r, s);
            }
            throw NotFound();
        }

        static WWWResponse SignIn(WWWRequest r, string provider, ArenaGame game)
        {
            string token, externalId, nickname = null, picture = null;
            if (provider == "facebook-token")
            {
                Need(r, "POST");
                token = Str(Body(r), "accessToken");
                externalId = token;
                // As the real server asks Facebook whose token it is: the Facebook stand-in's user.
                if (token == Facebook.FacebookStandIn.AccessToken)
                {
                    externalId = Facebook.FacebookStandIn.UserId;
                    nickname = Facebook.FacebookStandIn.UserName;
                    picture = "https://graph.facebook.com/" + externalId + "/picture";
                }
            }
            else if (provider == "steam-token")
            {
                Need(r, "GET");
                r.QueryParams.TryGetValue("token", out token);
                // The real server asks Steam whose ticket it is; here a ticket stands for its holder's Steam id.
                externalId = token;
            }
            else throw NotFound();
            if (string.IsNullOrEmpty(token)) throw new ArenaError(400, "no token");

            var account = S.SignIn(provider, externalId, nickname, picture);
            var response = Ok(Me(account));
            response.Headers["Set-Cookie"] = SessionCookie + "=" + S.NewSession(account) + "; Path=/; HttpOnly";
            return response;
        }

        static Dictionary<string, object> Me(ArenaAccount a)
        {
            var me = Profile(a);
            me["social"] = new Dictionary<string, object> { { "provider", a.Provider } };
            return me;
        }

        static Dictionary<string, object> Profile(ArenaAccount a)
        {
            return new Dictionary<string, object> { { "id", a.Id }, { "nickname", a.Nickname }, { "picture", a.Picture } };
        }

        static WWWResponse My(WWWRequest r, string[] s)
        {
            int n = s.Length;
            if (!new[] { "gamedata", "inventory", "gift", "leaderboard" }.Contains(s[1])) throw NotFound();
            var me = Session(r);
            // GET my/leaderboard/[{ids}]/{key}?level=L[&range=R][&bestof=B]
            if (s[1] == "leaderboard" && n == 4) { Need(r, "GET"); return MyLeaderboard(r, me, s[2], GameOf(s[3])); }
            var game = GameOf(s[2]);
            switch (s[1])
            {
                case "gamedata":
                    // POST my/gamedata/{key} {"dataKey":…, "data":…}; GET my/gamedata/{key}[/{dataKey}] → {"data":…}
                    if (n == 3 && r.Method == "POST")
                    {
                        var body = Body(r);
                        string dataKey = Str(body, "dataKey");
                        JsonElement data;
                        if (!body.TryGetProperty("data", out data)) throw new ArenaError(400, "no data");
                        game.DataOf(me.Id)[dataKey] = data.Clone();
                        return Ok(new Dictionary<string, object> { { "dataKey", dataKey }, { "data", data } });
                    }
                    if (n == 3 || n == 4)
                    {
                        Need(r, "GET");
                        var saved = game.DataOf(me.Id);
                        JsonElement value;
                        if (n == 3) return Ok(saved.Count == 0 ? new Dictionary<string, object>() : new Dictionary<string, object> { { "data", saved } });
                        return Ok(saved.TryGetValue(s[3], out value) ? new Dictionary<string, object> { { "data", value } } : new Dictionary<string, object>());
                    }
                    break;
                case "inventory":
                    // POST my/inventory/{key} {"itemKey":…, "quantity":n} or a list of them; GET my/inventory/{key}[/{itemKey}]
                    if (n == 3 && r.Method == "POST") return AddItems(r, game, me);
                    if (n == 4 && s[3] == "transactions") throw new ArenaError(405, "a purchase is posted, with the items to buy");
                    if (n == 3 || n == 4)
                    {
                        Need(r, "GET");
                        var inventory = game.Inventory(me.Id);
                        if (n == 3) return Ok(inventory.Where(x => x.Value != 0).ToDictionary(x => x.Key, x => (object)x.Value));
                        long count;
                        inventory.TryGetValue(s[3], out count);
                        return Ok(new Dictionary<string, object> { { s[3], count } });
                    }
                    break;
                case "gift":
                    // GET my/gift/{key}[?status=OPEN|ASK]; POST my/gift/{key}/send|ask|close
                    if (n == 3)
                    {
                        Need(r, "GET");
                        string status;
                        r.QueryParams.TryGetValue("status", out status);
                        return Ok(game.Gifts.Where(g => g.ToId == me.Id && (status != null ? g.Status == status : g.Status != "CLOSED")).Select(GiftJson).ToList());
                    }
                    if (n == 4 && (s[3] == "send" || s[3] == "ask")) { Need(r, "POST"); return Give(r, game, me, s[3] == "send"); }
                    if (n == 4 && s[3] == "close")
                    {
                        Need(r, "POST");
                        string id = Str(Body(r), "gift_id");
                        var gift = game.Gifts.FirstOrDefault(g => g.Id.ToString(CultureInfo.InvariantCulture) == id && g.ToId == me.Id);
                        if (gift == null) throw NotFound();
                        if (gift.Status == "CLOSED") throw new ArenaError(409, "gift " + id + " is closed already");
                        gift.Status = "CLOSED";
                        return Ok(GiftJson(gift));
                    }
                    break;
                case "leaderboard":
                    // POST my/leaderboard/{key} {"score":S, "level":L}: the board keeps each player's best.
                    if (n == 3)
                    {
                        Need(r, "POST");
                        var body = Body(r);
                        long level = Long(body, "level"), score = Long(body, "score");
                        var board = game.Board(level);
                        ArenaScore best;
                        if (!board.TryGetValue(me.Id, out best) || score > best.Score)
                            board[me.Id] = new ArenaScore { AccountId = me.Id, Score = score, Order = ++S.LastScoreOrder };
                        return Ok(Ranked(board, null).First(x => Equals(x["account_id"], me.Id)));
                    }
                    break;
            }
            throw NotFound();
        }

        /// <summary>Adds (or, with a negative quantity, takes) items, all or none. No count goes below zero, and an
        /// item sold for money (stars_f) only goes down: a finalised purchase alone adds to it.</summary>
        static WWWResponse AddItems(WWWRequest r, ArenaGame game, ArenaAccount me)
        {
            var body = Body(r);
            var entries = body.ValueKind == JsonValueKind.Array ? body.EnumerateArray().ToList() : new List<JsonElement> { body };
            if (entries.Count == 0) throw new ArenaError(400, "no items");
            var inventory = game.Inventory(me.Id);
            var after = new Dictionary<string, long>(inventory);
            foreach (var entry in entries)
            {
                string key = Str(entry, "itemKey");
                long quantity = Long(entry, "quantity");
                if (quantity > 0 && game.IsSoldForMoney(key)) throw new ArenaError(400, key + " is added only by a purchase");
                long count;
                after.TryGetValue(key, out count);
                if (count + quantity < 0) throw new ArenaError(400, "not enough " + key);
                after[key] = count + quantity;
                game.Item(key);
            }
            foreach (var kv in after) inventory[kv.Key] = kv.Value;
            return Ok(inventory.Where(x => x.Value != 0).ToDictionary(x => x.Key, x => (object)x.Value));
        }

        /// <summary>Sends one gift of ukey to each recipient ("OPEN", taken from the sender's inventory) or asks each
        /// for one ("ASK").</summary>
        static WWWResponse Give(WWWRequest r, ArenaGame game, ArenaAccount me, bool send)
        {
            var body = Body(r);
            string ukey = Str(body, "ukey");
            JsonElement to;
            if (!body.TryGetProperty("recipient_id", out to)) throw new ArenaError(400, "no recipient_id");
            var recipients = new List<ArenaAccount>();
            foreach (var id in to.ValueKind == JsonValueKind.Array ? to.EnumerateArray().ToList() : new List<JsonElement> { to })
            {
                var account = S.Account(Text(id));
                if (account == null) throw new ArenaError(404, "no account " + Text(id));
                if (account.Id == me.Id) throw new ArenaError(400, "a gift to oneself");
                recipients.Add(account);
            }
            if (recipients.Count == 0) throw new ArenaError(400, "no recipient");
            if (send)
            {
                var inventory = game.Inventory(me.Id);
                long count;
                inventory.TryGetValue(ukey, out count);
                if (count < recipients.Count) throw new ArenaError(400, "not enough " + ukey);
                inventory[ukey] = count - recipients.Count;
            }
            var gifts = recipients.Select(a => new ArenaGift { Id = ++S.LastGiftId, FromId = me.Id, ToId = a.Id, ItemKey = ukey, Status = send ? "OPEN" : "ASK" }).ToList();
            game.Gifts.AddRange(gifts);
            game.Item(ukey);
            return Ok(gifts.Select(GiftJson).ToList());
        }

        static Dictionary<string, object> GiftJson(ArenaGift g)
        {
            return new Dictionary<string, object> { { "gift_id", g.Id }, { "from_id", g.FromId }, { "to_id", g.ToId }, { "item_key", g.ItemKey }, { "status", g.Status } };
        }

        /// <summary>The board of the given accounts and the caller: the top B with bestof, the caller and R either
        /// side with range (nothing when the caller has no score), else all of them.</summary>
        static WWWResponse MyLeaderboard(WWWRequest r, ArenaAccount me, string ids, ArenaGame game)
        {
            var who = new HashSet<long>(Ids(ids).Select(S.Account).Where(a => a != null).Select(a => a.Id)) { me.Id };
            var board = Ranked(game.Board(Query(r, "level")), who);
            long range = Query(r, "range"), bestOf = Query(r, "bestof");
            if (bestOf > 0) return Ok(board.Take((int)bestOf).ToList());
            if (range > 0)
            {
                int at = board.FindIndex(x => Equals(x["account_id"], me.Id));
                if (at < 0) return Ok(new List<object>());
                int from = Math.Max(0, at - (int)range);
                return Ok(board.Skip(from).Take(at + (int)range + 1 - from).ToList());
            }
            return Ok(board);
        }

        /// <summary>Highest score first, the earlier of equal scores first; positions count from 1 within who.</summary>
        static List<Dictionary<string, object>> Ranked(Dictionary<long, ArenaScore> board, HashSet<long> who)
        {
            return board.Values.Where(x => who == null || who.Contains(x.AccountId)).OrderByDescending(x => x.Score).ThenBy(x => x.Order)
                .Select((x, i) => new Dictionary<string, object> { { "account_id", x.AccountId }, { "score", x.Score }, { "position", (long)(i + 1) } })
                .ToList();
        }

        /// <summary>One id gives its profile as an object, several a list of the profiles found.</summary>
        static WWWResponse Accounts(string ids)
        {
            var list = Ids(ids);
            var found = list.Select(S.Account).Where(a => a != null).ToList();
            if (list.Count == 1 && !ids.StartsWith("["))
            {
                if (found.Count == 0) throw NotFound();
                return Ok(Profile(found[0]));
            }
            return Ok(found.Select(Profile).ToList());
        }

        /// <summary>[{account_id, data:{data:…}}] for each account that saved dataKey (all its data without one).</summary>
        static WWWResponse AccountsData(string ids, ArenaGame game, string dataKey)
        {
            var result = new List<object>();
            foreach (var account in Ids(ids).Select(S.Account).Where(a => a != null))
            {
                Dictionary<string, JsonElement> saved;
                JsonElement value;
                if (!game.Data.TryGetValue(account.Id, out saved) || saved.Count == 0) continue;
                object data = saved;
                if (dataKey != null)
                {
                    if (!saved.TryGetValue(dataKey, out value)) continue;
                    data = value;
                }
                result.Add(new Dictionary<string, object> { { "account_id", account.Id }, { "data", new Dictionary<string, object> { { "data", data } } } });
            }
            return Ok(result);
        }

        /// <summary>[{external_id, account_id}] for the provider's users among the ids who have an account.</summary>
        static WWWResponse Map(string provider, string ids)
        {
            var result = new List<object>();
            foreach (var id in Ids(ids))
            {
                var account = S.Accounts.FirstOrDefault(a => a.Provider == provider && a.ExternalId == id);
                if (account != null) result.Add(new Dictionary<string, object> { { "external_id", id }, { "account_id", account.Id } });
            }
            return Ok(result);
        }

        static WWWResponse V1(WWWRequest r, string[] s)
        {
            int n = s.Length;
            // GET v1/inventory_items[?ukey=K][&limit=N]; GET v1/inventory_items/{id}
            if (n >= 2 && n <= 3 && s[1] == "inventory_items")
            {
                Need(r, "GET");
                var game = GameOfHeader(r);
                if (n == 3)
                {
                    var item = game.Items.FirstOrDefault(x => x.Id.ToString(CultureInfo.InvariantCulture) == s[2]);
                    if (item == null) throw NotFound();
                    return Ok(ItemJson(item));
                }
                string ukey;
                var items = r.QueryParams.TryGetValue("ukey", out ukey) ? game.Items.Where(x => x.Key == ukey).ToList() : game.Items;
                long limit = Query(r, "limit");
                return Ok(items.Take(limit > 0 ? (int)limit : items.Count).Select(ItemJson).ToList());
            }
            // GET v1/inventory_item_packs
            if (n == 2 && s[1] == "inventory_item_packs")
            {
                Need(r, "GET");
                return Ok(GameOfHeader(r).Packs.Select(p => new Dictionary<string, object>
                    { { "id", (long)p.Id }, { "price", p.Price }, { "quantity", (long)p.Quantity }, { "inventory_item_id", (long)p.ItemId } }).ToList());
            }
            // POST v1/my/inventory_item_pack_transactions {"inventory_item_pack_id", "inventory_item_pack_name",
            // "provider":"steam", "steamId"}: opens a Steam order (the user is asked in the Steam overlay) → {"orderid"}
            if (n == 3 && s[1] == "my" && s[2] == "inventory_item_pack_transactions")
            {
                Need(r, "POST");
                var game = GameOfHeader(r);
                var me = Session(r);
                var body = Body(r);
                long packId = Long(body, "inventory_item_pack_id");
                var pack = game.Packs.FirstOrDefault(p => p.Id == packId);
                if (pack == null) throw new ArenaError(404, "no pack " + packId);
                if (Str(body, "provider") != "steam") throw new ArenaError(400, "only Steam orders are made here");
                var order = new ArenaOrder
                {
                    Id = ++S.LastOrderId, AccountId = me.Id, Pack = pack, State = "PENDING",
                    Name = Opt(body, "inventory_item_pack_name"), SteamId = Opt(body, "steamId"),
                };
                game.Orders.Add(order);
                return Ok(new Dictionary<string, object> { { "orderid", order.Id.ToString(CultureInfo.InvariantCulture) }, { "status", order.State } });
            }
            // GET v1/my/steam/finalize_transactions/{orderId}: completes the caller's order and adds its pack's items.
            if (n == 5 && s[1] == "my" && s[2] == "steam" && s[3] == "finalize_transactions")
            {
                Need(r, "GET");
                var game = GameOfHeader(r);
                var me = Session(r);
                var order = game.Orders.FirstOrDefault(o => o.Id.ToString(CultureInfo.InvariantCulture) == s[4] && o.AccountId == me.Id);
                if (order == null) throw new ArenaError(404, "no order " + s[4]);
                if (order.State != "PENDING") throw new ArenaError(409, "order " + s[4] + " is " + order.State);
                if (!Steamworks.SteamTestHooks.IsMicroTxnAuthorized(order.Id)) throw new ArenaError(403, "order " + s[4] + " is not authorised on Steam");
                var inventory = game.Inventory(me.Id);
                string key = game.Items.First(i => i.Id == order.Pack.ItemId).Key;
                long count;
                inventory.TryGetValue(key, out count);
                inventory[key] = count + order.Pack.Quantity;
                order.State = "FINALIZED";
                return Ok(new Dictionary<string, object> { { "orderid", s[4] }, { "status", order.State } });
            }
            throw NotFound();
        }

        static Dictionary<string, object> ItemJson(ArenaItem item)
        {
            return new Dictionary<string, object> { { "id", (long)item.Id }, { "ukey", item.Key } };
        }

        #region request helpers

        static ArenaError NotFound() { return new ArenaError(404, "not found"); }

        static void Need(WWWRequest r, string method)
        {
            if (r.Method != method) throw new ArenaError(405, "use " + method);
        }

        static ArenaGame GameOf(string key)
        {
            ArenaGame game;
            if (!S.Games.TryGetValue(key, out game)) throw new ArenaError(404, "no game " + key);
            return game;
        }

        static ArenaGame GameOfHeader(WWWRequest r)
        {
            string key;
            if (!r.Headers.TryGetValue("X-Game-Key", out key) || string.IsNullOrEmpty(key)) throw new ArenaError(400, "no X-Game-Key");
            return GameOf(key);
        }

        /// <summary>The account of the request's session cookie; 403 without one.</summary>
        static ArenaAccount Session(WWWRequest r)
        {
            string cookies;
            if (r.Headers.TryGetValue("Cookie", out cookies))
            {
                foreach (var cookie in cookies.Split(';'))
                {
                    var pair = cookie.Trim().Split(new[] { '=' }, 2);
                    long id;
                    if (pair.Length == 2 && pair[0] == SessionCookie && S.Sessions.TryGetValue(pair[1], out id)) return S.Account(id);
                }
            }
            throw new ArenaError(403, "not signed in");
        }

        static JsonElement Body(WWWRequest r)
        {
            try { return JsonDocument.Parse(r.Text).RootElement.Clone(); }
            catch (JsonException) { throw new ArenaError(400, "the body is not JSON"); }
        }

        /// <summary>A string or number field as text; 400 when it is missing or empty.</summary>
        static string Str(JsonElement obj, string name)
        {
            string value = Opt(obj, name);
            if (string.IsNullOrEmpty(value)) throw new ArenaError(400, "no " + name);
            return value;
        }

        static string Opt(JsonElement obj, string name)
        {
            JsonElement value;
            if (obj.ValueKind != JsonValueKind.Object || !obj.TryGetProperty(name, out value)) return null;
            return Text(value);
        }

        static string Text(JsonElement value)
        {
            if (value.ValueKind == JsonValueKind.String) return value.GetString();
            return value.ValueKind == JsonValueKind.Number ? value.GetRawText() : null;
        }

        static long Long(JsonElement obj, string name)
        {
            long value;
            if (!long.TryParse(Str(obj, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) throw new ArenaError(400, name + " is not a whole number");
            return value;
        }

        /// <summary>A whole-number query parameter, 0 when absent.</summary>
        static long Query(WWWRequest r, string name)
        {
            string text;
            long value = 0;
            if (r.QueryParams.TryGetValue(name, out text) && !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                throw new ArenaError(400, name + " is not a whole number");
            return value;
        }

        /// <summary>"1,2", "[1,2]" or "5".</summary>
        static List<string> Ids(string ids)
        {
            return ids.Trim('[', ']').Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }

        static WWWResponse Ok(object body) { return Reply(200, body); }

        static WWWResponse Reply(int status, object body)
        {
            var response = new WWWResponse(status, JsonSerializer.Serialize(body, JsonOptions));
            response.Headers["Content-Type"] = "application/json";
            return response;
        }

        #endregion
    }
}
