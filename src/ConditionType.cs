/// <summary>
/// Condition identifiers with explicit jumps in their numbering, so no member has 0, 4, 8, 17, 20
/// to 25, 30, 31 or 35 to 44; casting those integers gives unnamed values, and a default field
/// holds 0.
/// </summary>
public enum ConditionType
{
	Hunger = 1,
	Fun,
	Hygiene,
	Mood = 5,
	Snow,
	Rain,
	Sun = 9,
	Blend,
	Temperature_C,
	Cold,
	Cough,
	Headache,
	Stomache,
	Hail,
	CloudCover = 18,
	WindSpeed,
	/// <summary>
	/// Set to 26, so NotIll through NotIllAngryHungryDirtyBored take 26 to 29.
	/// </summary>
	NotIll = 26,
	IsAngry,
	NotAngry,
	NotIllAngryHungryDirtyBored,
	IsNotFreezeProtected = 32,
	TooMuchFood,
	HasNotPeedInThisSession,
	/// <summary>
	/// Set to 45; each later member counts up by one, ending with IsNotPrecipitationProtected at
	/// 56.
	/// </summary>
	Thunder = 45,
	IsScared,
	NotScared,
	NotSunProtected,
	SunProtected,
	IsIllnessChallengeFreezeProtectionActive,
	IsIllnessChallengePrecipitationProtectionActive,
	IsIllnessChallengeWindProtectionActive,
	IsIllnessChallengeSunProtectionActive,
	IsNotSunProtected,
	IsNotWindProtected,
	IsNotPrecipitationProtected
}
