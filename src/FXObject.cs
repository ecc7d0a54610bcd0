/*
 * Serializable configuration that ties an animation type to per-evolution effect prefabs and to
 * the body part they follow. GetCartoonFxForEvolution resolves the entry for an evolution stage,
 * defaulting to the level's current stage, and returns null when no prefab is set. CartoonEffect
 * holds the prefab together with the offset and placement options that CartoonFXController
 * applies.
 */
using System;
using UnityEngine;

[Serializable]
public class FXObject
{
	public string Description;
	public Enums.AnimationType behaviorAnimation;
	/// <summary>
	/// Head or Body picks the bone CartoonFXController parents the effect to; other values leave it
	/// unparented.
	/// </summary>
	public Enums.BodyType BindToBodyPart = Enums.BodyType.Body;

	public CartoonFxForEvolution CartoonFxForEvolution;

	public CartoonEffect GetCartoonFxForEvolution(Evolution evolution = Evolution.None)
	{
		// None from the caller stands for the level's current stage; if that is also None, the
		// case below returns null.
		if (evolution == Evolution.None)
		{
			evolution = LevelController.Instance.GetEvolutionState();
		}

		switch (evolution)
		{
			case Evolution.None:
				if (CartoonFXController.Instance.ConsoleDebugOutput)
				{
					DebugController.LogWarning("Can not find a CartoonFx of the animation " + behaviorAnimation +
					                           " for Evolution " + evolution + "!");
				}
				return null;
			case Evolution.Baby:
			// Dragon shares the Baby effect.
			case Evolution.Dragon:
				// An entry without a prefab counts as missing: null is returned, and the warning
				// is logged only when ConsoleDebugOutput is on.
				if (CartoonFxForEvolution.BabyEffect.Prefab != null)
				{
					return CartoonFxForEvolution.BabyEffect;
				}
				if (CartoonFXController.Instance.ConsoleDebugOutput)
				{
					DebugController.LogWarning("Can not find a CartoonFx of the animation " + behaviorAnimation +
					                           " for Evolution " + evolution + "!");
				}
				return null;
			case Evolution.Knirbs:
				if (CartoonFxForEvolution.KnirpsEffect.Prefab != null)
				{
					return CartoonFxForEvolution.KnirpsEffect;
				}
				if (CartoonFXController.Instance.ConsoleDebugOutput)
				{
					DebugController.LogWarning("Can not find a CartoonFx of the animation " + behaviorAnimation +
					                           " for Evolution " + evolution + "!");
				}
				return null;
			case Evolution.Adult:
				if (CartoonFxForEvolution.AdultEffect.Prefab != null)
				{
					return CartoonFxForEvolution.AdultEffect;
				}
				if (CartoonFXController.Instance.ConsoleDebugOutput)
				{
					DebugController.LogWarning("Can not find a CartoonFx of the animation " + behaviorAnimation +
					                           " for Evolution " + evolution + "!");
				}
				return null;
			default:
				// Any evolution value not listed above throws.
				throw new ArgumentOutOfRangeException();
		}
	}
}

[Serializable]
public class CartoonFxForEvolution
{
	public CartoonEffect BabyEffect;
	public CartoonEffect KnirpsEffect;
	public CartoonEffect AdultEffect;
}

[Serializable]
public class CartoonEffect
{
	public GameObject Prefab;
	/// <summary>
	/// Applied with Translate in the effect's own rotated space, and zeroed when a potion prefab
	/// replaces the effect.
	/// </summary>
	public Vector3 Offset;
	public bool ApplyTutorialOffset;
	public Enums.PositionAdjustment PositionAdjustment = Enums.PositionAdjustment.None;
}
