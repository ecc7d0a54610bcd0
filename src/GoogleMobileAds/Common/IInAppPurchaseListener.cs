using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// This client handles the actions when an in-app purchase event happens
    /// </summary>
    interface IInAppPurchaseListener
    {
        /// <summary>
        /// Handles when an in-app purchase event finishes
        /// This is the listener that should be invoked when an in-app purchase
        /// event finishes natively. 
        /// </summary>
        /// <param name="result">result whether the purchase was successful.</param>
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Handles when a purchased item needs to be verified
        /// This is the listener that should be invoked when an in-app purchase
        /// needs to be verified. 
        /// </summary>
        /// <param name="sku">the item's product id.</param>
        /// <returns>result if the purchase is valid.</returns>
        bool FireIsValidPurchase(string sku);
   }
}
