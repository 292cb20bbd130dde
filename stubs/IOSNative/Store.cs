// Stand-in for the iOS native plugin's StoreKit purchases (a store that cannot be had here). It
// answers unpaid, from the same paid set as the Android stand-in (AndroidInAppPurchaseManager.
// paidProducts, for tests only): the store loads the products the code adds, with no price; a
// restore completes on the next frame, delivering only paid products as Restored.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class ISN_Error
{
    public string Description = "";
}

public class ISN_Result
{
    public bool IsSucceeded;
    public ISN_Error Error = new ISN_Error();
}

public class IOSStoreKitResult : ISN_Result
{
    public InAppPurchaseState State;
    public string ProductIdentifier;
    public string TransactionIdentifier;
    public string Receipt;
}

public class IOSStoreKitRestoreResult : ISN_Result { }

public class IOSStoreKitVerificationResponse
{
    public int status;
}

public class IOSProductTemplate
{
    public string Id;
    public bool IsAvaliable;
    public string LocalizedPrice = "";
}

public class ISN_Singleton<T> where T : class
{
    public static T instance => (T)typeof(T).GetProperty("Instance").GetValue(null);
}

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
    static IOSInAppPurchaseManager manager;
    public static IOSInAppPurchaseManager Instance => manager ?? (manager = new IOSInAppPurchaseManager());
    public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete;
    public static event Action<ISN_Result> OnStoreKitInitComplete;
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

    public List<IOSProductTemplate> Products = new List<IOSProductTemplate>();

    public void AddProductId(string id) => Products.Add(new IOSProductTemplate { Id = id });

    public void LoadStore()
    {
        foreach (var p in Products) p.IsAvaliable = true;
        OnStoreKitInitComplete?.Invoke(new ISN_Result { IsSucceeded = true });
    }

    public void RestorePurchases() => Engine.Later(() =>
    {
        foreach (var p in Products.Where(p => AndroidInAppPurchaseManager.paidProducts.Contains(p.Id)).ToList())
            OnTransactionComplete?.Invoke(new IOSStoreKitResult { IsSucceeded = true, State = InAppPurchaseState.Restored, ProductIdentifier = p.Id });
        Debug.Log("[StoreKit] restore completed");
        OnRestoreComplete?.Invoke(new IOSStoreKitRestoreResult { IsSucceeded = true });
    });
}

public static class IOSNativeUtility
{
    public static void ShowPreloader() => Debug.Log("[iOS] preloader shown");
    public static void HidePreloader() => Debug.Log("[iOS] preloader hidden");
}

public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message) => Debug.Log("[iOS] popup: " + title + ": " + message);
}

public enum IOSDialogResult { RATED, REMIND, DECLINED }

/// <summary>The iOS app events are never raised on this device.</summary>
public class IOSNativeAppEvents
{
    static IOSNativeAppEvents events;
    public static IOSNativeAppEvents Instance => events ?? (events = new IOSNativeAppEvents());
    public static event Action OnApplicationDidReceiveMemoryWarning;
    public static event Action OnApplicationDidBecomeActive;
    public static event Action OnApplicationWillResignActive;
    public void Subscribe() { }
}

/// <summary>The device is not iOS: it has no iOS advertising id.</summary>
public static class ncGetIDWrapper
{
    public static string GetIosAdId() => null;
}
