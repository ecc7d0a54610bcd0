/// <summary>
/// Two achievement kinds, TYPE_STANDARD = 0 and TYPE_INCREMENTAL = 1.
/// </summary>
public enum GPAchievementType
{
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}
