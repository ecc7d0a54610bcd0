/// <summary>
/// Effect kinds where values 8 to 10 are skipped, so ProtectionSun is 11 and Energy is 15.
/// </summary>
[System.Serializable]
public enum EffectType
{
	None,
	Hunger,
	Fun,
	Hygiene,
	Mood,
	Time,
	XpBoost,
	Health,
	ProtectionSun = 11,
	ProtectionPrecipitation,
	ProtectionFreeze,
	ProtectionWind,
	Energy
}
