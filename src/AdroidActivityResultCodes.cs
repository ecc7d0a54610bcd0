/// <summary>
/// Activity result codes; RESULT_OK is -1, so RESULT_CANCELED is 0 and RESULT_FIRST_USER is 1.
/// </summary>
public enum AdroidActivityResultCodes
{
	RESULT_OK = -1,
	RESULT_CANCELED,
	RESULT_FIRST_USER
}
