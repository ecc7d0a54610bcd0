namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender of the user.
    /// (pass this to Request.Gender).
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Same numbers as GoogleGender: Unknown 0, Male 1, Female 2.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
