// The game's SponsorPay app-of-the-day source for the free credits panel, written for this project's scripts.
using UnityEngine;

public class SponsorPayOfferwall : MonoBehaviour
{
	public static SponsorPayOfferwall Instance;

	public AppOfTheDayData Data;

	public bool SponsorPayAppOfTheDayAvailable;

	void Awake()
	{
		Instance = this;
	}

	// Drops the offer shown so far. The SponsorPay plug-in stand-in offers no app to fetch, so no
	// offer becomes available again.
	public void Refresh()
	{
		SponsorPayAppOfTheDayAvailable = false;
		Data = new AppOfTheDayData();
		Data.Source = AppOfTheDayData.AppOfTheDaySource.SponsorPay;
	}
}
