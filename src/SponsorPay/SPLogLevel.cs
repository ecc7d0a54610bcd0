namespace SponsorPay
{
	/// <summary>
	/// SponsorPay log level enumeration.
	/// </summary>
	public enum SPLogLevel
	{
		/// <summary>
		/// Ordered by rank from Verbose 0 to Off 6; reordering breaks any numeric comparison.
		/// </summary>
		Verbose,
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
		Off
	}
}
