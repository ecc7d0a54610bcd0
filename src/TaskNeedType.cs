/// <summary>
/// The need a Needs task is about. The values are the task's target id, the same numbers as
/// EffectType (1 hunger, 2 fun, 3 hygiene) that NeedController reports with the need's percentage.
/// </summary>
public enum TaskNeedType
{
	Hunger = 1,
	Boredom = 2,
	Hygiene = 3,
	Sleep = 4
}
