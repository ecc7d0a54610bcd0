/// <summary>
/// Undefined is last at 3, so a default field holds Send.
/// </summary>
public enum FBAppRequestActionType
{
	Send,
	AskFor,
	Turn,
	Undefined
}
