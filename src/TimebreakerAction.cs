/// <summary>
/// Different actions, changing the timebreaker
/// </summary>
public enum TimebreakerAction
{
    /// <summary>
    /// Implicit numbering 0–9; inserting a member renumbers every later action.
    /// </summary>
    ActionFeed,
    ActionWash,
    ActionPlayMinigame,
    ActionPlayToy,
    ActionGestureWithReward,
    ActionGestureWithoutReward,
    ActionEasyTask,
    ActionMiddleTask,
    ActionHardTask,
    ActionSkipTask
}
