using System;

namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when an OnDeltaOfCoinsResponseReceived event is fired.
	/// </summary>
	public delegate void DeltaOfCoinsResponseReceivedHandler(Double deltaOfCoins, String transactionId);
}
