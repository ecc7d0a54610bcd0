/// <summary>
/// Different states of the timebreaker
/// </summary>
public enum TimebreakerState
{
	/// <summary>
	/// Regained is 0, not Normal, so an unset state reads as Regained.
	/// </summary>
	Regained,
	Normal,
	Tired
}
