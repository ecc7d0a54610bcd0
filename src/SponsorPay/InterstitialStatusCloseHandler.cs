using System;

namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked if an Interstitial event close is received.
	/// </summary>
	public delegate void InterstitialStatusCloseHandler(String closeReason);
}
