/*
 * Item categories with explicit codes spaced in thousands, so the value, not the declaration
 * order, identifies each one; None is 0 and All is -1.
 */
using System;

/// <summary>
/// Category of an item
/// </summary>
[Serializable]
public enum ItemCategory
{
    Food = 10000,
    Sponge = 11000,
    Medicine = 11200,
    Potion = 24000,
    Toy = 19000,
    /// <summary>
    /// Minigame's 18000 is the base of the MiniGame values 18001 to 18008.
    /// </summary>
    Minigame = 18000,
    Hat = 12000,
    Glasses = 12500,
    CustomizeSuits = 14000,
    CustomizeColor = 16000,
    CustomizeEyeColor = 17000,
    LittleEnvCustomization = 20000,
    MiddleEnvCustomization = 21000,
    BigEnvCustomization = 22000,
    ShelterCustomization = 25000,
    HungerUpgrade = 30000,
    HygieneUpgrade = 31000,
    FunUpgrade = 32000,
	/// <summary>
	/// The event variants of cosmetic and environment categories occupy 50000 to 56000.
	/// </summary>
	EventHat = 50000,
	EventGlasses = 51000,
	EventSuit = 52000,
	EventBodyColor = 53000,
	EventEyeColor = 54000,
	EventMiddleEnvCustomization = 55000,
	EventBigEnvCustomization = 56000,
    None = 0,
    All = -1
}
