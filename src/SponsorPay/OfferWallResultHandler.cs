using System;

namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when an OnOfferWallResult event is fired.
	/// </summary>
	public delegate void OfferWallResultHandler(String message);
}
