/*
 * Chooses the type of each platform spawned in the froggy jump mini-game, using static state
 * shared across calls. Each GetNextPlatformType call returns one type and advances both the index
 * within the current pattern and the running total. When the pattern is used up, or on a start
 * call, a new pattern is drawn for the level and its length is set. The accelerator,
 * five-high-jumps and fly patterns fill a whole array of types up front. Spacing rules measured
 * against the running total limit how often fly, wasp, accelerator and coin magnet content appear,
 * and a start call resets those counters for a new run.
 */
using System;
using System.Linq;
using UnityEngine;

public static class MiniGameFroggyJumpPlatformPattern
{
	/// <summary>
	/// Length of the current pattern in platforms, set by SetParamsForNewPattern.
	/// </summary>
	private static int actualPatternPlatformCount;

	/// <summary>
	/// Slot of the next platform within the current pattern; reaching actualPatternPlatformCount
	/// triggers a new pattern.
	/// </summary>
	private static int actualPatternPlatformIndex;

	/// <summary>
	/// Types pre-rolled for the whole current pattern, read by actualPatternPlatformIndex; only the
	/// accelerator, five-high-jumps and fly patterns use it.
	/// </summary>
	private static Enums.FroggyJumpPlatformType[] actualArray;

	/// <summary>
	/// Platforms handed out since the last start call; every spacing check compares against this
	/// total.
	/// </summary>
	private static int totalPlatformCount;

	/// <summary>
	/// Accelerator or five-high-jumps slots approved in the current pattern; cleared whenever a new
	/// pattern begins.
	/// </summary>
	private static int counterForAcceleratorPlatforms;

	private static int counterForCoinMagnetPlatforms;

	/// <summary>
	/// Values of totalPlatformCount at the last approval of each kind. They are not cleared between
	/// patterns, so spacing carries across pattern boundaries.
	/// </summary>
	private static int lastAcceleratorPlatformIndex;

	private static int lastCoinMagnetPlatformIndex;

	private static int lastFlyPlatformIndex;

	private static int lastWaspPlatformIndex;

	private static Enums.FroggyJumpPlatformPatternType actualPatternType = Enums.FroggyJumpPlatformPatternType.None;

	/// <summary>
	/// Pattern drawn most recently; it decides which pattern GetNextPlatformType serves and which
	/// draw IsWrongPattern rejects as a repeat.
	/// </summary>
	private static Enums.FroggyJumpPlatformPatternType lastPatternType = Enums.FroggyJumpPlatformPatternType.None;

	/// <summary>
	/// Candidate patterns for each level. Each list holds at least two entries other than fly and
	/// wasp, so the redraw loop in GetNextPlatformPatternType always has a choice that can pass.
	/// </summary>
	private static Enums.FroggyJumpPlatformPatternType[] patternForLevel0 = new Enums.FroggyJumpPlatformPatternType[]
	{
		Enums.FroggyJumpPlatformPatternType.AcceleratorEasyPassage,
		Enums.FroggyJumpPlatformPatternType.FiveHighJumpsEasyPassage,
		Enums.FroggyJumpPlatformPatternType.FlyPassage
	};

	private static Enums.FroggyJumpPlatformPatternType[] patternForLevel1 = new Enums.FroggyJumpPlatformPatternType[]
	{
		Enums.FroggyJumpPlatformPatternType.AcceleratorNormalPassage,
		Enums.FroggyJumpPlatformPatternType.FiveHighJumpsNormalPassage,
		Enums.FroggyJumpPlatformPatternType.MovingHorizontalPassage,
		Enums.FroggyJumpPlatformPatternType.FlyPassage
	};

	private static Enums.FroggyJumpPlatformPatternType[] patternForLevel2 = new Enums.FroggyJumpPlatformPatternType[]
	{
		Enums.FroggyJumpPlatformPatternType.AcceleratorNormalPassage,
		Enums.FroggyJumpPlatformPatternType.FiveHighJumpsNormalPassage,
		Enums.FroggyJumpPlatformPatternType.FlyPassage,
		Enums.FroggyJumpPlatformPatternType.BrokenPassage,
		Enums.FroggyJumpPlatformPatternType.MovingVerticalEasyPassage,
		Enums.FroggyJumpPlatformPatternType.WaspFollowingPassage
	};

