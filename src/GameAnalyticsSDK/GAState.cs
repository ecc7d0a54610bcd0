namespace GameAnalyticsSDK
{
    /// <summary>
    /// Different platforms, which can be tracked
    /// </summary>
	public enum GAPlatform
    {
		/// <summary>
		/// Android is 2 here but 1 in GAPlatformSignUp, so an int cast between them mismatches.
		/// </summary>
		None,
        iOS,
		Android
    }

    /// <summary>
    /// Different platforms, a user can sign up from
    /// </summary>
    public enum GAPlatformSignUp
    {
        iOS,
        Android
    }
}
