// Stand-in for the Android Native plug-in (Google Play billing and native pop-ups). No store is
// reached: setup finishes, the inventory holds no purchase, every purchase comes back cancelled
// by the user and every consume fails as not owned. As from the plug-in's Java side, each answer
// comes on the next frame. Pop-ups are only logged.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A component singleton on its own kept game object, made on first use.</summary>
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public static T instance { get { return Instance; } }
}

public enum GooglePurchaseState
{
    PURCHASED,
    CANCELED,
    REFUNDED,
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public GooglePurchaseState state;
}

public class AndroidInventory
{
    public readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; private set; }
    public bool isSuccess { get { return response == BILLING_RESPONSE_RESULT_OK; } }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    readonly AndroidInventory _inventory = new AndroidInventory();
    readonly List<Action> _answers = new List<Action>();

    public AndroidInventory inventory { get { return _inventory; } }

    /// <summary>Nothing is sold here, so the products are not kept.</summary>
    public void addProduct(string SKU) { }

    public void loadStore(string base64EncodedPublicKey)
    {
        Raise(() => ActionBillingSetupFinished, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Setup successful."));
    }

    public void retrieveProducDetails()
    {
        Raise(() => ActionRetrieveProducsFinished, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Inventory refresh done."));
    }

    public void purchase(string SKU)
    {
        var template = new GooglePurchaseTemplate { SKU = SKU, state = GooglePurchaseState.CANCELED };
        Raise(() => ActionProductPurchased, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_USER_CANCELED, "User canceled.", template));
    }

    public void consume(string SKU)
    {
        var template = new GooglePurchaseTemplate { SKU = SKU, state = GooglePurchaseState.CANCELED };
        Raise(() => ActionProductConsumed, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "Item not owned.", template));
    }

    /// <summary>Answers on the next frame, to whoever listens to the event then.</summary>
    void Raise(Func<Action<BillingResult>> listeners, BillingResult result)
    {
        _answers.Add(() => { var action = listeners(); if (action != null) action(result); });
    }

    void Update()
    {
        var answers = _answers.ToArray();
        _answers.Clear();
        foreach (var answer in answers)
            answer();
    }
}

/// <summary>A native message box; the stand-in logs it.</summary>
public class AndroidMessage
{
    public string title { get; private set; }
    public string message { get; private set; }

    public static AndroidMessage Create(string title, string message, bool showPopUp)
    {
        Debug.Log("AndroidMessage: " + title + ": " + message);
        return new AndroidMessage { title = title, message = message };
    }
}

/// <summary>A native yes/no dialog; the stand-in logs it and nobody answers it.</summary>
public class AndroidDialog
{
    public string title { get; private set; }
    public string message { get; private set; }

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        Debug.Log("AndroidDialog: " + title + ": " + message + " [" + yes + "/" + no + "]");
        return new AndroidDialog { title = title, message = message };
    }
}
