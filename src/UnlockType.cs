/// <summary>
/// All possible unlock types
/// </summary>
public enum UnlockType
{
    /// <summary>
    /// Level is 0, so an unset unlock type reads as Level.
    /// </summary>
    Level,
    Upgrade,
    Quest,
    Facebook,
    Promo
}
