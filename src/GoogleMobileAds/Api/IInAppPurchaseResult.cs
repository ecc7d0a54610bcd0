namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents an in-app purchase result.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Tells the library to finish the current purchase.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Returns the purchase's product id (sku).
        /// Needed for verifying a purchase.
        /// </summary>
        string ProductId { get; }
    }
}