	/// <summary>
	/// WaspFollowingPassage appears twice here, doubling its chance in a full-range draw.
	/// </summary>
	private static Enums.FroggyJumpPlatformPatternType[] patternForLevel3 = new Enums.FroggyJumpPlatformPatternType[]
	{
		Enums.FroggyJumpPlatformPatternType.AcceleratorHardPassage,
		Enums.FroggyJumpPlatformPatternType.FiveHighJumpsHardPassage,
		Enums.FroggyJumpPlatformPatternType.FlyPassage,
		Enums.FroggyJumpPlatformPatternType.MovingHorizontalPassage,
		Enums.FroggyJumpPlatformPatternType.MovingVerticalHardPassage,
		Enums.FroggyJumpPlatformPatternType.BrokenPassage,
		Enums.FroggyJumpPlatformPatternType.WaspFollowingPassage,
		Enums.FroggyJumpPlatformPatternType.WaspFollowingPassage
	};

	/// <summary>
	/// Both arrays have a single element left at the enum's default value, so the tutorial and
	/// start passages always yield that one type.
	/// </summary>
	private static Enums.FroggyJumpPlatformType[] tutorialPassage = new Enums.FroggyJumpPlatformType[1];

	private static Enums.FroggyJumpPlatformType[] startPassage = new Enums.FroggyJumpPlatformType[1];

