/// <summary>
/// All states of promotions
/// </summary>
public enum PromotionState
{
    /// <summary>
    /// Deactivated is 0, so an unset promotion reads as switched off.
    /// </summary>
    Deactivated,
    Active,
    Testing
}
