/*
 * Feeds hand-built forecast JSON to StartLoadCachedWeather and checks two paths. In the first, the
 * forecast reaches a live WeatherSystem, whose condition, temperature, wind, fog and protection
 * type follow it. In the second, the forecast kept in PlayerPrefs is read again by a new loader
 * after a reset. Each test gets fresh engine state, a temp prefs file and a cleared static
 * forecast listener; Dispose removes the file and unsets the variable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Unity.Core.HelperScripts;
using UnityEngine;
using Xunit;

// A forecast read in becomes the weather the frog lives in (WeatherSystem) and is kept for the next start.
[Collection("Engine")]
public class WeatherTests : IDisposable
{
    /// <summary>
    /// Shared by the class and emptied before each test; the GUID keeps separate runs apart.
    /// </summary>
    static readonly string prefsFile = Path.Combine(Path.GetTempPath(), "WeatherTests-" + Guid.NewGuid().ToString("N") + ".json");

    public WeatherTests()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        // WeatherSystem listens for forecasts for the whole session and never lets go: drop the one of an earlier test.
        typeof(StartLoadCachedWeather).GetField("OnWeatherDataChanged", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", null);
        File.Delete(prefsFile);
    }

    /// <summary>
    /// Builds one forecast day as JSON, dated relative to today's local date, with the same high
    /// and low temperature. The wind direction and the precipitation, given as the string 2.5, are
    /// fixed.
    /// </summary>
    static string Day(int daysFromToday, int code, string desc, int tempC, int windKmph)
    {
        // The invariant culture keeps the date as digits and dashes whatever the machine's
        // culture.
        string date = DateTime.Now.Date.AddDays(daysFromToday).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        return "{\"date\":\"" + date + "\",\"tempMaxC\":" + tempC + ",\"tempMinC\":" + tempC + ",\"windspeedKmph\":" + windKmph +
            ",\"winddirDegree\":270,\"winddir16Point\":\"W\",\"weatherCode\":" + code + ",\"weatherDesc\":\"" + desc + "\",\"precipMM\":\"2.5\"}";
    }

    static string Forecast(params string[] days) { return "{\"weather\":[" + string.Join(",", days) + "]}"; }

    static GameObject WithRenderer(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static StartLoadCachedWeather CreateLoader() { return new GameObject("StartLoadCachedWeather").AddComponent<StartLoadCachedWeather>(); }

    // The weather object as the scene holds it: its parts are on it before it wakes up.
    static WeatherSystem CreateWeatherSystem(out GameObject fogFront)
    {
        new GameObject("LevelController").AddComponent<LevelController>();
        new GameObject("DaytimeController").AddComponent<DaytimeController>();
        var tasks = new GameObject("TaskQuestController").AddComponent<TaskQuestController>();
        // All five time-of-day lists share one empty list, so there are no tasks at any daytime.
        tasks.morningTasks = tasks.noonTasks = tasks.afternoonTasks = tasks.eveningTasks = tasks.nightTasks = new List<Task>();

        var go = new GameObject("WeatherSystem");
        go.SetActive(false);
        go.AddComponent<Wind>().WindAudioClipPaths = new string[0];
        go.AddComponent<Clouds2>().CloudLayer = WithRenderer("Clouds");
        var fog = go.AddComponent<Fog>();
        fog.FogPlaneFront = fogFront = WithRenderer("FogFront");
        fog.FogPlaneGround = WithRenderer("FogGround");
        go.AddComponent<Lightning2>();
        go.AddComponent<SkyChange2>();
        go.AddComponent<SunSystem>();
        go.AddComponent<MoonSystem>();
        go.AddComponent<PrecipitationSystem>().precipSystem = new GameObject("Precipitation");
        var weatherSystem = go.AddComponent<WeatherSystem>();
        go.SetActive(true);
        return weatherSystem;
    }

    [Fact]
    public void AForecastReadInChangesTheWeatherTheFrogFeels()
    {
        PlayerPrefs.SetInt("CheckPoint", 9);
        new GameObject("FirstThreeMinutesController").AddComponent<FirstThreeMinutesController>();
        StartLoadCachedWeather loader = CreateLoader();
        GameObject fogFront;
        WeatherSystem weatherSystem = CreateWeatherSystem(out fogFront);
        // Before any forecast the default weather is cloudy at 15 degrees, so the checks after
        // SetForecast show a real change.
        weatherSystem.InitDefaultWeather();
        Assert.Equal(WeatherEnums.WeatherCondition.CONDITION_CLOUDY, weatherSystem.GetCurrentWeather().Condition);
        Assert.Equal(15, weatherSystem.GetCurrentWeather().Temperature);

        loader.SetForecast(Forecast(Day(0, 260, "Freezing fog", -3, 20)), new GPSData(47.5f, 9.75f));

        // Read through the instance, so the forecast reached the running system without the test
        // handing it over.
        CurrentWeather now = WeatherSystem.Instance.GetCurrentWeather();
        Assert.Equal(WeatherEnums.WeatherCondition.CONDITION_FOG, now.Condition);
        Assert.Equal(WeatherEnums.Preciptation.None, now.Precipitation);
        Assert.Equal(0, now.Visibility);
        Assert.Equal(-3, now.Temperature);
        // With 20 km/h of wind the feels-like value only has to be colder than the -3 read in; its
        // exact value is not fixed here.
        Assert.True(now.TemperatureFeelsLike < -3);
        Assert.Equal(20, now.WindVelocity);
        Assert.True(fogFront.activeSelf);
        Assert.Equal(0.03f, RenderSettings.fogDensity);
        // What IllnessController asks the frog to dress against, from the weather now.
        Assert.Equal(EffectType.ProtectionFreeze, IllnessController.GetMostRelevantWeatherProtectionType(now));
    }

    [Fact]
    public void TheCachedForecastIsReadAgainOnTheNextStartAndTodaysDayIsUsed()
    {
        StartLoadCachedWeather first = CreateLoader();
        // Prefs are empty, so nothing is cached yet.
        Assert.Null(first.GetWeatherData());
        first.SetForecast(Forecast(Day(-1, 113, "Sunny", 20, 5), Day(0, 338, "Heavy snow", -3, 10), Day(1, 113, "Sunny", 20, 5)),
            new GPSData(47.5f, 9.75f));

        // Reset and Reload stand for a restart: only what was written to the prefs file is left
        // for the new loader.
        Engine.Reset();
        PlayerPrefs.Reload();
        Weather weather = CreateLoader().GetWeatherData();

        // Today's heavy snow is picked over the sunny days on either side, and the condition is
        // the flag combination of cloudy and snow.
        Assert.Equal(WeatherEnums.WeatherCondition.CONDITION_CLOUDY | WeatherEnums.WeatherCondition.CONDITION_SNOW, weather.CurrentWeather.Condition);
        Assert.Equal(WeatherEnums.Preciptation.Snow, weather.CurrentWeather.Precipitation);
        Assert.Equal(WeatherEnums.WeatherStrength.Heavy, weather.CurrentWeather.WeatherStrength);
        Assert.Equal(-3, weather.CurrentWeather.Temperature);
        // The precipitation given as the string 2.5 comes back as a float, and the GPS position is
        // kept with the forecast.
        Assert.Equal(2.5f, weather.CurrentWeather.PrecipitationAmount);
        Assert.Equal(47.5f, weather.GpsData.latitude);
        Assert.Equal(9.75f, weather.GpsData.longitude);
    }
}
