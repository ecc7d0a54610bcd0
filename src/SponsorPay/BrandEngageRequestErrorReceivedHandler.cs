using System;

namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when an OnBrandEngageRequestErrorReceived event is fired.
	/// </summary>
	public delegate void BrandEngageRequestErrorReceivedHandler(String message);
}
