/// <summary>
/// Achievement tiers numbered in declaration order, Bronze = 0 up to Diamond = 3.
/// </summary>
public enum AchievementLevel
{
	Bronze,
	Silver,
	Gold,
	Diamond
}
