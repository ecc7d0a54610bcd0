/// <summary>
/// Explicit values declared in reverse, TODAY = 0, WEEK = 1, ALL_TIME = 2, so a default field holds
/// TODAY.
/// </summary>
public enum GPBoardTimeSpan
{
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}
