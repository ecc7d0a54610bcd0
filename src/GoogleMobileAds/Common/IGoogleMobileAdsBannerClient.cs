using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// This client handles the actions of a BannerView.
    /// </summary>
    interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Create a banner view.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
        
        /// <summary>
        /// Load a Banner with a Request
        /// </summary>
        /// <param name="request"> A request to get an Ad for a Banner. </param>
        void LoadAd(AdRequest request);
        
        /// <summary>
        /// Show a banner view.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        /// Hide a banner view.
        /// </summary>
        void HideBannerView();

        /// <summary>
        /// Destroy a banner view.
        /// </summary>
        void DestroyBannerView();
    }
}
