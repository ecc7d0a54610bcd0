/// <summary>
/// The different ways of how the timebreaker can be skipped
/// </summary>
public enum TimebreakerSkipType
{
    /// <summary>
    /// Karma is 0, so an unset skip type reads as Karma.
    /// </summary>
    Karma,
    Video,
    Tutorial,
    EnergyPotion
}
