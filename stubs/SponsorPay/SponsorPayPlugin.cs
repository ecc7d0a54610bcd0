// Stand-in for the SponsorPay (Fyber) plug-in: no offers, no videos, no interstitials, and the currency server answers a delta of 0.
using System;
using UnityEngine;

namespace SponsorPay
{
    // The handler delegates live in the game's src/SponsorPay, which this library cannot see, so the
    // events use Action types of the same shape.
    public class SponsorPayPlugin
    {
        const string NoTransactionId = "NO_TRANSACTION";

        public event Action<double, string> OnDeltaOfCoinsReceived;
        public event Action<RequestError> OnDeltaOfCoinsRequestFailed;
        public event Action<bool> OnBrandEngageRequestResponseReceived, OnInterstitialRequestResponseReceived;
        public event Action<string> OnBrandEngageRequestErrorReceived, OnInterstitialRequestErrorReceived, OnNativeExceptionReceived,
            OnOfferWallResultReceived, OnBrandEngageResultReceived;

        public void Start(string appId, string userId, string securityToken) { }
        public void EnableLogging(bool enable) { }
        public void ShowBrandEngageRewardNotification(bool show) { }
        public void ShowVCSNotifications(bool show) { }

        // No new coins since the last (never made) transaction.
        public void RequestNewCoins(string currencyName)
        {
            if (OnDeltaOfCoinsReceived != null) OnDeltaOfCoinsReceived(0, NoTransactionId);
        }

        public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
        {
            if (OnBrandEngageRequestResponseReceived != null) OnBrandEngageRequestResponseReceived(false);
        }

        // No video to play: the engagement ends with an error at once.
        public void StartBrandEngage()
        {
            if (OnBrandEngageResultReceived != null) OnBrandEngageResultReceived("ERROR");
        }

        public void RequestInterstitialAds()
        {
            if (OnInterstitialRequestResponseReceived != null) OnInterstitialRequestResponseReceived(false);
        }

        public void ShowInterstitialAd() { }

        // "0": the offer wall was not launched.
        public void LaunchOfferWall(string currencyName)
        {
            if (OnOfferWallResultReceived != null) OnOfferWallResultReceived("0");
        }
    }

    public class SponsorPayPluginMonoBehaviour : MonoBehaviour
    {
        static SponsorPayPlugin plugin;

        public static SponsorPayPlugin PluginInstance { get { return plugin ?? (plugin = new SponsorPayPlugin()); } }
    }

    public class RequestError
    {
        public string Type, Code, Message;

        public override string ToString() { return "Type: " + Type + ", Code: " + Code + ", Message: " + Message; }
    }

    public class SuccessfulCurrencyResponse { }
}
