namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when an OnBrandEngageRequestResponseReceived event is fired.
	/// </summary>
	public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
}
