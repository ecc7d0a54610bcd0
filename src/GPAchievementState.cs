/// <summary>
/// Achievement states; STATE_UNLOCKED is 0 and thus the default value.
/// </summary>
public enum GPAchievementState
{
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}
