/*
 * Serializable Inspector data for toys. A Toy holds its prefab, mount point, physics settings and
 * a list of animations. Each animation holds timing delays, animator flag names and a list of
 * per-evolution position offsets and scale. Only GetNumberOfEnabledToyAnimations contains logic.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Toy
{
	public string ToyName;
	public Enums.ToyType ToyType;
	public GameObject ToyPrefab;
	public bool IsToyAnimated = true;
	public bool SwitchAnimations = false;
	public int MinAniLoopToToggle;
	public int MaxAniLoopToToggle;

	[HideInInspector]
	public GameObject TheToy = null;

	public Enums.MountPoint MountPoint = Enums.MountPoint.None;
	public List<ToyAnimation> ToyAnimations;

	public ToyPhysicSettings ToyPhysicSettings;

	public int GetNumberOfEnabledToyAnimations()
	{
		// Counted with LINQ, so an empty list gives 0 and a null list throws.
		return ToyAnimations.Count(toyAnimation => toyAnimation.IsEnabled);
	}
}

[System.Serializable]
public class ToyPhysicSettings
{
	public float UpwardsModifier = 0f;
	public float Mass = 1f;
	public float Drag = 0.1f;
	public float Force = 1f;
	public float ExplosionRadius = 1f;
}

[System.Serializable]
public class ToyAnimation
{
	public string Name;
	public bool IsEnabled = true;
	public Vector3 ToyRelativePosition = new Vector3(0, 0, 0);
	public float CharacterAnimationDelay;
	public float ToyAnimationDelay;
	public float ToyInstantiateDelay;
	public float AppLaunchToyStartDelay;
	public float ToyAnimationDelayAfterPickup;
	public bool RetransformCharacterRoot = true;
	public bool RetransformToyRoot = true;
	public string AnimatorFlag;
	public string GoToAnimatorFlag;
	public List<ToyEvoSetting> ToyEvoSettings;
}

[System.Serializable]
public class ToyEvoSetting
{
	public string Name;
	public Evolution EvolutionState;
	public Vector3 ToyPositionOffset;
	public Vector3 CharacterPositionOffset;
	public float Scale = 1.0f;
}
