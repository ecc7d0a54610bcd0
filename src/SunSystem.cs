using System;
using Unity.Core.HelperScripts;
using UnityEngine;

// The phase of the day at the weather's place: sunrise and sunset from the forecast when it has
// them, else worked out from the place (Sun), else the clock's fixed hours. Checks the clock once a
// minute and tells when the phase changes.
public class SunSystem : MonoBehaviour
{
    public delegate void DayTimeChangedHandler(WeatherEnums.DayTime dayTime);
    public static event DayTimeChangedHandler OnDayTimeChanged;

    public static SunSystem Instance;

    // Sunrise and sunset each last from this long before to this long after the sun's crossing.
    private const int TwilightMinutes = 30;
    // Without a place: the morning starts at 6, the night at 22 (as in DaytimeController).
    private const int FixedSunriseHour = 6;
    private const int FixedSunsetHour = 22;
    private const float CheckSeconds = 60f;

    private GPSData gpsData;
    private bool isTutorial;
    private WeatherEnums.DayTime dayTime = WeatherEnums.DayTime.Day;
    private float lastCheck;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (isTutorial || Time.time < lastCheck + CheckSeconds)
        {
            return;
        }
        SetDayTime(CalcDayTime(DateTime.Now));
    }

    public void InitSunSystem(GPSData gps)
    {
        gpsData = gps;
        isTutorial = false;
        SetDayTime(CalcDayTime(DateTime.Now));
    }

    public void InitSunSystemForTutorial()
    {
        isTutorial = true;
        SetDayTime(WeatherEnums.DayTime.Sunrise);
    }

    public WeatherEnums.DayTime GetDayTime()
    {
        return dayTime;
    }

    private void SetDayTime(WeatherEnums.DayTime newDayTime)
    {
        lastCheck = Time.time;
        if (newDayTime == dayTime)
        {
            return;
        }
        dayTime = newDayTime;
        if (OnDayTimeChanged != null)
        {
            OnDayTimeChanged(dayTime);
        }
    }

    private WeatherEnums.DayTime CalcDayTime(DateTime now)
    {
        DateTime nowUtc = now.ToUniversalTime();
        DateTime sunrise, sunset;

        StartLoadCachedWeather cache = StartLoadCachedWeather.Instance;
        if (cache != null && cache.GetSunTimes(gpsData, now, out sunrise, out sunset))
        {
            return GetPhase(nowUtc, sunrise.ToUniversalTime(), sunset.ToUniversalTime());
        }

        if (gpsData == null)
        {
            return GetPhase(nowUtc, now.Date.AddHours(FixedSunriseHour).ToUniversalTime(), now.Date.AddHours(FixedSunsetHour).ToUniversalTime());
        }

        // Sun gives the times in UTC, where a day can run over midnight: the days around now are
        // checked too.
        for (int offset = -1; offset <= 1; offset++)
        {
            DateTime day = nowUtc.Date.AddDays(offset);
            Sun sun = new Sun(gpsData.latitude, gpsData.longitude, day.Year, day.Month, day.Day);
            sunset = sun.Sunset < sun.Sunrise ? sun.Sunset.AddDays(1) : sun.Sunset;
            WeatherEnums.DayTime phase = GetPhase(nowUtc, sun.Sunrise, sunset);
            if (phase != WeatherEnums.DayTime.Night)
            {
                return phase;
            }
        }
        return WeatherEnums.DayTime.Night;
    }

    private static WeatherEnums.DayTime GetPhase(DateTime now, DateTime sunrise, DateTime sunset)
    {
        if (now < sunrise.AddMinutes(-TwilightMinutes) || now >= sunset.AddMinutes(TwilightMinutes))
        {
            return WeatherEnums.DayTime.Night;
        }
        if (now < sunrise.AddMinutes(TwilightMinutes))
        {
            return WeatherEnums.DayTime.Sunrise;
        }
        if (now < sunset.AddMinutes(-TwilightMinutes))
        {
            return WeatherEnums.DayTime.Day;
        }
        return WeatherEnums.DayTime.Sunset;
    }
}
