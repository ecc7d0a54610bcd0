/// <summary>
/// Resolution outcomes from RESOLUTION_SUCCESS = 0 to RESOLUTION_CANCELLED = 3.
/// </summary>
public enum GADInAppResolution
{
	RESOLUTION_SUCCESS,
	RESOLUTION_FAILURE,
	RESOLUTION_INVALID_PRODUCT,
	RESOLUTION_CANCELLED
}
