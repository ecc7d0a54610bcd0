/// <summary>
/// All possible network exceptions
/// </summary>
public enum NetworkException
{
    /// <summary>
    /// An enum, not an Exception type, so it is passed as data and cannot be thrown.
    /// </summary>
    NetworkNotEnabled,
    NetworkDataError
}
