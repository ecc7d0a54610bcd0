using System;
using System.Collections.Generic;

/// <summary>
/// The visited frog's room: environment slot ID to the item ID shown in that slot.
/// </summary>
[Serializable]
public class VistFrogEnvironment
{
	public Dictionary<int, int> EnvCustomizations = new Dictionary<int, int>();
}
