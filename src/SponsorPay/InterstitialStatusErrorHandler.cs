using System;

namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked if an Interstitial event error is received.
	/// </summary>

	public delegate void InterstitialStatusErrorHandler(String message);
}
