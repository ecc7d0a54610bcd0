/// <summary>
/// Triggers numbered 1 to 5; a default field holds 0, which has no member.
/// </summary>
[System.Serializable]
public enum FrogLifeAchievementTrigger
{
	Level = 1,
	PlayTime,
	MoneyCollect,
	MoneyBlow,
	StayTime
}
