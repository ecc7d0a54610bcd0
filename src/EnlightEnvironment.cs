/*
 * Sets the material's _IlluminColor from the time of day, subscribing to
 * SunSystem.OnDayTimeChanged while enabled and, if WeatherSystem.Instance exists, applying the
 * current day time at once.
 */
using UnityEngine;

public class EnlightEnvironment : MonoBehaviour {

	Material environmentMaterial;
	public Color32 DayLightColor = new Color32(40, 37, 13, 255);
	public Color32 NightLightColor = new Color32(209, 109, 0, 255);

	void OnEnable() {
		environmentMaterial = gameObject.renderer.material;

		SunSystem.OnDayTimeChanged += OnDayTimeChanged;
		if (WeatherSystem.Instance) {
			OnDayTimeChanged(WeatherSystem.Instance.GetDayTime());
		}
	}
	
	void OnDisable() {
		SunSystem.OnDayTimeChanged -= OnDayTimeChanged;
	}
	
	void OnDayTimeChanged(WeatherEnums.DayTime dayTime) {
		// Only Day uses DayLightColor, and a value not listed leaves the color as it was.
		switch (dayTime) {
				case WeatherEnums.DayTime.Day:
						environmentMaterial.SetColor ("_IlluminColor", DayLightColor);
						break;
				case WeatherEnums.DayTime.Sunrise:
				case WeatherEnums.DayTime.Sunset:
				case WeatherEnums.DayTime.Night:
						environmentMaterial.SetColor ("_IlluminColor", NightLightColor);
						break;
		}
	}
}
