namespace AnimationOrTween
{
	/// <summary>
	/// Which direction to animate the object.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign carries the direction: -1 backward, 1 forward, 0 neither.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Behavior for disabling an object once the tween completes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction, so Reverse and DisableAfterReverse are both -1.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Behavior when the object gets enabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
