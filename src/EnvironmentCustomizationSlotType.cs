/// <summary>
/// Slot kinds numbered 2 to 6; 0 and 1 have no member.
/// </summary>
public enum EnvironmentCustomizationSlotType
{
	UniversalEnvironmentSlot = 2,
	HungerUpgradeSlot,
	HygieneUpgradeSlot,
	FunUpgradeSlot,
	ShelterSlot
}
