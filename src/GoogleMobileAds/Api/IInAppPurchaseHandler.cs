namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Encapsulates an in-app Billing purchase date;
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// The Android Public Key.
        /// </summary>
        string AndroidPublicKey { get; }

        /// <summary>
        /// Handles the event when an in-app purchase finishes. 
        /// </summary>
        /// <param name="result">the result of the purchase.</param>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Called when the library needs to know if a purchased item is valid.
        /// </summary>
        /// <param name="sku">the item's SKU</param>
        /// <returns>true if the item is valid</returns>
        bool IsValidPurchase(string sku);
    }
}
