/*
 * Shows nightParticles only at Night and hides it at Sunrise, Day and Sunset. It follows SunSystem
 * day-time events while enabled and syncs at once on enable, and again on LaunchController's
 * InitAwake.
 */
using UnityEngine;

public class WaterfallHillsParticles : MonoBehaviour
{
    private void InitAwake()
    {
        if(WeatherSystem.Instance)
        {
            OnDayTimeChanged(WeatherSystem.Instance.GetDayTime());
        }
    }

    void OnEnable() 
    {
        LaunchController.InitAwake += InitAwake;

        SunSystem.OnDayTimeChanged += OnDayTimeChanged;

        // The WeatherSystem check lets the object be enabled before that system exists.
        if(WeatherSystem.Instance)
        {
            OnDayTimeChanged(WeatherSystem.Instance.GetDayTime());
        }
    }

    void OnDisable() 
    {
        SunSystem.OnDayTimeChanged -= OnDayTimeChanged;
    }

    private void OnDayTimeChanged(WeatherEnums.DayTime dayTime)
    {
        switch(dayTime)
        {
            case WeatherEnums.DayTime.Sunrise:
            case WeatherEnums.DayTime.Day:
            case WeatherEnums.DayTime.Sunset:
                nightParticles.SetActive(false);
                break;

            case WeatherEnums.DayTime.Night:
                nightParticles.SetActive(true);
                break;
        }
    }
    
    public GameObject nightParticles;
}
