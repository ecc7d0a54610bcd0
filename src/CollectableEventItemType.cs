/// <summary>
/// Collectable event item colors; None comes last with value 6, so a default field holds Pink.
/// </summary>
public enum CollectableEventItemType
{
	Pink,
	Blue,
	Green,
	Yellow,
	Orange,
	Violet,
	None
}
