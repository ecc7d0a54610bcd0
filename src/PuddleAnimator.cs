using UnityEngine;

/// <summary>
/// Drives a puddle shader by feeding it an accumulated time that speeds up and slows down at
/// random.
/// </summary>
public class PuddleAnimator : MonoBehaviour 
{
	private Material material;
	
	// Amount of modulation of the surface. Smaller value mean the surface is more stable.
	// Bigger values create an noisier surface.
	// The effect is larger when "Periode" is smaller.
	public float Amount;
	
	// Controls how often the surface is modulated.
	// Small values means more often and big values means less frequently
	// The effect is larger when "Amount" is bigger.
	public float Periode;
	
	private float passedTime;
		
	private float speedModulatorCurrent = 1f;
	private float speedModulatorTarget = 1f;
	private float changeSpeedInSeconds = 1f;
	
	void Awake()
	{
		material = renderer.material;
	}
	
	private void OnEnable()
	{
		WeatherSystem.OnWeatherChanged += onWeatherChanged;
	}
	
	private void OnDisable()
	{
		WeatherSystem.OnWeatherChanged -= onWeatherChanged;
	}

	private void onWeatherChanged(Weather weather, bool isInstantChange)
	{
	}

 	private void FixedUpdate() {
 		// Every 0.5–1.5 seconds a new speed target between 1 and 2 is chosen.
 		changeSpeedInSeconds -= Time.fixedDeltaTime;
 		if (changeSpeedInSeconds < 0)
		{
			changeSpeedInSeconds = Random.Range(0.5f, 1.5f);
			speedModulatorTarget = Random.Range(1f, 2f);
		}
		
		// The Lerp factor is fixedDeltaTime, so with 0.02 each step closes 2% of the gap to the
		// target.
		speedModulatorCurrent = Mathf.Lerp(speedModulatorCurrent, speedModulatorTarget, Time.fixedDeltaTime);
		
		// With Amount 1, time advances 0.1–0.2 per fixed step, depending on the current speed.
		passedTime += Amount /10 * speedModulatorCurrent;
		
		if (material != null) { 
			material.SetFloat("_DeltaTime", passedTime);
			material.SetFloat("_Periode", Periode);
		}
	}
}
