/// <summary>
/// states of precipitation
/// </summary>
public enum PrecipitionState
{
    /// <summary>
    /// None is 0, so an unset state reads as no precipitation.
    /// </summary>
    None,
    BlendIn,
    Emit,
    BlendOut,
    EmitPause
}
