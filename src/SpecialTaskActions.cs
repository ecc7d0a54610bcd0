/// Special quest actions a user can/should do
public enum SpecialTaskActions
{
    /// <summary>
    /// Starts at 1, so DiamondPackage is 8 and 0 names no action.
    /// </summary>
    ChangeName = 1,
    WaitOrKarma,
    GetDailyReward,
    SponsorPay,
    ScreenShot,
    Achievement,
    CoinPackage,
    DiamondPackage
}
