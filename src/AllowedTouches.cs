/// <summary>
/// Serializable set of per-body-part touch flags; only Head defaults on.
/// </summary>
[System.Serializable]
public class AllowedTouches
{
	public bool LeftArm;

	public bool RightArm;

	public bool Body;

	public bool LeftLeg;

	public bool RightLeg;

	public bool Head = true;
}
