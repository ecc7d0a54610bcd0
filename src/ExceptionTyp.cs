/// <summary>
/// None comes last with value 4, so a default field holds Illness.
/// </summary>
public enum ExceptionTyp
{
	Illness,
	NotEnoughEnergy,
	Mood,
	Holiday,
	None
}
