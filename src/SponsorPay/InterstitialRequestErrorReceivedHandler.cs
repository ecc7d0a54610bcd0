using System;

namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when an OnInterstitialRequestErrorReceived event is fired.
	/// </summary>
	public delegate void InterstitialRequestErrorReceivedHandler(String message);
}
