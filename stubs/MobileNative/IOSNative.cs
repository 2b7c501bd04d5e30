// Stand-in for the IOS Native plug-in (StoreKit billing, native pop-ups, URL schemes). No store is
// reached: the store loads, every purchase fails as cancelled by the user, and a restore finishes
// with nothing to restore. Pop-ups are only logged.
using System;
using UnityEngine;

/// <summary>The iOS plug-in's component singleton: the same as the Android plug-in's.</summary>
public class ISN_Singleton<T> : SA_Singleton<T> where T : MonoBehaviour { }

public class ISN_Error
{
    public ISN_Error(int code, string description)
    {
        Code = code;
        Description = description;
    }

    public int Code { get; private set; }
    public string Description { get; private set; }
}

public class ISN_Result
{
    public ISN_Result(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }

    public ISN_Result(ISN_Error error)
    {
        IsSucceeded = error == null;
        Error = error;
    }

    public bool IsSucceeded { get; private set; }
    public ISN_Error Error { get; private set; }
}

public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed,
}

public class IOSStoreKitResult : ISN_Result
{
    public IOSStoreKitResult(string productIdentifier, InAppPurchaseState state, ISN_Error error)
        : base(error)
    {
        ProductIdentifier = productIdentifier;
        State = state;
    }

    public string ProductIdentifier { get; private set; }
    public InAppPurchaseState State { get; private set; }
}

public class IOSStoreKitRestoreResult : ISN_Result
{
    public IOSStoreKitRestoreResult(bool isSucceeded) : base(isSucceeded) { }
}

public class IOSStoreKitVerificationResponse
{
    public int status;
    public string receipt;
    public string originalJSON;
}

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
    /// <summary>StoreKit's error code for a payment the user cancelled.</summary>
    public const int PaymentCancelled = 2;

    public static event Action<ISN_Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;
    /// <summary>No transaction is ever made, so none is verified: handlers are not kept.</summary>
    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete { add { } remove { } }

    /// <summary>Nothing is sold here, so the products are not kept.</summary>
    public void addProductId(string productId) { }

    public void loadStore()
    {
        if (OnStoreKitInitComplete != null)
            OnStoreKitInitComplete(new ISN_Result(true));
    }

    public void buyProduct(string productId)
    {
        var result = new IOSStoreKitResult(productId, InAppPurchaseState.Failed, new ISN_Error(PaymentCancelled, "Payment cancelled"));
        if (OnTransactionComplete != null)
            OnTransactionComplete(result);
    }

    /// <summary>Nothing was ever bought, so no transaction is restored; the restore succeeds.</summary>
    public void restorePurchases()
    {
        if (OnRestoreComplete != null)
            OnRestoreComplete(new IOSStoreKitRestoreResult(true));
    }
}

public static class IOSNative
{
    public static void showMessage(string title, string message, bool showPopUp)
    {
        Debug.Log("IOSNative: " + title + ": " + message);
    }
}

public class IOSSharedApplication : ISN_Singleton<IOSSharedApplication>
{
    /// <summary>No installed app answers the scheme, so the fallback URL is opened.</summary>
    public void OpenUrlScheme(string url, string fallbackUrl)
    {
        Application.OpenURL(fallbackUrl);
    }
}
