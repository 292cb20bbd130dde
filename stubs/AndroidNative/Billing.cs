// Stand-in for the Android native plugin's in-app billing (a store that cannot be had here). It
// answers unpaid: the products are those the code adds, with no price; setup and product retrieval
// succeed with nothing purchased; a purchase fails as not paid. Only tests may mark a product as
// paid (paidProducts, empty by default); then a purchase succeeds and the product is purchased.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public string SKU;
    public string orderId;
    public string originalJson;
    public string signature;
}

public class BillingResult
{
    public bool isSuccess;
    public string message = "";
    public GooglePurchaseTemplate purchase;
}

public class GoogleProductTemplate
{
    public string LocalizedPrice = "";
}

public class AndroidInventory
{
    internal Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
    public GoogleProductTemplate GetProductDetails(string sku) => products.TryGetValue(sku, out var p) ? p : null;
    public bool IsProductPurchased(string sku) => AndroidInAppPurchaseManager.paidProducts.Contains(sku);
}

public class AndroidInAppPurchaseManager
{
    static AndroidInAppPurchaseManager manager;
    static int orders;
    public static AndroidInAppPurchaseManager instance => manager ?? (manager = new AndroidInAppPurchaseManager());
    public static AndroidInAppPurchaseManager Instance => instance;
    /// <summary>For tests only: the products that the store takes as paid. Empty: nothing is paid.</summary>
    public static HashSet<string> paidProducts = new HashSet<string>();
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    public AndroidInventory inventory = new AndroidInventory();
    public AndroidInventory Inventory => inventory;

    public void addProduct(string sku) => inventory.products[sku] = new GoogleProductTemplate();
    public void loadStore() => ActionBillingSetupFinished?.Invoke(new BillingResult { isSuccess = true });
    public void retrieveProducDetails() => ActionRetrieveProducsFinished?.Invoke(new BillingResult { isSuccess = true });

    public void Purchase(string sku)
    {
        if (!paidProducts.Contains(sku))
        {
            Debug.Log("[Billing] purchase of " + sku + " failed: not paid");
            ActionProductPurchased?.Invoke(new BillingResult { isSuccess = false, message = "not paid" });
            return;
        }
        string order = "order-" + (++orders);
        Debug.Log("[Billing] purchased " + sku + ", " + order);
        ActionProductPurchased?.Invoke(new BillingResult
        {
            isSuccess = true,
            purchase = new GooglePurchaseTemplate
            {
                SKU = sku, orderId = order, signature = "signature-" + order,
                originalJson = "{\"productId\":\"" + sku + "\",\"orderId\":\"" + order + "\",\"purchaseState\":0}"
            }
        });
    }
}
