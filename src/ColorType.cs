/// <summary>
/// Color groupings, where None = 0 is the default value.
/// </summary>
public enum ColorType
{
	None,
	Cold,
	Warm,
	Bright,
	Brownish
}
