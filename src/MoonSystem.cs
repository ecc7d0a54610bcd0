using UnityEngine;

// Shows the moon from sunset to sunrise at the weather's place.
public class MoonSystem : MonoBehaviour
{
    public GameObject Moon;

    private void OnEnable()
    {
        SunSystem.OnDayTimeChanged += OnDayTimeChanged;
    }

    private void OnDisable()
    {
        SunSystem.OnDayTimeChanged -= OnDayTimeChanged;
    }

    // Runs after the sun system was set for the same place, so its phase is the place's.
    public void InitMoonSystem(GPSData gps)
    {
        if (SunSystem.Instance != null)
        {
            OnDayTimeChanged(SunSystem.Instance.GetDayTime());
        }
    }

    private void OnDayTimeChanged(WeatherEnums.DayTime dayTime)
    {
        if (Moon != null)
        {
            Moon.SetActive(dayTime == WeatherEnums.DayTime.Night || dayTime == WeatherEnums.DayTime.Sunset);
        }
    }
}
