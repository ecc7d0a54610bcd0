namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked when an OnSuccessfulCurrencyResponseReceived event is fired.
	/// </summary>
	public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
}
