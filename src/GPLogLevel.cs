/// <summary>
/// Log levels rising from VERBOSE = 0 to ERROR = 3, so numeric comparison ranks ERROR highest.
/// </summary>
public enum GPLogLevel
{
	VERBOSE,
	INFO,
	WARNING,
	ERROR
}
