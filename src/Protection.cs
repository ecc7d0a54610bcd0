/// <summary>
/// Holds three integer protection amounts: sun, precipitation and freeze. Each defaults to 0.
/// </summary>
public struct Protection
{
    public int Sun;
    public int Precipitation;
    public int Freeze;
}
