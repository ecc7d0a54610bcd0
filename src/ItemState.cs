/// <summary>
/// State of an item
/// </summary>
public enum ItemState
{
	/// <summary>
	/// Default is 0, the value any unset ItemState field holds.
	/// </summary>
	Default,
	Shop,
	Facebook,
	Event,
	Free,
	Upgrade
}
