/*
 * Creates top and bottom AdMob banners in Awake, sized by a tablet check, and loads or shows them
 * and an interstitial according to flags on LaunchController.Instance.Ads. Interstitial events
 * mute sound while the ad is open and restore it afterwards unless it was already muted. They also
 * log analytics events. Closing an interstitial immediately requests the next one.
 */
using System;
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class GoogleMobileAdsController : MonoBehaviour {
	public static GoogleMobileAdsController Instance;
	public BannerView BannerViewTop;
	public BannerView BannerViewBottom;
	InterstitialAd interstitial;
	/// <summary>
	/// Mute state captured when the interstitial opens, so closing or leaving it does not unmute
	/// sound the player had muted.
	/// </summary>
	bool isMuted=false;
	/// <summary>
	/// LaunchController.Instance must already be set when this runs, since its ad flags are read
	/// here.
	/// </summary>
	void Awake ()
	{
		Instance=this;
		string id="BANNER_AD_UNIT_ID";
		if(Helpers.IsTablet ())
        {
			BannerViewTop=new BannerView(id,AdSize.Leaderboard,AdPosition.Top);
			BannerViewBottom=new BannerView(id,AdSize.Leaderboard,AdPosition.Bottom);
        }else{
			BannerViewTop=new BannerView(id,AdSize.Banner,AdPosition.Top);
			BannerViewBottom=new BannerView(id,AdSize.Banner,AdPosition.Bottom);
        }
		BannerViewTop.AdOpened += HandleAdOpened;
		BannerViewBottom.AdOpened += HandleAdOpened;
		// Both banners start hidden; the top one is shown only for the launcher flag, and the
		// bottom one is loaded only through RequestBottomBanner.
		BannerViewTop.Hide ();
		BannerViewBottom.Hide ();
		if(LaunchController.Instance.Ads.ShowLevelUpInterstitial || LaunchController.Instance.Ads.ShowTimebreakerInterstitial || LaunchController.Instance.Ads.ShowInterstitialForLovooMale)
		{
			RequestInterstitial();
		}
		if (LaunchController.Instance.Ads.ShowDashboardTopBanner || LaunchController.Instance.Ads.ShowLauncherTopBanner)
        {
			BannerViewTop.LoadAd(createAdRequest());
		}
		if (LaunchController.Instance.Ads.ShowLauncherTopBanner)
        {
			BannerViewTop.Show();
		}
	}


	public void RequestBottomBanner()
	{
		BannerViewBottom.LoadAd(createAdRequest());
	}

	public void RequestInterstitial()
	{
		string id="INTERSTITIAL_AD_UNIT_ID";
		// Each call replaces the previous interstitial with a new one and wires its handlers;
		// HandleInterstitialClosed calls this to prepare the next ad.
		interstitial=new InterstitialAd(id);
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;
		interstitial.LoadAd(createAdRequest());
	}

	public void ShowInterstitial()
	{
		// Requires RequestInterstitial to have run at least once, otherwise interstitial is null.
		if (interstitial.IsLoaded())
		{
			interstitial.Show();
		}else{
			print("Interstitial is not ready yet.");
		}
	}

	private AdRequest createAdRequest()
	{
		AdRequest.Builder adrequest = new AdRequest.Builder();
		adrequest.AddKeyword("game");
		adrequest.SetGender(Gender.Female);
		return adrequest.Build();
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		if(!isMuted)
			SoundController.Instance.UnMute(false);
		RequestInterstitial();
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		if(!isMuted && !SoundController.Instance.isMuted)
			SoundController.Instance.UnMute(false);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		isMuted = SoundController.Instance.isMuted;
		SoundController.Instance.Mute ();
		Analytics.LogSale ("EVENT_TOKEN_SHOW_INTERSTITIAL", "Admob", "ShowInterstitial", 0, "EUR", false, string.Empty);
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		if(!isMuted)
			SoundController.Instance.UnMute(false);
		Analytics.LogSale ("EVENT_TOKEN_CLICKED_INTERSTITIAL", "Admob", "ClickedInterstitial", 0, "EUR", false, string.Empty);
	}

	public void HandleAdOpened(object sender, EventArgs args)
	{
		Analytics.LogSale ("EVENT_TOKEN_CLICKED_BANNER", "Admob", "ClickedBanner", 0, "EUR", false, string.Empty);
	}

}
