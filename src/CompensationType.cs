/// <summary>
/// Two compensation kinds, Compensation = 0 and Revoke = 1.
/// </summary>
public enum CompensationType
{
	Compensation,
	Revoke
}
