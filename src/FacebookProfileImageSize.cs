/// <summary>
/// Member names are lowercase, so ToString() yields large, normal, small or square exactly as
/// written.
/// </summary>
public enum FacebookProfileImageSize
{
	large,
	normal,
	small,
	square
}
