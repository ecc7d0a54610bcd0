using System;

/// <summary>
/// Item IDs of the visited frog's colours and clothes; IsSpecialSuite marks a suit of the
/// TextureMesh cloth type.
/// </summary>
[Serializable]
public class VisitFrogCustomizations
{
	public int BodyColorID;
	public int EyeColorID;
	public int SuitID;
	public bool IsSpecialSuite;
	public int GlassesID;
	public int HatID;
}
