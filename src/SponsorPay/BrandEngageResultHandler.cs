using System;

namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when a BrandEngage user interaction is made.
	/// </summary>
	public delegate void BrandEngageResultHandler(String message);
}
