/// <summary>
/// True types of a task
/// </summary>
public enum TaskType
{
    /// <summary>
    /// None is 0, and FoodItem and Minigame follow as 1 and 2.
    /// </summary>
    None,
    FoodItem,
    Minigame,
    /// <summary>
    /// Needs is 4, so 3 names no member. Clothing at 6 skips 5, and the following members count up
    /// to Special at 12.
    /// </summary>
    Needs = 4,
    Clothing = 6,
    Illness,
    Gestures,
    Money,
    HatOrGlasses,
    Social,
    Special,
    /// <summary>
    /// Daytime at 14 skips 13. Values then rise by one to Potion at 50, so inserting a member here
    /// shifts every later value.
    /// </summary>
    Daytime = 14,
    BodyColor,
    WakeUp,
    EyeColor,
    EnvCustBig,
    EnvCustMiddle,
    EnvCustBigOrMiddle,
    NewHighScore,
    /// <summary>
    /// Minigame-specific tasks run from 22 to 41, grouped by game.
    /// </summary>
    WhackAWormHitWormsWithHelmet,
    WhackAWormCombo3,
    WhackAWormCombo5,
    WhackAWormCombo7,
    WhackAWormReachLastLevel,
    ClapHandsClapLeft,
    ClapHandsClapRight,
    ClapHandsClapCenter,
    ClapHandsReachPointsWithOneLife,
    MemoryFirstMatch,
    MemoryCollectBonusCard,
    MemoryReachLastLevel,
    SoccerHitBarAndGoal,
    SoccerHitEckiAndGoal,
    JumpTheRopeJump,
    RememberItWithoutJoker,
    RememberItFinalStage,
    SkateboardCatchFlys,
    SkateboardJump,
    SkateboardAroundTheWorld,
	CollectEventItem,
    Puzzle,
    ColorizePic,
    BoostMode,
    MiniGameCrown,
    MiniGameCoins,
    Upgrade,
    Weather,
    Potion
}
