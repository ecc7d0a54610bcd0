/// <summary>
/// Two request states, Pending = 0, the default, and Deleted = 1.
/// </summary>
public enum FBAppRequestState
{
	Pending,
	Deleted
}
