// Stand-in for the Google Mobile Ads plug-in (BannerView, InterstitialAd, AdRequest, AdSize): ads load and close, nothing is shown.
using System;

namespace GoogleMobileAds.Api
{
    // AdPosition and Gender live in the game's src/GoogleMobileAds, which this library cannot see,
    // so they are taken as System.Enum.
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize Leaderboard = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) { return this; }
            public Builder SetGender(Enum gender) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> AdLoaded, AdOpened;
        public bool IsLoaded { get; private set; }
        public bool IsShown { get; private set; }

        public BannerView(string adUnitId, AdSize size, Enum position) { }

        public void LoadAd(AdRequest request)
        {
            IsLoaded = true;
            if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
        }

        public void Show() { IsShown = true; }
        public void Hide() { IsShown = false; }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        // Opens and is closed at once (nothing is drawn); a shown interstitial is used up.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            if (AdOpened != null) AdOpened(this, EventArgs.Empty);
            if (AdClosed != null) AdClosed(this, EventArgs.Empty);
        }
    }
}
