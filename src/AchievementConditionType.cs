/// <summary>
/// Kinds of check an achievement condition can use, numbered in declaration order from EqualID = 0
/// to Meta = 11.
/// </summary>
[System.Serializable]
public enum AchievementConditionType
{
	EqualID,
	EqualValue,
	CountID,
	CountIDValue,
	CountValue,
	CountCategory,
	CountDaysInRow,
	CountDayValue,
	CountOwnedItems,
	ValueHigher,
	ValueLower,
	Meta
}
