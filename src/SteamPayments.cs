/*
 * Steam backend for PaymentMain. Purchases go through Steam microtransactions created via
 * ArenaConnect, and stars are delivered through a "stars_f" inventory item that is then moved into
 * the player's star balance. Purchase finds the matching inventory pack, creates an order and
 * records its product; Steam's authorization callback then has the server confirm the order and
 * reports the result to PaymentMain.OnPurchase. FillBalance and the restore path both empty the
 * inventory item into the balance. On the Steam beta branch named "test", purchases succeed at
 * once and stars are added directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Steamworks;
using UnityEngine;

public class SteamPayments : IPaymentManager
{
    private const string STEAM_TEST_BRANCH_NAME = "test";

    /// <summary>
    /// Maps each order id, as decimal text, to its product id while the order awaits Steam's
    /// authorization callback.
    /// </summary>
    private Dictionary<string, string> _purchases = new Dictionary<string, string>();

    /// <summary>
    /// Held in a field so the callback registration stays referenced.
    /// </summary>
    private Callback<MicroTxnAuthorizationResponse_t> _microTxnAuthResponceCallback;
    private bool _purchasesRestored = false;
    private int _starsInventoryId;
    private Dictionary<string, InventoryItemPack> _inventoryPacks;
    /// <summary>
    /// Fallback product for authorization responses whose order id was not recorded. Only the
    /// latest Purchase is kept.
    /// </summary>
    private string _currentProductId;
    private SaleData _saleData;
    private bool _testPayments;
    
    
    public SteamPayments()
    {
        
    }

    public void Init(List<Product> products)
    {
        _microTxnAuthResponceCallback = Callback<MicroTxnAuthorizationResponse_t>.Create(_OnMicroTxnAuthResponse);
        _UpdateSalesData();

        // Restores now if the inventory is ready. Otherwise it waits for a social event, and the
        // handler restores only once and only when logged in to the arena.
        if (ProgressUtil.Instance.Inventory.IsReady())
        {
            _RestorePurchases();
        }
        else
        {
            SocialMain.Instance.SocialAction += _RestorePurchases;
        }

        string betaName;
        // Reads at most 16 characters of the beta name. _testPayments stays false when no beta
        // branch is active.
        if (SteamApps.GetCurrentBetaName(out betaName, 16))
        {
            _testPayments = STEAM_TEST_BRANCH_NAME.Equals(betaName);
        }
    }

    public void Purchase(string productId)
    {
        // Test branch: success is reported immediately and no Steam order is created.
        if (_testPayments)
        {
            PaymentMain.Instance.OnPurchase(productId, true);
            return;
        }

        _currentProductId = productId;

        _GetInventoryPack(productId, () =>
        {
            Product product = PaymentMain.Instance.GetProductInfo(productId);

            int fillAmount = product.FillAmount;
            if (_saleData != null)
            {
                // A sale multiplies the stars, e.g. 140 stars with a multiplier of 2 looks up the
                // 280-star pack.
                fillAmount *= _saleData.StarsMultiplier;
            }

            string description = _saleData != null ? product.NameSale : product.Name;

            // Must match the key format of the pack table: item id, quantity, and price divided by
            // 100 with two decimals. For example, item 7 with 280 stars at price 499 gives
            // "7_280_4.99". The decimal separator follows the current culture. A missing key makes
            // the next lookup throw.
            string key = _GetSteamPaymentKey(_starsInventoryId, fillAmount, (product.Price * 0.01f).ToString("F2"));

            InventoryItemPack pack = _inventoryPacks[key];

            // A null order id records nothing, and no result reaches PaymentMain from this call.
            ArenaConnect.Instance.CreateSteamMicroTxn(pack.Id, description, orderId =>
            {
                if (orderId != null)
                {
                    Debug.Log("Purchase add order id = " + orderId + " ; prodictId = " + productId);
                    _purchases.Add(orderId, productId);
                }
            });
        });
    }

    public bool IsConsumedItemsEnabled()
    {
        return false;
    }

    public void Consume(string productId)
    {
    }

    public void RestorePurchases()
    {

    }

    /// <summary>
    /// Outside the test branch the amount is ignored, because the stars come from whatever the
    /// inventory item holds.
    /// </summary>
    public void FillBalance(int fillAmount)
    {
        if (_testPayments)
        {
            ProgressUtil.Instance.AddStarsBalance(fillAmount, true);
            return;
        }

        _ProcessPurchases();
    }

    public string GetWaitingTextKey()
    {
        return null;
    }

    public SaleData GetCurrentSale()
    {
        return _saleData;
    }

    private void _OnMicroTxnAuthResponse(MicroTxnAuthorizationResponse_t param)
    {
        Debug.Log(string.Format("_OnMicroTxnAuthResponse m_bAuthorized = {0}, m_ulOrderID = {1}", param.m_bAuthorized, param.m_ulOrderID));
        // Matches the response to a recorded order. If no order matches, it assumes the response
        // belongs to the most recent Purchase.
        string orderId = param.m_ulOrderID.ToString();

        string productId;
        if (_purchases.TryGetValue(orderId, out productId))
        {
            Debug.Log("_OnMicroTxnAuthResponse orderId = " + orderId + " ; productId = " + productId);
            _purchases.Remove(orderId);
        }
        else
        {
            productId = _currentProductId;
        }

        // Authorized orders are confirmed with the server, whose answer becomes the result.
        // Refusals are reported as failures at once.
        if (param.m_bAuthorized != 0)
        {
            ArenaConnect.Instance.SendSteamMicroTxnRequest(param.m_ulOrderID, param.m_bAuthorized != 0, x => _OnPurchase(productId, x));
        }
        else
        {
            _OnPurchase(productId, false);
        }
    }

    private void _OnPurchase(string productId, bool res)
    {
        PaymentMain.Instance.OnPurchase(productId ?? _currentProductId, res);
    }

    private void _RestorePurchases(object sender, SocialEventArgs e)
    {
        if (ArenaConnect.Instance.IsLoggedIn && !_purchasesRestored)
        {
            _RestorePurchases();
        }
    }

    private void _RestorePurchases()
    {
        // The flag is set before processing, so later social events do not restore again.
        _purchasesRestored = true;
        _ProcessPurchases();
    }

    private void _ProcessPurchases()
    {
        IInventory inventory = ProgressUtil.Instance.Inventory;

        // If the read succeeds with a positive count, the whole count is subtracted from the
        // inventory, and the balance is credited only after that subtraction succeeds. For
        // example, 50 stars in the inventory become a -50 inventory change and +50 on the balance.
        inventory.GetInventoryItem("stars_f", (quantity, success) =>
        {
            if (success && quantity > 0)
            {
                InventoryItemPurchase iip = new InventoryItemPurchase();
                iip.id = "stars_f";
                iip.quantity = -quantity;

                inventory.AddInventoryItem(new List<InventoryItemPurchase>() { iip }, res =>
                {
                    if (res)
                    {
                        ProgressUtil.Instance.AddStarsBalance(quantity, true);
                    }
                });
            }
        });

    }

    private void _GetInventoryPack(string purchaseId, Action cb)
    {
        // The pack table is loaded once and cached. Loading it needs an arena login; when logged
        // out, cb is not called, so the purchase does not start.
        if (_inventoryPacks == null)
        {
            if (ArenaConnect.Instance.IsLoggedIn)
            {
                ArenaConnect.Instance.GetInventoryItemIdByKey("stars_f", id =>
                {
                    _starsInventoryId = id;
                    ArenaConnect.Instance.GetInventoryItemPacks(iips =>
                    {
                        // Keeps only packs of the stars item, keyed the same way Purchase builds
                        // its lookup key. ToDictionary throws if two packs share a key.
                        _inventoryPacks = iips.Where(x => x.InventoryItemId == _starsInventoryId).ToDictionary(x => _GetSteamPaymentKey(x.InventoryItemId, x.Quantity, x.Price), y => y);
                        cb();
                    });
                });
            }
        }
        else
        {
            cb();
        }
    }

    private void _UpdateSalesData()
    {
        ArenaConnect.Instance.GetAppGameData("steam_sales", res =>
        {
            Dictionary<string, object> saleData = res as Dictionary<string, object>;
            if (saleData != null && saleData.ContainsKey("stars_multiplier"))
            {
                // The cast expects the value boxed as a long, which is then narrowed to int.
                long starsMultiplier = (long)saleData["stars_multiplier"];
                _saleData = new SaleData((int)starsMultiplier);
                PaymentMain.Instance.OnSalesDataUpdated();
            }
        });
    }

    private string _GetSteamPaymentKey(int itemId, int quantity, string price)
    {
        return string.Format("{0}_{1}_{2}", itemId, quantity, price);
    }
}
