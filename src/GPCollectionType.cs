/// <summary>
/// Two collections, GLOBAL = 0 and FRIENDS = 1.
/// </summary>
public enum GPCollectionType
{
	GLOBAL,
	FRIENDS
}
