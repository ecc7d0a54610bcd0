/// <summary>
/// Qualifiers on an achievement condition, from None = 0, the default value, to LastTimeIll = 16.
/// </summary>
public enum AchievementSubConditionType
{
	None,
	Daytime,
	Suit,
	Hat,
	Glasses,
	BodyColor,
	Weather,
	Achievement,
	Stage,
	Precipitation,
	SunState,
	Illness,
	OwnItem,
	OwnedCoins,
	OwnedDiamonds,
	Minigame,
	LastTimeIll
}
