/// <summary>
/// The different potion types/effects
/// </summary>
public enum PotionEffect
{
	/// <summary>
	/// None is 0, so a default PotionEffect holds no effect.
	/// </summary>
	None,
	/// <summary>
	/// Each age effect is followed by its Perma variant.
	/// </summary>
	Baby,
	PermaBaby,
	Knirps,
	PermaKnirps,
	Adult,
	PermaAdult,
	XpBoost,
	FunBoost,
	HygieneBoost,
    HungerBoost,
    NeedsBoost,
	WeatherRandom,
	WeatherFog,
	WeatherHail,
	WeatherRain,
	WeatherSun,
	WeatherSnow,
	WeatherThunder,
    Energy
}
