/// <summary>
/// Achievement categories with values spaced by 1000; no member holds 103000 or 0.
/// </summary>
[System.Serializable]
public enum AchievementType
{
	FrogLife = 100000,
	Fun = 101000,
	Health = 102000,
	TouchMe = 104000,
	Weather = 105000,
	Customize = 106000,
	Social = 107000
}
