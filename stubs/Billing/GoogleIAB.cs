// Stand-in for the Google Play billing plug-in (GoogleIAB, GoogleIABAgent and its data types): answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
    public enum PurchaseOutcome { Cancelled, Failed, Succeeded }

    // Only a test sets this; every purchase is cancelled otherwise.
    public static PurchaseOutcome TestPurchaseOutcome = PurchaseOutcome.Cancelled;

    static GoogleIAB instance;
    static GoogleIABAgent agent;
    readonly Dictionary<string, GoogleIABItem> items = new Dictionary<string, GoogleIABItem>();

    // The agent (found in the scene or made here) starts billing and lists the products on its Start.
    public static GoogleIAB Instance()
    {
        if (instance == null) instance = new GoogleIAB();
        if (agent == null)
        {
            agent = UnityEngine.Object.FindObjectOfType<GoogleIABAgent>();
            if (agent == null)
            {
                var go = new GameObject("GoogleIABAgent");
                UnityEngine.Object.DontDestroyOnLoad(go);
                agent = go.AddComponent<GoogleIABAgent>();
            }
        }
        return instance;
    }

    internal void Query(string[] skus, string type)
    {
        if (skus == null) return;
        // Every product asked for gets the same fixed price 0.99 in "€", with its SKU as title and
        // description, whereas the plug-in takes these from the Play store listing.
        foreach (var sku in skus)
            items[sku] = new GoogleIABItem { title = sku, description = sku, type = type, price = 0.99f, currency = "€" };
    }

    public GoogleIABItem GetItemInfo(string productId)
    {
        GoogleIABItem item;
        return items.TryGetValue(productId, out item) ? item : null;
    }

    // In cents.
    public int GetItemPrice(string productId)
    {
        var item = GetItemInfo(productId);
        return item == null ? 0 : (int)Math.Round(item.price * 100);
    }

    /// <summary>
    /// No store dialog opens here: TestPurchaseOutcome decides the result, and its event is raised
    /// at once within this call, whereas the plug-in reports only after the Play purchase flow
    /// ends.
    /// </summary>
    public void Purchase(string productId)
    {
        switch (TestPurchaseOutcome)
        {
            case PurchaseOutcome.Succeeded:
                string json = "{\"productId\":\"" + productId + "\",\"purchaseState\":0}";
                GoogleIABAgent.RaisePurchaseCompleted(new GoogleIABReceipt
                {
                    sku = productId, purchaseState = "0", orderId = "TEST." + productId, purchaseToken = "test",
                    purchaseTime = DateTime.UtcNow.Ticks.ToString(), packageName = Application.bundleIdentifier,
                    originalJson = json, developerPayload = string.Empty, data = json
                });
                break;
            case PurchaseOutcome.Failed:
                GoogleIABAgent.RaisePurchaseFailed(productId, "BILLING_RESPONSE_RESULT_ERROR");
                break;
            default:
                GoogleIABAgent.RaisePurchaseCancelled(productId);
                break;
        }
    }

    // Nothing is owned, so nothing can be consumed.
    public void Consume(string productId) { GoogleIABAgent.RaiseItemFailedToConsume(productId); }

    /// <summary>
    /// This returns null even after a test purchase succeeds, whereas the plug-in gives the info of
    /// an owned product.
    /// </summary>
    public GoogleIABPurchaseInfo GetPurchaseInfo(string productId) { return null; }
}

public class GoogleIABAgent : MonoBehaviour
{
    public string[] consumableProductSkus = new string[0];
    public string[] nonconsumableProductSkus = new string[0];
    public string[] subscriptionProductSkus = new string[0];

    public static event Action<bool, string> OnBillingSupported, OnSubscriptionSupported;
    public static event Action OnItemDataReady;
    public static event Action<string> OnItemDataFailed, OnOwnedItemReported, OnPurchaseCancelled, OnItemAlreadyOwned,
        OnPurchaseCancelledByGoogle, OnItemConsumed, OnItemFailedToConsume, OnReceiptPosted, OnFailedToPostReceipt;
    public static event Action<GoogleIABReceipt> OnPurchaseCompleted;
    public static event Action<string, string> OnPurchaseFailed;

    // Billing starts, the asked-for products are listed, and no owned item is reported.
    void Start()
    {
        var iab = GoogleIAB.Instance();
        iab.Query(consumableProductSkus, "consumable");
        iab.Query(nonconsumableProductSkus, "non-consumable");
        iab.Query(subscriptionProductSkus, "subscription");
        if (OnBillingSupported != null) OnBillingSupported(true, "0");
        if (OnSubscriptionSupported != null) OnSubscriptionSupported(true, "0");
        if (OnItemDataReady != null) OnItemDataReady();
    }

    internal static void RaisePurchaseCompleted(GoogleIABReceipt receipt) { if (OnPurchaseCompleted != null) OnPurchaseCompleted(receipt); }
    internal static void RaisePurchaseFailed(string sku, string error) { if (OnPurchaseFailed != null) OnPurchaseFailed(sku, error); }
    internal static void RaisePurchaseCancelled(string sku) { if (OnPurchaseCancelled != null) OnPurchaseCancelled(sku); }
    internal static void RaiseItemFailedToConsume(string sku) { if (OnItemFailedToConsume != null) OnItemFailedToConsume(sku); }
}

public class GoogleIABItem
{
    public string title, description, type, currency;
    public float price;
}

public class GoogleIABReceipt
{
    public string sku, purchaseTime, orderId, purchaseToken, purchaseState, packageName, originalJson, developerPayload, data;
}

public class GoogleIABPurchaseInfo { }
