using System;

/// <summary>
/// All existing mini-games
/// </summary>
public enum MiniGame
{
	None = 0,
	/// <summary>
	/// Each id is ItemCategory.Minigame (18000) plus a running number, e.g. Worm = 18002.
	/// </summary>
	ClapHands = 18001,
	Worm = 18002,
	Memory = 18003,
	SkateboardJump = 18004,
	JumpRope = 18005,
	Soccer = 18006,
	RememberIt = 18007,
	FroggyJump = 18008,
	// The base of the ids above (ItemCategory.Minigame); plus ActualMiniGameNumber it gives the game.
	SpellYourName = 18000
}
