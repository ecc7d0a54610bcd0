/// <summary>
/// Exposes one static read-only integer as the current bundle version.
/// </summary>
public static class CurrentBundleVersion
{
    public static readonly int Version = 3011;
}
