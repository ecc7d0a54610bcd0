/// <summary>
/// Target ids of the Fun achievements that MiniGameController reports. The game-over menu passes
/// 1 to 4 (new highscore, bronze, silver, gold) as plain numbers, and a restart reports 5 like a
/// new start does.
/// </summary>
public enum AchievementSubType
{
	PlayGame = 5,
	GetCoinsInMinigame = 6
}
