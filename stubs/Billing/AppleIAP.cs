// Stand-in for the App Store billing plug-in (AppleIAP, AppleIAPAgent and its data types): answers unpaid.
using UnityEngine;

public class AppleIAP
{
    static AppleIAP instance;

    public static AppleIAP Instance() { return instance ?? (instance = new AppleIAP()); }

    // No product list is fetched from a store, so the game falls back to its own items.
    public AppleIAPItem GetItemInfo(string productId) { return null; }

    public float GetItemPrice(string productId) { return 0f; }

    // Nothing listens for an App Store result, and nothing is ever bought.
    public void Purchase(string productId) { }

    // Nothing to restore.
    public void RestoreCompletedTransactions() { }
}

public class AppleIAPAgent : MonoBehaviour
{
    public string[] productIds = new string[0];
}

public class AppleIAPItem
{
    public string title, description, currency;
    public float price;
}

public class AppleIAPReceipt
{
    public string productId, transactionDate, transactionId, data;
    public int quantity;
}
