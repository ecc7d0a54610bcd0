/// <summary>
/// Cache server error codes, with None = 0 as the default value.
/// </summary>
public enum CacheServerErrorCode
{
	None,
	Unkown,
	InternalServerErrror,
	Unavailable,
	InvalidAuthentication,
	InvalidResource,
	InvalidParameters
}
