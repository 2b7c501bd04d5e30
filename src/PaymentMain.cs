/*
 * Acts as the central purchase hub: a lazily created singleton that persists across scene loads,
 * wraps one IPaymentManager backend, holds the product catalogue and the price table, and routes
 * purchase results back to callers. A caller starts a purchase with Purchase or PurchaseStars,
 * which registers a handler for that product and asks the backend to buy. The backend later calls
 * OnPurchase, which invokes and removes that handler; when no handler is pending, a success runs a
 * registered purchase action instead. Restored purchases arrive through OnPurchasesLoad, and the
 * backend reports readiness, prices and sale changes through OnInit, OnPricesLoad and
 * OnSalesDataUpdated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PaymentMain : MonoBehaviour 
{
    private static PaymentMain _instance;
    
    private IPaymentManager _paymentManager;
    /// <summary>
    /// Default price for each product key, kept until OnPricesLoad replaces the whole table. The
    /// "_dc5" keys hold half the price of their plain counterparts.
    /// </summary>
    private Dictionary<string, int> _prices = new Dictionary<string, int>()
    {
        {"20_stars", 99}, 
        {"50_stars", 199},
        {"140_stars", 499},
        {"300_stars", 999},
        {"1000_stars", 2499},

        {"20_stars_dc5", 49}, 
        {"50_stars_dc5", 99},
        {"140_stars_dc5", 249},
        {"300_stars_dc5", 499},
        {"1000_stars_dc5", 1249},

        {"paid_version", 99}
    };

    /// <summary>
    /// Catalogue handed to the backend's Init. FillAmount is the number of stars credited on
    /// success, and the second name is the one SteamPayments shows while a sale is active.
    /// </summary>
    private Dictionary<string, Product> _products = new Dictionary<string, Product>()
    {
        {"20_stars", new Product("20_stars", "20 stars", "40 stars", 99, 20, false, false)},
        {"50_stars", new Product("50_stars", "50 stars", "100 stars", 199, 50)},
        {"140_stars", new Product("140_stars", "140 stars", "280 stars", 499, 140, false, false)},
        {"300_stars", new Product("300_stars", "300 stars", "600 stars", 999, 300)},
        {"1000_stars", new Product("1000_stars", "1000 stars", "2000 stars", 2499, 1000, false, false)},

        {"20_stars_dc5", new Product("20_stars_dc5", "20 stars (discount 50%)", "40 stars (discount 50%)", 49, 20, true, true, false)},
        {"50_stars_dc5", new Product("50_stars_dc5", "50 stars (discount 50%)", "100 stars (discount 50%)", 99, 50, true)},
        {"140_stars_dc5", new Product("140_stars_dc5", "140 stars (discount 50%)", "280 stars (discount 50%)", 249, 140, true, true, false)},
        {"300_stars_dc5", new Product("300_stars_dc5", "300 stars (discount 50%)", "600 stars (discount 50%)", 499, 300, true)},
        {"1000_stars_dc5", new Product("1000_stars_dc5", "1000 stars (discount 50%)", "2000stars (discount 50%)", 1249, 1000, true, true, false)},

        {"paid_version", new Product("paid_version", "premium version", string.Empty, 99, 0)},
    };

    /// <summary>
    /// Product-specific effects, run when a restored purchase loads or when a purchase succeeds
    /// with no pending handler. The table is built lazily by InitPurchasesActions.
    /// </summary>
    private Dictionary<string, PurchaseAction> _purchasesActions;
    public event Action<int> StarsBalanceChangedAction;
    public event Action SalesDataUpdated;

    private bool _purchasesRestoreReady = false;
    /// <summary>
    /// Ids that were bought but have no action. While an id is listed and the backend allows
    /// consumption, a later Purchase of that id consumes it instead of buying again.
    /// </summary>
    private List<string> _unconsumedItems = new List<string>();
    /// <summary>
    /// Holds at most one pending callback per product id.
    /// </summary>
    private Dictionary<string, PurchaseEventDelegate> _handlers = new Dictionary<string, PurchaseEventDelegate>();

    public OnPurchasesReadyEventHandler PurchaseReadyAction;

    /// <summary>
    /// Created on first access: a new GameObject that survives scene loads, with a SteamPayments
    /// backend initialised with the full catalogue.
    /// </summary>
    public static PaymentMain Instance
    {
        get
        {
            if (!_instance)
            {
                GameObject go = new GameObject("PaymentMain 7698hgjdihg734gyGAAS34j834");
                _instance = go.AddComponent<PaymentMain>();
                DontDestroyOnLoad(go);
                _instance._paymentManager = new SteamPayments();
                if (_instance._paymentManager != null)
                {
                    List<Product> products = new List<Product>();
                    foreach (KeyValuePair<string, Product> pair in _instance._products)
                    {
                        products.Add(pair.Value);
                    }
                   _instance._paymentManager.Init(products); 
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Lets callers check for the singleton without creating it, since reading Instance creates it.
    /// </summary>
    public static bool InstanceIsNull()
    {
        return !_instance;
    }

    public SaleData CurrentSale
    {
        get { return _paymentManager.GetCurrentSale(); }
    }

    /// <summary>
    /// Returns a fixed list of three product keys without querying the backend.
    /// </summary>
    public List<string> GetPurchases()
    {
        List<string> purchases = new List<string>();

        purchases.Add("paid_version");
        purchases.Add("20_stars");
        purchases.Add("50_stars");
        
        return purchases;
    }

    /// <summary>
    /// Returns false when the key is missing from the current table. After OnPricesLoad, that table
    /// holds only the keys from the loaded JSON.
    /// </summary>
    public bool TryGetPriceValue(string key, out int value)
    {
        return _prices.TryGetValue(key, out value);
    }

    public bool IsPurchasesRestoreReady()
    {
        return _purchasesRestoreReady;
    }

    /// <summary>
    /// Called when the backend is ready. It marks restore as available and raises
    /// PurchaseReadyAction with this object as source and null event args, which is what reveals
    /// the restore button.
    /// </summary>
    public void OnInit()
    {
        _purchasesRestoreReady = true;
        if (PurchaseReadyAction != null)
        {
            PurchaseReadyAction(this, null);
        }
    }

    /// <summary>
    /// Rebuilds the action table. The "paid_version" action upgrades progress only while the game
    /// is still the free version and returns whether it did, so a repeated restore changes nothing.
    /// </summary>
    public void InitPurchasesActions()
    {
        _purchasesActions = new Dictionary<string, PurchaseAction>();

        _purchasesActions.Add("paid_version", () =>
        {
            if (ProgressUtil.Instance.IsFreeVersion())
            {
                ProgressUtil.Instance.UpdateToPaidVersion();
                ProgressUtil.Instance.CheckForPaidVersionBonus();
                return true;
            }
            return false;
        });
    }

    public void InvokeStarsBalanceChangedAction(int fillAmount = 0)
    {
        if (StarsBalanceChangedAction != null)
        {
            StarsBalanceChangedAction(fillAmount);
        }
    }

    public bool NeedConsume(string key)
    {
        return false;
    }

    /// <summary>
    /// Clears the ready flag before calling the backend, so IsPurchasesRestoreReady reports false
    /// until OnInit sets it again.
    /// </summary>
    public void RestorePurchases()
    {
        _purchasesRestoreReady = false;
		_paymentManager.RestorePurchases();
        if (GoogleAnalyticsWrapper.instance)
        {
            GoogleAnalyticsWrapper.instance.LogEvent("purchases", "restore purchases", string.Empty, 0);
        }
    }

    public void PurchaseStars(string purchaseId, PurchaseEventDelegate eventDelegate, Discount discount = null)
    {
        // The star count is read from the undiscounted product before the discount swaps the id.
        // So a discount changes which key is bought but not the stars, e.g. "20_stars" always
        // yields 20. An unknown id throws here.
        int fillAmount = GetProductInfo(purchaseId).FillAmount;
        if (discount != null)
        {
            purchaseId = discount.GetModifiedPurchaseKey(purchaseId);
        }
        // On success, the backend credits the stars and the discount is marked used. The caller's
        // delegate then runs for either outcome, and the star count is passed on as the quantity.
        Purchase(purchaseId, (id, success, quantity) =>
        {
            if (success)
            {
                _paymentManager.FillBalance(fillAmount);
                if (discount != null)
                {
                    discount.Use();
                }
            }

            if (eventDelegate != null)
            {
                eventDelegate(id, success, quantity);
            }

        }, fillAmount);
    }

	public void Purchase(string purchaseId, PurchaseEventDelegate eventDelegate, int quantity = 1)
    {
        // With a NoPayments backend, the request is dropped and eventDelegate is never called.
        if (_paymentManager is NoPayments)
        {
            return;
        }

        // A repeat request with the same delegate is ignored while it is pending. A different
        // delegate replaces the pending one, which will then never be called.
        if (_handlers.ContainsKey(purchaseId))
        {
			if (_handlers[purchaseId] == eventDelegate)
            {
                return;
            }
            else
            {
                _handlers.Remove(purchaseId);
            }
        }
        
        _handlers.Add(purchaseId, eventDelegate);

		GUILog.AddLine("inapp", "purchase item " + purchaseId);
		Debug.Log("PURCHASE ITEM " + purchaseId);

        // Consumption path: an id left unconsumed by an earlier purchase that had no action is
        // consumed instead of bought, when the backend allows it.
        if (_paymentManager.IsConsumedItemsEnabled() && _unconsumedItems.Contains(purchaseId))
        {
            _unconsumedItems.Remove(purchaseId);
            _paymentManager.Consume(purchaseId);
        }
        else
        {
			_paymentManager.Purchase(purchaseId);	
        }

        if (GoogleAnalyticsWrapper.instance)
        {
            GoogleAnalyticsWrapper.instance.LogEvent("purchases", "purchase", purchaseId, 0);
        }
    }

	public void OnPurchase(string purchaseId, bool onSuccess, int quantity = 1)
    {
        // With a pending handler, the result goes to that handler. Otherwise only a success
        // matters: it runs the product's action and does not record the id as unconsumed.
        if (_handlers.ContainsKey(purchaseId))
        {
            PurchaseEventDelegate eventDelegate = _handlers[purchaseId];
            if (eventDelegate != null)
            {
				eventDelegate(purchaseId, onSuccess, quantity);
                _handlers.Remove(purchaseId);
            }
            if (GoogleAnalyticsWrapper.instance)
            {
                GoogleAnalyticsWrapper.instance.LogEvent("purchases", onSuccess ? "purchase success" : "purchase failed", purchaseId, 0);
            }
        }
        else if (onSuccess)
        {
            _ProccessPurchaseAction(purchaseId, false);
        }
    }

    public void OnPurchasesLoad(List<string> purchases)
    {
        if (_purchasesActions == null)
        {
            InitPurchasesActions();
        }

        // Each restored id runs its action or, when it has none, is recorded as unconsumed.
        // Duplicate ids in the list are recorded only once.
        purchases.ForEach(x => _ProccessPurchaseAction(x));
    }
    
    /// <summary>
    /// Replaces the price table only when the result parses to a JSON object. Each value is parsed
    /// through its string form, and entries that fail are logged and skipped, e.g.
    /// {"a":"199","b":"x"} keeps only a=199.
    /// </summary>
    public void OnPricesLoad(string result)
    {
        Dictionary<string, object> json = JSONUtil.Deserialize(result) as Dictionary<string, object>;
        if (json != null)
        {
            _prices = new Dictionary<string, int>();
            foreach (KeyValuePair<string, object> pair in json)
            {
                try
                {
                    int price = int.Parse(pair.Value.ToString());
                    _prices.Add(pair.Key, price);
                }
                catch (Exception exc)
                {
                    Debug.Log("PaymentMain::OnCostsLoad : " + exc.Message);
                }            
            }
        }
    }

    public void OnSalesDataUpdated()
    {
        if (SalesDataUpdated != null)
        {
            SalesDataUpdated();
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a key outside the catalogue.
    /// </summary>
    public Product GetProductInfo(string productKey)
    {
        return _products[productKey];
    }

    public string GetWaitingTextKey()
    {
        return _paymentManager.GetWaitingTextKey();
    }

    /// <summary>
    /// OnPurchase passes needConsume as false for successes that had no pending handler, so those
    /// ids are never recorded as unconsumed.
    /// </summary>
    private void _ProccessPurchaseAction(string purchaseId, bool needConsume = true)
    {
        if (_purchasesActions == null)
        {
            InitPurchasesActions();
        }

        if (_purchasesActions.ContainsKey(purchaseId))
        {
            _purchasesActions[purchaseId].Invoke();
        }
        else if (needConsume && !_unconsumedItems.Contains(purchaseId))
        {
            _unconsumedItems.Add(purchaseId);
        }
    }
}
