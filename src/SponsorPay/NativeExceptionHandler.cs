namespace SponsorPay
{
	/// <summary>
	/// Method to be invoked in case of internal native exceptions.
	/// </summary>
	public delegate void NativeExceptionHandler(string message);
}
