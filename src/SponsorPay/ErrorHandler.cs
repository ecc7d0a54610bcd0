namespace SponsorPay
{
	/// <summary>
	/// General error handler.
	/// </summary>
	public delegate void ErrorHandler(RequestError error);
}
