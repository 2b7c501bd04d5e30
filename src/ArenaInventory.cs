/*
 * Provides inventory, gifting and app-request features on top of the ArenaConnect singleton. Most
 * public methods call ArenaConnect only while logged in, and they reduce its (text, error) reply
 * to a bool that means no error came back. UpdatePrices fills two price tables from server JSON,
 * and GetInventoryItemData later reads those tables. Gifts fetched from the server become
 * AppRequest objects through a table of converters keyed by item key, which is built on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ArenaInventory : IAppRequests, IInventory
{
    /// <summary>
    /// Item key of a bonus-level help request, where {0} is the room number, so room 2 gives
    /// help_bonus_level_2.
    /// </summary>
    private const string HELP_BONUS_LEVEL = "help_bonus_level_{0}";

    #region VARIABLES

    /// <summary>
    /// Price table keyed by item id. It stays null until the matching UpdatePrices reply arrives
    /// and parses, so lookups made before then return null.
    /// </summary>
    private Dictionary<string, InventoryItemPurchase> _inventoryPrices;
    /// <summary>
    /// Table for externally priced items, whose quantity holds the price scaled by 100 (see
    /// _ParseInventoryItem).
    /// </summary>
    private Dictionary<string, InventoryItemPurchase> _inventoryExternalPrices;

    /// <summary>
    /// Maps a gift's item key to a function that builds an AppRequest from that gift. It is null
    /// until _GetAppReqByGiftItem first needs it.
    /// </summary>
    private Dictionary<string, Func<GiftItem, AppRequest>> _funcAppReqByGiftItem;
    #endregion

    #region IMy inventory

    public bool IsReady() {
        return ArenaConnect.Instance.IsLoggedIn;
    }

    /// <summary>
    /// Both requests are sent together and answer on their own, and each table is replaced only
    /// when its own reply has no error and parses.
    /// </summary>
    public void UpdatePrices(){
        if (ArenaConnect.Instance.IsLoggedIn) { 
            ArenaConnect.Instance.GetInventoryPrices(_OnInventoryPricesReceived);
            ArenaConnect.Instance.GetInventoryExternalPrices(_OnInventoryExternalPricesReceived);
        }
    }

	/// <summary>
	/// cb gets true when the reply carries no error. When logged out, nothing is sent and cb is
	/// never called.
	/// </summary>
	public void BuyInventoryItem (List<InventoryItemPurchase> IIPList, System.Action<bool> cb)
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.BuyInventoryItem (IIPList, (text, error) => {
				if (cb != null)
					cb (String.IsNullOrEmpty (error));
			});
	}

	public void AddInventoryItem(List<InventoryItemPurchase> IIPList, Action<bool> cb) {
        if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.AddInventoryItem (IIPList, (text, error) => {
                if (cb != null)
					cb (String.IsNullOrEmpty (error));
            });
    }

    /// <summary>
    /// cb goes straight to ArenaConnect, so its arguments are whatever that call supplies.
    /// </summary>
    public void GetInventoryItem(string itemKey, Action<int, bool> cb) {
        if (ArenaConnect.Instance.IsLoggedIn)
            ArenaConnect.Instance.GetInventoryItem(itemKey, cb);
    }

    public void GetInventory(Action<Dictionary<string, int>> cb) {
        if (ArenaConnect.Instance.IsLoggedIn)
            ArenaConnect.Instance.GetInventory(cb);
    }

    /// <summary>
    /// Reads only the cached tables, never the server, and returns null for an unknown key or for a
    /// table that has not loaded yet.
    /// </summary>
    public InventoryItemPurchase GetInventoryItemData(string key, bool external = false) {
        if (external)
            return _inventoryExternalPrices != null && _inventoryExternalPrices.ContainsKey(key) ? _inventoryExternalPrices[key] : null;
        else
            return _inventoryPrices != null && _inventoryPrices.ContainsKey(key) ? _inventoryPrices[key] : null;
    }

	public void SendGift (InventoryItemPurchase iip, string[] recipientIds, Action<bool> cb)
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.SendGift (iip, recipientIds, (text, error) => {
				if (cb != null)
					cb (String.IsNullOrEmpty (error));
			});
	}

    /// <summary>
    /// A server error or unreadable JSON gives cb an empty list, not null.
    /// </summary>
    public void GetMyGifts(GiftStatus status, Action<List<GiftItem>> cb) {
        if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.GetMyGifts (status, (text, error) => {
                if (cb != null)
                    cb(_OnInventoryRecived(text, error));
            });
    }

	public void AskForGift (InventoryItemPurchase iip, string[] recipientIds, Action<bool> cb)
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.AskForGift (iip, recipientIds, (text, error) => {
				if (cb != null)
					cb (String.IsNullOrEmpty (error));
			});
	}

	public void CloseGift (string giftId, Action<bool> cb)
	{
		if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.CloseGift (giftId, (text, error) => {
				if (cb != null)
					cb (String.IsNullOrEmpty (error));
			});
	}
	#endregion

    #region IAppRequests

    public bool IsAppReqsReady() {
        return ArenaConnect.Instance.IsLoggedIn;
    }

    /// <summary>
    /// Fetches gifts of every status and turns each one into a request through the converter table.
    /// Gifts whose item key has no converter are dropped, and condition, when given, filters the
    /// rest.
    /// </summary>
    public void GetAppRequests(OnAppRequestsGetDelegate onAppRequestsGet, Predicate<AppRequest> condition = null) {
		if (!IsAppReqsReady())
			return;
		GetMyGifts (GiftStatus.All, (gifts) => {
			List<AppRequest> res = new List<AppRequest>();
			foreach (GiftItem giftItem in gifts) {
				AppRequest ar = _GetAppReqByGiftItem(giftItem);
				if (ar != null)	{
                    if (condition == null || condition.Invoke(ar))
                        res.Add(ar);
                }
			}
			// Called even when no gift converted, in which case it gets an empty list.
			onAppRequestsGet(res);
		});
	}

    /// <summary>
    /// On this backend a request is a gift, so deleting a request closes the gift with that id.
    /// </summary>
    public void DeleteRequest(string requestId, Action<bool> cb = null) {
        if (ArenaConnect.Instance.IsLoggedIn)
            ArenaConnect.Instance.CloseGift(requestId, (text, error) => {
                if (cb != null)
                    cb(String.IsNullOrEmpty(error));
            });
    }

    public void SaveAcceptedRequest(AppRequest appRequest, Action onSuccess = null) {
        if (ArenaConnect.Instance.IsLoggedIn)
			ArenaConnect.Instance.SaveAcceptedRequest (appRequest, onSuccess);
    }

    /// <summary>
    /// First adds one unit of the gift item for each recipient to the player's inventory, so three
    /// recipients add quantity 3. It then sends the gift to each recipient's id of the app-request
    /// account type. If the add fails, nothing is sent and cb gets false.
    /// </summary>
    public void MakeGift(CatItem item, UserProfile[] recipients, Action<bool> cb) {
        InventoryItemPurchase iip = new InventoryItemPurchase() {
            id = item.GiftInventoryKey,
            quantity = recipients.Length
        };

        AddInventoryItem(new List<InventoryItemPurchase>() { iip }, res => {
            if (res) {
                string[] keys = (from pr in recipients select pr.GetIdByType(ProgressUtil.Instance.Accounts.AppReqsIdType).value).ToArray();
                SendGift(iip, keys, cb);
            } else if (cb != null) {
                cb(false);
            }
        });
    }

    /// <summary>
    /// cb возвращает успешность запроса для UI, а не была ли произведена загрузка.
    /// </summary>
    public void AskForGift(CatItem item, UserProfile[] recipients, Action<bool> cb) {
        InventoryItemPurchase iip = new InventoryItemPurchase() {
            id = item.GiftInventoryKey
        };

        // With null recipients the request goes to every friend id the accounts supply; otherwise
        // it goes to each recipient's app-request id. No quantity is set on the requested item.
        if (recipients != null) {
            var keys = (from pr in recipients select pr.GetIdByType(ProgressUtil.Instance.Accounts.AppReqsIdType).value).ToArray();
            AskForGift(iip, keys, cb);
        } else {
            AskForGift(iip, ProgressUtil.Instance.Accounts.GetFriendsAppReqIds(), cb);
        }
    }

    /// <summary>
    /// Works like AskForGift for a cat item, but the requested key is the help key for numRoom,
    /// such as help_bonus_level_1 for room 1.
    /// </summary>
    public void AskForBonusLevel(int numRoom, UserProfile[] recipients, Action<bool> cb) {
        InventoryItemPurchase iip = new InventoryItemPurchase() {
            id = String.Format(HELP_BONUS_LEVEL, numRoom)
        };

        if (recipients != null) {
            var keys = (from pr in recipients select pr.GetIdByType(ProgressUtil.Instance.Accounts.AppReqsIdType).value).ToArray();
            AskForGift(iip, keys, cb);
        } else {
            AskForGift(iip, ProgressUtil.Instance.Accounts.GetFriendsAppReqIds(), cb);
        }
    }

    /// <summary>
    /// Always false here.
    /// </summary>
    public bool IsGiftingEnabledForInvitableFriends() {
        return false;
    }
    #endregion

    #region HELPER METHODS
    /// <summary>
    /// Expects a JSON array of item objects and drops entries that are not objects or lack
    /// item_key. A duplicate item id makes ToDictionary throw, and a reply that is not an array
    /// fails on the null list; both are logged by the catch and leave the previous table in place.
    /// </summary>
    private void _OnInventoryPricesReceived(string text, string error) {
        if (string.IsNullOrEmpty(error)) {
            try {
                List<object> itemsObj = JSONUtil.Deserialize(text) as List<object>;
                _inventoryPrices = itemsObj.Select(x => _ParseInventoryItem(x)).Where(x => x != null).ToDictionary(x => x.id);
                ExternalJS.Log("ArenaAPI::_OnInventoryPricesReceived " + _inventoryPrices.Count);
            } catch (Exception e) {
                ExternalJS.LogError("ArenaAPI::_OnInventoryPricesReceived error = " + e.Message);
                ExternalJS.LogError("ArenaAPI::_OnInventoryPricesReceived stackTrace = " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// Same steps as the internal price handler, but it fills the external table.
    /// </summary>
    private void _OnInventoryExternalPricesReceived(string text, string error) {
        if (string.IsNullOrEmpty(error)) {
            try {
                List<object> itemsObj = JSONUtil.Deserialize(text) as List<object>;
                _inventoryExternalPrices = itemsObj.Select(x => _ParseInventoryItem(x)).Where(x => x != null).ToDictionary(x => x.id);
                ExternalJS.Log("ArenaAPI::_OnInventoryPricesReceived " + _inventoryExternalPrices.Count);
            } catch (Exception e) {
                ExternalJS.LogError("ArenaAPI::_OnInventoryExternalPricesReceived error = " + e.Message);
                ExternalJS.LogError("ArenaAPI::_OnInventoryExternalPricesReceived stackTrace = " + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// When ext_currency_key is present, currency comes from that key and quantity is read as a
    /// decimal, scaled by 100 and truncated, so "1.99" becomes 199 and "2.345" becomes 234.
    /// Otherwise currency_key and an integer quantity are read. A missing key throws, and the
    /// callers' catch handles it.
    /// </summary>
    private InventoryItemPurchase _ParseInventoryItem(object obj) {
        Dictionary<string, object> item = obj as Dictionary<string, object>;
        if (item != null && item.ContainsKey("item_key")) {
            InventoryItemPurchase iip = new InventoryItemPurchase() {
                id = item["item_key"].ToString(),
                currency = item.ContainsKey("ext_currency_key") ? item["ext_currency_key"].ToString() : item["currency_key"].ToString(),
                quantity = item.ContainsKey("ext_currency_key") ? (int)(decimal.Parse(item["quantity"].ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands) * 100m) : int.Parse(item["quantity"].ToString())
            };
            return iip;
        }
        return null;
    }

    /// <summary>
    /// Only objects with gift_id are kept, and each of them also needs from_id, item_key and
    /// status. If one is missing the loop throws, the catch logs it, and the list returns only the
    /// gifts read before that entry.
    /// </summary>
    private List<GiftItem> _OnInventoryRecived(string text, string error) {
        List<GiftItem> list = new List<GiftItem>();

        if (string.IsNullOrEmpty(error)) {
            try {
                List<object> itemsObj = JSONUtil.Deserialize(text) as List<object>;
                foreach (object obj in itemsObj) {
                    Dictionary<string, object> item = obj as Dictionary<string, object>;
                    if (item != null && item.ContainsKey("gift_id")) {
                        string giftId = item["gift_id"].ToString();
                        string fromId = item["from_id"].ToString();
                        string itemKey = item["item_key"].ToString();
                        string status = item["status"].ToString();
                        list.Add(new GiftItem(giftId, fromId, itemKey, status));
                    }
                }
            } catch (Exception e) {
                ExternalJS.LogError("ArenaAPI::_OnInventoryRecived error = " + e.Message);
                ExternalJS.LogError("ArenaAPI::_OnInventoryRecived stackTrace = " + e.StackTrace);
            }
        }

        return list;
    }

    /// <summary>
    /// Adds one converter for each non-free cat item in CatCustomizationKit and one for each help
    /// request of rooms 1 and 2. Add throws if two of these share a key.
    /// </summary>
    private void _InitFuncAppReqByGiftItem() {
        _funcAppReqByGiftItem = new Dictionary<string, Func<GiftItem, AppRequest>>();

        foreach (var pair in CatCustomizationKit.Instance) {
            CatItem item = pair.Value;
            if (!item.IsFree())
                _funcAppReqByGiftItem.Add(item.GiftInventoryKey, (giftItem) => {
                    // An open gift is shown as a sent gift and any other status as a request for
                    // one. The sender's id fills the sender name.
                    string rawType = giftItem.status == GiftStatus.Open ? "make_gift" : "ask_for_gift";
                    string fromName = giftItem.fromId;
					AppRequestData data = new AppRequestData(rawType, item.NameKey, string.Empty, fromName);
                    return new AppRequest() {
                        RequestId = giftItem.giftId,
                        FromId = giftItem.fromId,
						Data = data
                    };
                });
        }

        // Covers rooms 1 and 2 only, so help requests for other rooms find no converter and
        // GetAppRequests drops them.
        for (int i = 1; i < 3; i++) {
            // Copied into a local so each lambda keeps its own room number; a for loop variable is
            // shared by every closure that captures it.
            int numRoom = i;
            _funcAppReqByGiftItem.Add(String.Format(HELP_BONUS_LEVEL, numRoom), (giftItem) => {
                string eventData = numRoom.ToString();
                AppRequestData data = new AppRequestData("ask_for_bonus_level", string.Empty, eventData, giftItem.fromId);
                return new AppRequest() {
                    RequestId = giftItem.giftId,
                    FromId = giftItem.fromId,
                    Data = data
                };
            });
        }

    }

    /// <summary>
    /// Builds the converter table on the first call and returns null for an item key that has no
    /// converter.
    /// </summary>
    private AppRequest _GetAppReqByGiftItem(GiftItem giftItem) {
        if (_funcAppReqByGiftItem == null)
            _InitFuncAppReqByGiftItem();
        return _funcAppReqByGiftItem.ContainsKey(giftItem.itemKey) ? _funcAppReqByGiftItem[giftItem.itemKey](giftItem) : null;
    }

    
    private UserProfile[] _GetAllFriendsProfiles() {
        return null;
    }
    #endregion
}
