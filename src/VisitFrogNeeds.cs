using System;

/// <summary>
/// Need values of a visited frog, and the snapshot of the own frog's needs that NeedController
/// keeps during a visit.
/// </summary>
[Serializable]
public class VisitFrogNeeds
{
	public float Fun;
	public float Hunger;
	public float Hygiene;
	public float Energy;
}
