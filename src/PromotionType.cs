/// <summary>
/// Types of promotions
/// </summary>
public enum PromotionType
{
    /// <summary>
    /// Coins is 0, the value of any unset PromotionType field.
    /// </summary>
    Coins,
    Karma,
    Items
}
