using System;

/// <summary>
/// All different rewards a timebreaker, video or task can give
/// </summary>
[Serializable]
public enum RewardType
{
    /// <summary>
    /// None is 0, so an unset reward field reads as no reward.
    /// </summary>
    None,
    Coins,
    Item,
    Karma,
    XP
}