	/// <summary>
	/// Pool for the pre-filled accelerator pattern. Slot types are drawn uniformly, and the last
	/// entry is the fallback when an accelerator or coin magnet is refused.
	/// </summary>
	private static Enums.FroggyJumpPlatformType[] acceleratorEasyPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.Accelerator,
		Enums.FroggyJumpPlatformType.CoinMagnet,
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.Broken,
		Enums.FroggyJumpPlatformType.Normal
	};

	private static Enums.FroggyJumpPlatformType[] acceleratorNormalPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.Accelerator,
		Enums.FroggyJumpPlatformType.CoinMagnet,
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.MoveHorizontalBroken,
		Enums.FroggyJumpPlatformType.MoveVertical,
		Enums.FroggyJumpPlatformType.Broken,
		Enums.FroggyJumpPlatformType.Normal
	};

	/// <summary>
	/// In the hard pool the last entry is Broken, so refused slots become Broken rather than
	/// Normal.
	/// </summary>
	private static Enums.FroggyJumpPlatformType[] acceleratorHardPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.Accelerator,
		Enums.FroggyJumpPlatformType.CoinMagnet,
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.MoveHorizontalBroken,
		Enums.FroggyJumpPlatformType.MoveVertical,
		Enums.FroggyJumpPlatformType.MoveVerticalBroken,
		Enums.FroggyJumpPlatformType.Broken
	};

	private static Enums.FroggyJumpPlatformType[] fiveHighJumpsEasyPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.FiveHighJumps,
		Enums.FroggyJumpPlatformType.CoinMagnet,
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.Broken,
		Enums.FroggyJumpPlatformType.Normal
	};

	private static Enums.FroggyJumpPlatformType[] fiveHighJumpsNormalPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.FiveHighJumps,
		Enums.FroggyJumpPlatformType.CoinMagnet,
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.MoveHorizontalBroken,
		Enums.FroggyJumpPlatformType.MoveVertical,
		Enums.FroggyJumpPlatformType.MoveVerticalBroken,
		Enums.FroggyJumpPlatformType.Broken
	};

	private static Enums.FroggyJumpPlatformType[] fiveHighJumpsHardPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.FiveHighJumps,
		Enums.FroggyJumpPlatformType.CoinMagnet,
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.MoveHorizontalBroken,
		Enums.FroggyJumpPlatformType.MoveVertical,
		Enums.FroggyJumpPlatformType.MoveVerticalBroken,
		Enums.FroggyJumpPlatformType.Broken
	};

	/// <summary>
	/// The broken, horizontal and vertical pools are sampled one platform at a time, with no
	/// spacing checks.
	/// </summary>
	private static Enums.FroggyJumpPlatformType[] brokenPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.Broken,
		Enums.FroggyJumpPlatformType.MoveHorizontalBroken
	};

	private static Enums.FroggyJumpPlatformType[] movingHorizontalPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.MoveHorizontalBroken
	};

	private static Enums.FroggyJumpPlatformType[] movingVerticalEasyPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.MoveVertical
	};

	private static Enums.FroggyJumpPlatformType[] movingVerticalHardPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.MoveVertical,
		Enums.FroggyJumpPlatformType.MoveVerticalBroken
	};

	/// <summary>
	/// Entry 0 goes in the middle slot of a fly pattern; every other slot draws from entries 1 and
	/// up.
	/// </summary>
	private static Enums.FroggyJumpPlatformType[] flyPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.Fly,
		Enums.FroggyJumpPlatformType.FlyNormal,
		Enums.FroggyJumpPlatformType.FlyBroken
	};

	/// <summary>
	/// Entry 0 always opens a wasp pattern; the other six of its seven slots draw from the
	/// remaining four entries.
	/// </summary>
	private static Enums.FroggyJumpPlatformType[] waspFollowingPassage = new Enums.FroggyJumpPlatformType[]
	{
		Enums.FroggyJumpPlatformType.Wasp,
		Enums.FroggyJumpPlatformType.Broken,
		Enums.FroggyJumpPlatformType.MoveHorizontal,
		Enums.FroggyJumpPlatformType.CoinMagnet,
		Enums.FroggyJumpPlatformType.Normal
	};

	public static Enums.FroggyJumpPlatformType GetNextPlatformType(int level, bool start = false, bool isInTutorial = false)
	{
		// Starts from the pattern last drawn, which changes only when the current pattern is used
		// up or a run starts.
		Enums.FroggyJumpPlatformPatternType froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.lastPatternType;
		// When ReachedEndOfPattern returns true it has already rewound the index to 0, so the new
		// pattern starts at its first slot.
		if (MiniGameFroggyJumpPlatformPattern.ReachedEndOfPattern() || start)
		{
			if (start)
			{
				MiniGameFroggyJumpPlatformPattern.ResetAllParams();
			}
			froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.GetNextPlatformPatternType(level, start, isInTutorial);
			MiniGameFroggyJumpPlatformPattern.SetParamsForNewPattern(froggyJumpPlatformPatternType);
		}
		Enums.FroggyJumpPlatformType result = Enums.FroggyJumpPlatformType.None;
		switch (froggyJumpPlatformPatternType)
		{
		case Enums.FroggyJumpPlatformPatternType.TutorialPassage:
			result = MiniGameFroggyJumpPlatformPattern.startPassage[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.tutorialPassage.Length)];
			break;
		case Enums.FroggyJumpPlatformPatternType.StartPassage:
			result = MiniGameFroggyJumpPlatformPattern.startPassage[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.startPassage.Length)];
			break;
		case Enums.FroggyJumpPlatformPatternType.AcceleratorEasyPassage:
			// The pattern's whole array is built when its first platform is requested, so every
			// spacing check for it uses the total at that moment.
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				MiniGameFroggyJumpPlatformPattern.InitNewArrayAndCheckPlatformTypes(MiniGameFroggyJumpPlatformPattern.acceleratorEasyPassage);
			}
			result = MiniGameFroggyJumpPlatformPattern.actualArray[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex];
			break;
		case Enums.FroggyJumpPlatformPatternType.AcceleratorNormalPassage:
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				MiniGameFroggyJumpPlatformPattern.InitNewArrayAndCheckPlatformTypes(MiniGameFroggyJumpPlatformPattern.acceleratorNormalPassage);
			}
			result = MiniGameFroggyJumpPlatformPattern.actualArray[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex];
			break;
		case Enums.FroggyJumpPlatformPatternType.AcceleratorHardPassage:
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				MiniGameFroggyJumpPlatformPattern.InitNewArrayAndCheckPlatformTypes(MiniGameFroggyJumpPlatformPattern.acceleratorHardPassage);
			}
			result = MiniGameFroggyJumpPlatformPattern.actualArray[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex];
			break;
		case Enums.FroggyJumpPlatformPatternType.FiveHighJumpsEasyPassage:
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				MiniGameFroggyJumpPlatformPattern.InitNewArrayAndCheckPlatformTypes(MiniGameFroggyJumpPlatformPattern.fiveHighJumpsEasyPassage);
			}
			result = MiniGameFroggyJumpPlatformPattern.actualArray[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex];
			break;
		case Enums.FroggyJumpPlatformPatternType.FiveHighJumpsNormalPassage:
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				MiniGameFroggyJumpPlatformPattern.InitNewArrayAndCheckPlatformTypes(MiniGameFroggyJumpPlatformPattern.fiveHighJumpsNormalPassage);
			}
			result = MiniGameFroggyJumpPlatformPattern.actualArray[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex];
			break;
		case Enums.FroggyJumpPlatformPatternType.FiveHighJumpsHardPassage:
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				MiniGameFroggyJumpPlatformPattern.InitNewArrayAndCheckPlatformTypes(MiniGameFroggyJumpPlatformPattern.fiveHighJumpsHardPassage);
			}
			result = MiniGameFroggyJumpPlatformPattern.actualArray[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex];
			break;
		case Enums.FroggyJumpPlatformPatternType.BrokenPassage:
			result = MiniGameFroggyJumpPlatformPattern.brokenPassage[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.brokenPassage.Length)];
			break;
		case Enums.FroggyJumpPlatformPatternType.MovingHorizontalPassage:
			result = MiniGameFroggyJumpPlatformPattern.movingHorizontalPassage[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.movingHorizontalPassage.Length)];
			break;
		case Enums.FroggyJumpPlatformPatternType.MovingVerticalEasyPassage:
			result = MiniGameFroggyJumpPlatformPattern.movingVerticalEasyPassage[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.movingVerticalEasyPassage.Length)];
			break;
		case Enums.FroggyJumpPlatformPatternType.MovingVerticalHardPassage:
			// Alternates by slot index: even slots get MoveVertical and odd slots
			// MoveVerticalBroken, so a four-slot pattern gives vertical, broken, vertical, broken.
			for (int i = 0; i < MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount; i++)
			{
				if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex % 2 == 0)
				{
					result = MiniGameFroggyJumpPlatformPattern.movingVerticalHardPassage[0];
				}
				else
				{
					result = MiniGameFroggyJumpPlatformPattern.movingVerticalHardPassage[1];
				}
			}
			break;
		case Enums.FroggyJumpPlatformPatternType.FlyPassage:
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				MiniGameFroggyJumpPlatformPattern.ResetActualArray();
				for (int j = 0; j < MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount; j++)
				{
					// With 6 slots the middle index is 3, which always gets Fly. The other five
					// get FlyNormal or FlyBroken, because Range(1, 3) on ints excludes 0.
					if (j == MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount / 2)
					{
						MiniGameFroggyJumpPlatformPattern.actualArray[j] = MiniGameFroggyJumpPlatformPattern.flyPassage[0];
					}
					else
					{
						MiniGameFroggyJumpPlatformPattern.actualArray[j] = MiniGameFroggyJumpPlatformPattern.flyPassage[UnityEngine.Random.Range(1, MiniGameFroggyJumpPlatformPattern.flyPassage.Length)];
					}
				}
			}
			result = MiniGameFroggyJumpPlatformPattern.actualArray[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex];
			break;
		case Enums.FroggyJumpPlatformPatternType.WaspFollowingPassage:
			if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex == 0)
			{
				result = MiniGameFroggyJumpPlatformPattern.waspFollowingPassage[0];
			}
			else
			{
				result = MiniGameFroggyJumpPlatformPattern.waspFollowingPassage[UnityEngine.Random.Range(1, MiniGameFroggyJumpPlatformPattern.waspFollowingPassage.Length)];
			}
			break;
		}
		// Both counters advance on every call, whatever the pattern.
		MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex++;
		MiniGameFroggyJumpPlatformPattern.totalPlatformCount++;
		return result;
	}

	private static bool ReachedEndOfPattern()
	{
		// True once every slot of the current pattern has been handed out. Because the initial
		// count is 0, the first call of a run also returns true even without a start flag.
		if (MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex >= MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount)
		{
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex = 0;
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex = 0;
			return true;
		}
		return false;
	}

	private static void SetParamsForNewPattern(Enums.FroggyJumpPlatformPatternType patternType)
	{
		// Per-pattern caps restart here, while the last-index values keep spacing across patterns.
		MiniGameFroggyJumpPlatformPattern.counterForAcceleratorPlatforms = 0;
		MiniGameFroggyJumpPlatformPattern.counterForCoinMagnetPlatforms = 0;
		// TutorialPassage has no case, so it keeps the count of 0 set by ResetAllParams. The very
		// next call then ends it, making the tutorial passage one platform long.
		switch (patternType)
		{
		case Enums.FroggyJumpPlatformPatternType.StartPassage:
			// For example, a run's first 20 platforms come from the start passage, so the first
			// drawn pattern begins at total 20.
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 20;
			break;
		case Enums.FroggyJumpPlatformPatternType.AcceleratorEasyPassage:
		case Enums.FroggyJumpPlatformPatternType.AcceleratorNormalPassage:
		case Enums.FroggyJumpPlatformPatternType.AcceleratorHardPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 25;
			break;
		case Enums.FroggyJumpPlatformPatternType.FiveHighJumpsEasyPassage:
		case Enums.FroggyJumpPlatformPatternType.FiveHighJumpsNormalPassage:
		case Enums.FroggyJumpPlatformPatternType.FiveHighJumpsHardPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 25;
			break;
		case Enums.FroggyJumpPlatformPatternType.FlyPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 6;
			break;
		case Enums.FroggyJumpPlatformPatternType.BrokenPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 6;
			break;
		case Enums.FroggyJumpPlatformPatternType.MovingHorizontalPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 15;
			break;
		case Enums.FroggyJumpPlatformPatternType.MovingVerticalEasyPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 4;
			break;
		case Enums.FroggyJumpPlatformPatternType.MovingVerticalHardPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 4;
			break;
		case Enums.FroggyJumpPlatformPatternType.WaspFollowingPassage:
			MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 7;
			break;
		}
	}

	private static void ResetAllParams()
	{
		// With every counter at 0, fly patterns need a total of at least 101 and wasp patterns at
		// least 51 before they can appear in the run.
		MiniGameFroggyJumpPlatformPattern.totalPlatformCount = 0;
		MiniGameFroggyJumpPlatformPattern.lastAcceleratorPlatformIndex = 0;
		MiniGameFroggyJumpPlatformPattern.lastCoinMagnetPlatformIndex = 0;
		MiniGameFroggyJumpPlatformPattern.lastFlyPlatformIndex = 0;
		MiniGameFroggyJumpPlatformPattern.lastWaspPlatformIndex = 0;
		MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount = 0;
		MiniGameFroggyJumpPlatformPattern.actualPatternPlatformIndex = 0;
		MiniGameFroggyJumpPlatformPattern.lastPatternType = Enums.FroggyJumpPlatformPatternType.None;
	}

	private static Enums.FroggyJumpPlatformPatternType GetNextPlatformPatternType(int level, bool start, bool isInTutorial)
	{
		Enums.FroggyJumpPlatformPatternType froggyJumpPlatformPatternType;
		if (start)
		{
			if (isInTutorial)
			{
				froggyJumpPlatformPatternType = Enums.FroggyJumpPlatformPatternType.TutorialPassage;
			}
			else
			{
				froggyJumpPlatformPatternType = Enums.FroggyJumpPlatformPatternType.StartPassage;
			}
		}
		else
		{
			// Redraws until IsWrongPattern accepts. A fly or wasp check records its position as
			// soon as it approves, which is only correct because an approval also ends the loop.
			do
			{
				switch (level)
				{
				case 0:
					froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel0[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.patternForLevel0.Length)];
					break;
				case 1:
					froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel1[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.patternForLevel1.Length)];
					break;
				case 2:
					// Level 2 splits its six entries into halves of 3. After accelerator,
					// five-high-jumps or fly, the next pattern comes from broken, vertical or
					// wasp, and vice versa, so the two groups alternate.
					if (MiniGameFroggyJumpPlatformPattern.patternForLevel2.Contains(MiniGameFroggyJumpPlatformPattern.lastPatternType))
					{
						if (MiniGameFroggyJumpPlatformPattern.patternForLevel2.ToList<Enums.FroggyJumpPlatformPatternType>().IndexOf(MiniGameFroggyJumpPlatformPattern.lastPatternType) < MiniGameFroggyJumpPlatformPattern.patternForLevel2.Length / 2)
						{
							froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel2[UnityEngine.Random.Range(MiniGameFroggyJumpPlatformPattern.patternForLevel2.Length / 2, MiniGameFroggyJumpPlatformPattern.patternForLevel2.Length)];
						}
						else
						{
							froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel2[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.patternForLevel2.Length / 2)];
						}
					}
					else
					{
						froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel2[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.patternForLevel2.Length)];
					}
					break;
				// Level 3 and up use the same halving on eight entries, 4 per half. IndexOf finds
				// the first Wasp at index 6, in the second half, so a wasp pattern is always
				// followed by one of the first four.
				default:
					if (MiniGameFroggyJumpPlatformPattern.patternForLevel3.Contains(MiniGameFroggyJumpPlatformPattern.lastPatternType))
					{
						if (MiniGameFroggyJumpPlatformPattern.patternForLevel3.ToList<Enums.FroggyJumpPlatformPatternType>().IndexOf(MiniGameFroggyJumpPlatformPattern.lastPatternType) < MiniGameFroggyJumpPlatformPattern.patternForLevel3.Length / 2)
						{
							froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel3[UnityEngine.Random.Range(MiniGameFroggyJumpPlatformPattern.patternForLevel3.Length / 2, MiniGameFroggyJumpPlatformPattern.patternForLevel3.Length)];
						}
						else
						{
							froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel3[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.patternForLevel3.Length / 2)];
						}
					}
					else
					{
						froggyJumpPlatformPatternType = MiniGameFroggyJumpPlatformPattern.patternForLevel3[UnityEngine.Random.Range(0, MiniGameFroggyJumpPlatformPattern.patternForLevel3.Length)];
					}
					break;
				}
			}
			while (MiniGameFroggyJumpPlatformPattern.IsWrongPattern(froggyJumpPlatformPatternType));
		}
		// Stored so the next draw can reject a repeat; start and tutorial passages are recorded
		// too.
		MiniGameFroggyJumpPlatformPattern.lastPatternType = froggyJumpPlatformPatternType;
		return froggyJumpPlatformPatternType;
	}

	private static bool IsWrongPattern(Enums.FroggyJumpPlatformPatternType patternType)
	{
		// Rejects an immediate repeat of the last pattern, and a fly or wasp pattern that comes
		// too soon after the previous one.
		if (patternType == MiniGameFroggyJumpPlatformPattern.lastPatternType)
		{
			return true;
		}
		if (patternType == Enums.FroggyJumpPlatformPatternType.FlyPassage)
		{
			return !MiniGameFroggyJumpPlatformPattern.CouldSetFlyPattern();
		}
		return patternType == Enums.FroggyJumpPlatformPatternType.WaspFollowingPassage && !MiniGameFroggyJumpPlatformPattern.CouldSetWaspPattern();
	}

	private static bool CouldSetFlyPattern()
	{
		// Fly needs more than 100 platforms since the last approval. For example, after approval
		// at total 120, the next fly pattern is allowed from total 221.
		if (MiniGameFroggyJumpPlatformPattern.lastFlyPlatformIndex + 100 < MiniGameFroggyJumpPlatformPattern.totalPlatformCount)
		{
			MiniGameFroggyJumpPlatformPattern.lastFlyPlatformIndex = MiniGameFroggyJumpPlatformPattern.totalPlatformCount;
			return true;
		}
		return false;
	}

	private static bool CouldSetWaspPattern()
	{
		// Wasp needs more than 50 platforms since the last approval. After approval at total 60,
		// the next wasp pattern needs a total of 111 or more.
		if (MiniGameFroggyJumpPlatformPattern.lastWaspPlatformIndex + 50 < MiniGameFroggyJumpPlatformPattern.totalPlatformCount)
		{
			MiniGameFroggyJumpPlatformPattern.lastWaspPlatformIndex = MiniGameFroggyJumpPlatformPattern.totalPlatformCount;
			return true;
		}
		return false;
	}

	private static void ResetActualArray()
	{
		MiniGameFroggyJumpPlatformPattern.actualArray = null;
		// Sized from actualPatternPlatformCount, so SetParamsForNewPattern must run before this.
		MiniGameFroggyJumpPlatformPattern.actualArray = new Enums.FroggyJumpPlatformType[MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount];
	}

	private static void InitNewArrayAndCheckPlatformTypes(Enums.FroggyJumpPlatformType[] array)
	{
		MiniGameFroggyJumpPlatformPattern.ResetActualArray();
		for (int i = 0; i < MiniGameFroggyJumpPlatformPattern.actualPatternPlatformCount; i++)
		{
			// Each slot is drawn uniformly from the pool, then checked against the per-pattern
			// limits.
			Enums.FroggyJumpPlatformType froggyJumpPlatformType = array[UnityEngine.Random.Range(0, array.Length)];
			if (froggyJumpPlatformType == Enums.FroggyJumpPlatformType.CoinMagnet && !MiniGameFroggyJumpPlatformPattern.CouldSetPlatformAsCoinMagnet())
			{
				// Range(Length - 1, Length) on ints always returns Length - 1, so a refused slot
				// falls back to the pool's last entry.
				froggyJumpPlatformType = array[UnityEngine.Random.Range(array.Length - 1, array.Length)];
			}
			// FiveHighJumps shares the accelerator counter and spacing.
			if (froggyJumpPlatformType == Enums.FroggyJumpPlatformType.Accelerator || froggyJumpPlatformType == Enums.FroggyJumpPlatformType.FiveHighJumps)
			{
				if (!MiniGameFroggyJumpPlatformPattern.CouldSetPlatformAsAccelerator())
				{
					froggyJumpPlatformType = array[UnityEngine.Random.Range(array.Length - 1, array.Length)];
				}
			}
			MiniGameFroggyJumpPlatformPattern.actualArray[i] = froggyJumpPlatformType;
		}
	}

	private static bool CouldSetPlatformAsAccelerator()
	{
		// Allows 3 per pattern, each more than 8 platforms after the last. The whole array is
		// filled before totalPlatformCount moves, so the first approval sets the last index to the
		// current total. Every later candidate in the same fill then sees total + 8 < total fail,
		// which gives at most one per array.
		if (MiniGameFroggyJumpPlatformPattern.counterForAcceleratorPlatforms < 3 && MiniGameFroggyJumpPlatformPattern.lastAcceleratorPlatformIndex + 8 < MiniGameFroggyJumpPlatformPattern.totalPlatformCount)
		{
			MiniGameFroggyJumpPlatformPattern.counterForAcceleratorPlatforms++;
			MiniGameFroggyJumpPlatformPattern.lastAcceleratorPlatformIndex = MiniGameFroggyJumpPlatformPattern.totalPlatformCount;
			return true;
		}
		return false;
	}

	private static bool CouldSetPlatformAsCoinMagnet()
	{
		// Allows 2 per pattern, more than 8 platforms apart. As with accelerators, one fill sees a
		// single total, so at most one coin magnet passes per array.
		if (MiniGameFroggyJumpPlatformPattern.counterForCoinMagnetPlatforms < 2 && MiniGameFroggyJumpPlatformPattern.lastCoinMagnetPlatformIndex + 8 < MiniGameFroggyJumpPlatformPattern.totalPlatformCount)
		{
			MiniGameFroggyJumpPlatformPattern.counterForCoinMagnetPlatforms++;
			MiniGameFroggyJumpPlatformPattern.lastCoinMagnetPlatformIndex = MiniGameFroggyJumpPlatformPattern.totalPlatformCount;
			return true;
		}
		return false;
	}
}
