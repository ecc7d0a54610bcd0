/// <summary>
/// play conditions of minigames
/// </summary>
public enum MinigameConditionType
{
    /// <summary>
    /// Time is 0, so an unset condition reads as a time condition.
    /// </summary>
    Time,
    Count,
    Survive,
    ClapCounter
}
