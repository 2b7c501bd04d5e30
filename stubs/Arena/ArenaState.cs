// Stand-in for the game's own web server ("Arena"): its in-memory state. Accounts and sessions are
// shared by the games; each game key ("cat", "cat_web") has its own app data, saved game data,
// inventories, gifts, leaderboards, item catalogue and Steam orders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Arena
{
    internal sealed class ArenaAccount
    {
        public long Id;
        public string Provider;
        public string ExternalId;
        public string Nickname;
        public string Picture;
    }

    internal sealed class ArenaGift
    {
        public long Id;
        public long FromId;
        public long ToId;
        public string ItemKey;
        /// <summary>"OPEN" (a gift made), "ASK" (a gift asked for) or "CLOSED".</summary>
        public string Status;
    }

    internal sealed class ArenaScore
    {
        public long AccountId;
        public long Score;
        /// <summary>When the score was set: of two equal scores the earlier ranks first.</summary>
        public long Order;
    }

    internal sealed class ArenaItem
    {
        public int Id;
        public string Key;
    }

    internal sealed class ArenaPack
    {
        public int Id;
        public int ItemId;
        public int Quantity;
        /// <summary>Dollars with two decimals, as text ("0.99").</summary>
        public string Price;
    }

    internal sealed class ArenaOrder
    {
        public ulong Id;
        public long AccountId;
        public ArenaPack Pack;
        public string Name;
        public string SteamId;
        /// <summary>"PENDING" until finalised, then "FINALIZED".</summary>
        public string State;
    }

    internal sealed class ArenaGame
    {
        public readonly string Key;
        /// <summary>The game's own data by name, such as "cross_promo" or "steam_sales".</summary>
        public readonly Dictionary<string, JsonElement> AppData = new Dictionary<string, JsonElement>();
        /// <summary>Saved blobs by account, then by data key, as they were sent.</summary>
        public readonly Dictionary<long, Dictionary<string, JsonElement>> Data = new Dictionary<long, Dictionary<string, JsonElement>>();
        public readonly Dictionary<long, Dictionary<string, long>> Inventories = new Dictionary<long, Dictionary<string, long>>();
        public readonly List<ArenaGift> Gifts = new List<ArenaGift>();
        /// <summary>Best scores by level (0: the total), then by account.</summary>
        public readonly Dictionary<long, Dictionary<long, ArenaScore>> Boards = new Dictionary<long, Dictionary<long, ArenaScore>>();
        public readonly List<ArenaItem> Items = new List<ArenaItem>();
        public readonly List<ArenaPack> Packs = new List<ArenaPack>();
        public readonly List<ArenaOrder> Orders = new List<ArenaOrder>();
        public readonly List<string> DeviceTokens = new List<string>();

        public ArenaGame(string key) { Key = key; }

        public ArenaItem Item(string key)
        {
            var item = Items.FirstOrDefault(x => x.Key == key);
            if (item == null)
            {
                item = new ArenaItem { Id = Items.Count + 1, Key = key };
                Items.Add(item);
            }
            return item;
        }

        /// <summary>Items sold for money: only a finalised purchase adds to them.</summary>
        public bool IsSoldForMoney(string itemKey)
        {
            return Packs.Any(p => Items.Any(i => i.Id == p.ItemId && i.Key == itemKey));
        }

        public Dictionary<string, long> Inventory(long accountId)
        {
            Dictionary<string, long> inventory;
            if (!Inventories.TryGetValue(accountId, out inventory)) Inventories[accountId] = inventory = new Dictionary<string, long>();
            return inventory;
        }

        public Dictionary<string, JsonElement> DataOf(long accountId)
        {
            Dictionary<string, JsonElement> data;
            if (!Data.TryGetValue(accountId, out data)) Data[accountId] = data = new Dictionary<string, JsonElement>();
            return data;
        }

        public Dictionary<long, ArenaScore> Board(long level)
        {
            Dictionary<long, ArenaScore> board;
            if (!Boards.TryGetValue(level, out board)) Boards[level] = board = new Dictionary<long, ArenaScore>();
            return board;
        }
    }

    internal sealed class ArenaState
    {
        public readonly Dictionary<string, ArenaGame> Games = new Dictionary<string, ArenaGame>();
        public readonly List<ArenaAccount> Accounts = new List<ArenaAccount>();
        /// <summary>Session cookie values and their accounts.</summary>
        public readonly Dictionary<string, long> Sessions = new Dictionary<string, long>();
        public long LastGiftId;
        public long LastScoreOrder;
        public ulong LastOrderId = 1000000000UL;

        /// <summary>The stars packs sold on Steam, from the game's product table: 20, 50, 140, 300 and 1000 stars at
        /// their prices in cents, each also at half price (the "_dc5" discount), and each also with twice the stars
        /// (a Steam sale).</summary>
        static readonly int[,] StarsProducts = { { 20, 99 }, { 50, 199 }, { 140, 499 }, { 300, 999 }, { 1000, 2499 } };

        public ArenaState()
        {
            foreach (var key in new[] { "cat", "cat_web" })
            {
                var game = new ArenaGame(key);
                var stars = game.Item("stars_f");
                for (int i = 0; i < StarsProducts.GetLength(0); i++)
                    foreach (int multiplier in new[] { 1, 2 })
                        foreach (int cents in new[] { StarsProducts[i, 1], StarsProducts[i, 1] / 2 })
                            game.Packs.Add(new ArenaPack
                            {
                                Id = game.Packs.Count + 1,
                                ItemId = stars.Id,
                                Quantity = StarsProducts[i, 0] * multiplier,
                                Price = (cents / 100m).ToString("F2", CultureInfo.InvariantCulture),
                            });
                // Links to the game on the other platforms' stores.
                game.AppData["cross_promo"] = JsonDocument.Parse(
                    "{\"ios\":\"https://apps.example/ios/" + key + "\"," +
                    "\"android\":\"https://apps.example/android/" + key + "\"}").RootElement.Clone();
                // No Steam sale runs until one is set (ArenaServer.SetAppGameData with {"stars_multiplier":n}).
                game.AppData["steam_sales"] = JsonDocument.Parse("{}").RootElement.Clone();
                Games[key] = game;
            }
        }

        public ArenaAccount Account(long id)
        {
            return Accounts.FirstOrDefault(a => a.Id == id);
        }

        public ArenaAccount Account(string id)
        {
            long value;
            return long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? Account(value) : null;
        }

        /// <summary>The account of a provider's user, made at the user's first sign-in.</summary>
        public ArenaAccount SignIn(string provider, string externalId, string nickname, string picture)
        {
            var account = Accounts.FirstOrDefault(a => a.Provider == provider && a.ExternalId == externalId);
            if (account == null)
            {
                account = new ArenaAccount { Id = Accounts.Count + 1, Provider = provider, ExternalId = externalId, Picture = picture ?? string.Empty };
                account.Nickname = nickname ?? "Player " + account.Id;
                Accounts.Add(account);
            }
            return account;
        }

        public string NewSession(ArenaAccount account)
        {
            string session = Guid.NewGuid().ToString("N");
            Sessions[session] = account.Id;
            return session;
        }
    }
}
