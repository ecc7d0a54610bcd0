/// <summary>
/// sub condition types of a task
/// </summary>
public enum TaskSubConditionType
{
    /// <summary>
    /// None is 0, so an unset sub condition reads as None.
    /// </summary>
    None,
    Daytime,
    Suit,
    Hat,
    Glasses,
    BodyColor,
    Weather,
    Timebreaker,
    Stage
}
