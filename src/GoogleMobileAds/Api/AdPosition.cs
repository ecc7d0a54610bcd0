namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Banner position reprsents the position of a Banner ad. 
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top is 0, so an unset position reads as Top.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
