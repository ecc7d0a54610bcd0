namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when an OnInterstitialRequestResponseReceived event is fired.
	/// </summary>
	public delegate void InterstitialRequestResponseReceivedHandler(bool offersAvailable);
}
