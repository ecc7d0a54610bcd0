/// <summary>
/// Triggers numbered 1 to 6; a default field holds 0, which has no member.
/// </summary>
public enum FunAchievementTrigger
{
	NewHighScore = 1,
	CrownBronze,
	CrownSilver,
	CrownGold,
	PlayMinigame,
	WinCoins
}
