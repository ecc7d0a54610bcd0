/*
 * Chooses which weather the scene shows and pushes it to the sun, moon, sky, wind, cloud,
 * precipitation, lightning and fog components on the same GameObject. InitCurrentWeather ranks the
 * sources: debug, then tutorial, then visit, then an unexpired potion, then an unexpired event,
 * then location data, then a built-in default. Each Init or Stop method only sets a flag or stores
 * a Weather and then calls InitCurrentWeather again. SetWeather applies the chosen Weather in a
 * fixed order, raises the static events, and credits achievements and tasks. SaveValues keeps
 * potion, event and location state as JSON strings in PlayerPrefs, and LoadValues restores it.
 */
using System;
using UnityEngine;
using Unity.Core.HelperScripts;

public class WeatherSystem : MonoBehaviour, ISaveController
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened WeatherSystem.
    /// </summary>
    public static WeatherSystem Instance;
    public bool DebugGui;

    private Wind wind;
    private Clouds2 clouds;
    private Fog fog;
    private Lightning2 lightning;
    private SkyChange2 skyChange;
    private SunSystem sunsystem;
    private MoonSystem moonSystem;
    private PrecipitationSystem precipSystem;

    /// <summary>
    /// The weather currently shown. Every path into SetWeather assigns this field first, so
    /// CheckWeatherForTask and the getters below read the same object that SetWeather received.
    /// </summary>
    public Weather Weather;
    Weather debugWeather = new Weather();
    Weather defaultWeather;
    Weather locationWeather;

    /// <summary>
    /// Candidate weathers. Each is used only while its matching flag below is set, and
    /// InitCurrentWeather checks those flags in priority order.
    /// </summary>
    private Weather potionWeather;
    private Weather eventWeather;
    private Weather visitWeather;

    private bool isInTutorial;
    private bool isAlwaysSunRiseTime;
    private bool isPotionWeather;
    private bool isVisitWeather;
    private bool isEventWeather;
    private bool isDebugWeather;
    WeatherEnums.WeatherPotionType weatherPotion = WeatherEnums.WeatherPotionType.None;

    private bool isDay;
    /// <summary>
    /// Both durations are in minutes, because they are compared against TimeSpan.TotalMinutes; 12 *
    /// 60 = 720 minutes, which is 12 hours.
    /// </summary>
    private int eventWeatherDuration = 12 * 60;
    private int potionDurationMinutes = 12 * 60;
    WeatherEnums.DayTime debugDayTime = WeatherEnums.DayTime.Day;
    WeatherEnums.DayTime daytime = WeatherEnums.DayTime.Day;

    private WeatherEnums.WeatherSoundCondition currentCondition;

    private GameObject weatherStation;

    /// <summary>
    /// Holds the last argument passed to InitCurrentWeather. IsLastWeatherChangedInstant reports
    /// it, even when the tutorial or visit branch forces an instant change.
    /// </summary>
    private bool changeFast = false;

    /// <summary>
    /// Until they are set, these hold default(DateTime). The elapsed time since that value is
    /// enormous, so a timer that never started counts as already expired.
    /// </summary>
    private DateTime startEventTime;
    private DateTime startPotionTime;

    public delegate void WeatherChangedAction(Weather weather, bool isInstantChange);
    public delegate void WeatherStationInformer(int windStrenght, int windDirection, int temperature);

    public static event WeatherChangedAction OnWeatherChanged;
    public static event WeatherStationInformer InformWeatherStation;

    public WeatherEnums.DayTime GetDayTime()
    {
        return daytime;
    }

    /// <summary>
    /// Wires up the static event handlers and caches the sibling components. SetWeather uses all of
    /// them without null checks, so each one must sit on this GameObject.
    /// </summary>
    void Awake()
    {
        Instance = this;
        StartLoadCachedWeather.OnWeatherDataChanged += InitLocationWeather;
        DaytimeController.OnTimeChanged += CheckPotionTime;

        wind = GetComponent<Wind>();
        clouds = GetComponent<Clouds2>();
        lightning = GetComponent<Lightning2>();
        fog = GetComponent<Fog>();
        skyChange = GetComponent<SkyChange2>();
        sunsystem = GetComponent<SunSystem>();
        moonSystem = GetComponent<MoonSystem>();
        precipSystem = GetComponent<PrecipitationSystem>();

    }

    /// <summary>
    /// loads the default weather defined in EventWeatherCreator
    /// </summary>
	public void InitDefaultWeather()
    {
        // InitDefaultWeather leaves isEventWeather untouched, so an event that is still running
        // keeps priority over this default.
        defaultWeather = new Weather
        {
            CurrentWeather = EventWeatherCreator.CreateDefaultWeather(),
            GpsData = new GPSData(51.05f, 13.733f)
        };
        InitCurrentWeather();
    }

    /// <summary>
    /// isAlwaysSunRiseTime is set before SetWeather so that the sky is drawn at sunrise.
    /// isInTutorial is set afterwards, so every later InitCurrentWeather reapplies this Weather
    /// until StopSunnyTutorialWeather runs; that method does not reset the sunrise flag.
    /// </summary>
    public void InitSunnyTutorialWeather()
    {
        isAlwaysSunRiseTime = true;
        Weather = new Weather();
        CurrentWeather weather = EventWeatherCreator.CreateTutorialWeather();
        Weather.GpsData = new GPSData(51.05f, 13.733f);
        Weather.CurrentWeather = weather;
        SetWeather(Weather, false);
        isEventWeather = false;
        isInTutorial = true;
    }

    public void StopSunnyTutorialWeather()
    {
        isInTutorial = false;
    }

    /// <summary>
    /// When true, SetWeather uses InitSunSystemForTutorial and a fixed Sunrise daytime instead of
    /// the real sun position.
    /// </summary>
    public void SetIsAlwaysDayTime(bool newIsAlwaysDayTime) => isAlwaysSunRiseTime = newIsAlwaysDayTime;

    public bool GetIsAlwaysDayTime() => isAlwaysSunRiseTime;


    public void InitWeatherFastAfterTravel()
    {
        precipSystem.StopPreciptitionInstantly();
        skyChange.SetIsFirstRun(true);
    }

    /// <summary>
    /// A test hook that starts a five-minute event derived from the current weather.
    /// </summary>
    [ContextMenu("Start Weather Event")]
	void StartWeatherEventTrigger()
	{
        DebugController.Log("Trigger Weather Event");

        InitEventWeather(5);
    }

	[ContextMenu("Stop Weather Event")]
	void StopWeatherEventTrigger()
    {
        DebugController.Log("Trigger Weather Event");
        isEventWeather = false;
        InitCurrentWeather();
    }

    /// <summary>
    /// CreateEventWeather derives from Weather.CurrentWeather, so some weather must already be
    /// applied before this is called.
    /// </summary>
    public void InitEventWeather(int weatherDuration)
    {
        eventWeather = CreateEventWeather();
        InitEventWeather(eventWeather,weatherDuration);
    }

    /// <summary>
    /// Starts from the derived event weather, then overrides its condition, precipitation and
    /// strength with the given values.
    /// </summary>
    public void InitEventWeather(int weatherDuration, WeatherEnums.WeatherCondition weatherCondition, WeatherEnums.Preciptation weatherPrecipitation, WeatherEnums.WeatherStrength weatherStrength)
    {
        eventWeather = CreateEventWeather();
        eventWeather.CurrentWeather.Condition = weatherCondition;
        eventWeather.CurrentWeather.Precipitation = weatherPrecipitation;
        eventWeather.CurrentWeather.WeatherStrength = weatherStrength;
        InitEventWeather(eventWeather, weatherDuration);
    }

    /// <summary>
    /// Callers have already stored the new weather in the eventWeather field, and that field is
    /// what InitCurrentWeather reads. The timer restarts now; for example, a duration of 5 expires
    /// once 5 minutes have elapsed.
    /// </summary>
    private void InitEventWeather(Weather eventWeather, int weatherDuration)
	{
        startEventTime = DateTime.Now;
        eventWeatherDuration = weatherDuration;
        isEventWeather = true;
        InitCurrentWeather();
    }

    /// <summary>
    /// Builds event weather from whatever is currently shown, tagged with the current GPS position.
    /// </summary>
    Weather CreateEventWeather()
    {
        CurrentWeather cw = Weather.CurrentWeather;
        CurrentWeather newWeather = EventWeatherCreator.CreateEventWeather(cw);
        Weather weather = new Weather
        {
            GpsData = GPSInfo.Instance.GetGPSData(),
            CurrentWeather = newWeather,
        };
        return weather;
    }


    /// <summary>
    /// Stopping precipitation instantly keeps the old rain or snow from fading out over the visited
    /// weather. The visit branch always applies its weather instantly.
    /// </summary>
    public void InitVisitWeather(Weather newVisitWeather)
    {
        isVisitWeather = true;
        visitWeather = newVisitWeather;
        precipSystem.StopPreciptitionInstantly();
        InitCurrentWeather(true);
    }

    public void StopVisitWeather()
    {
        isVisitWeather = false;
        precipSystem.StopPreciptitionInstantly();
        InitCurrentWeather(true);

    }

    /// <summary>
    /// Records the start time and duration that CheckPotionTime and InitCurrentWeather use to
    /// decide when the potion has expired.
    /// </summary>
    public void InitPotionWeather(WeatherEnums.WeatherPotionType weatherPotionType, int durationMinutes)
    {
        DebugController.Log("InitPotionWeather");

        weatherPotion = weatherPotionType;

        potionWeather = new Weather();
        potionWeather.CurrentWeather = EventWeatherCreator.CreatePotionWeather(weatherPotionType);
        potionWeather.GpsData = GPSInfo.Instance.GetGPSData();
        startPotionTime = DateTime.Now;
        potionDurationMinutes = durationMinutes;

        isPotionWeather = true;

        InitCurrentWeather();
    }

    /// <summary>
    /// Falls back to cached location weather, or to the default when no cache exists.
    /// InitLocationWeather also clears isEventWeather, so that path drops a running event while the
    /// default path keeps it.
    /// </summary>
    private void StopPotionWeather()
    {
        weatherPotion = WeatherEnums.WeatherPotionType.None;
        isPotionWeather = false;
        Weather w = StartLoadCachedWeather.Instance.GetWeatherData();
        if (w == null)
        {
            InitDefaultWeather();
        }
        else
        {
            InitLocationWeather(w);
        }
    }

    /// <summary>
    /// Does nothing when no event is active. Otherwise it uses the same fallback as
    /// StopPotionWeather.
    /// </summary>
    public void StopEventWeather()
    {
        if (!isEventWeather)
            return;

        isEventWeather = false;
        Weather w = StartLoadCachedWeather.Instance.GetWeatherData();
        if (w == null)
        {
            InitDefaultWeather();
        }
        else
        {
            InitLocationWeather(w);
        }
    }


    /// <summary>
    /// Runs on every DaytimeController time change. It returns immediately when no potion is set,
    /// and ends the potion once no time remains.
    /// </summary>
    private void CheckPotionTime(DateTime dateTime)
    {
        if (weatherPotion == WeatherEnums.WeatherPotionType.None)
            return;

        if (GetRemainingPotionTime().TotalMinutes <= 0)
        {
            StopPotionWeather();
        }
    }

    /// <summary>
    /// Returns the seconds that have elapsed since the potion started. GetRemainingPotionTime is
    /// the call that gives the time still left.
    /// </summary>
    public double GetLeftWeatherPotionDuration()
    {
        DateTime currentTime = DateTime.Now;
        TimeSpan span = currentTime.Subtract(startPotionTime);
        return span.TotalSeconds;
    }

    public WeatherEnums.WeatherPotionType GetCurrentWeatherPotion()
    {
        return weatherPotion;
    }

    /// <summary>
    /// Computes start plus duration minus now. For example, a potion started at 10:00 with 720
    /// minutes ends at 22:00; at 21:30 this returns 30 minutes, and after 22:00 it turns negative.
    /// </summary>
    public TimeSpan GetRemainingPotionTime()
    {
        return startPotionTime.AddMinutes(potionDurationMinutes).Subtract(DateTime.Now);
    }

    public DateTime GetWeatherpotionStartTime()
    {
        return startPotionTime;
    }

    public int GetWeatherPotionDuration()
    {
        return potionDurationMinutes;
    }

    /// <summary>
    /// Also the handler for StartLoadCachedWeather.OnWeatherDataChanged, so new location data ends
    /// any event weather.
    /// </summary>
    public void InitLocationWeather(Weather weather)
    {
        isEventWeather = false;
        locationWeather = weather;

        InitCurrentWeather();
    }


    /// <summary>
    /// Resolves the weather sources in priority order and applies the first one that matches; the
    /// lower sources are only reached when every higher one is off or has expired.
    /// </summary>
    private void InitCurrentWeather(bool fast = false)
    {
        changeFast = fast;
        // This flag is checked first, so debug weather overrides everything, including the
        // tutorial.
        if (isDebugWeather)
        {
            Weather = debugWeather;
            SetWeather(debugWeather, fast, true);
            return;
        }
        else if (isInTutorial)
        {
            // Reapplies the weather that InitSunnyTutorialWeather stored, always instantly.
            SetWeather(Weather, true);
            return;
        }
        else if (isVisitWeather)
        {
            Weather = visitWeather;
            SetWeather(Weather,true);
            return;
        }
        else if (isPotionWeather)
        {
            // An expired potion clears its own state and falls through to the event and location
            // checks. For example, 720 minutes after the start, span.TotalMinutes >= 720.
            DateTime currentTime = DateTime.Now;
            TimeSpan span = currentTime.Subtract(startPotionTime);

            if (span.TotalMinutes >= potionDurationMinutes)
            {
                isPotionWeather = false;
                weatherPotion = WeatherEnums.WeatherPotionType.None;
            }
            else
            {
                Weather = potionWeather;
                SetWeather(Weather, changeFast);
                return;
            }
        }

        // Event weather has the same expiry rule as the potion. An expired event falls through to
        // location weather.
        if (isEventWeather)
        {
            DateTime currentTime = DateTime.Now;
            TimeSpan span = currentTime.Subtract(startEventTime);

            if (span.TotalMinutes >= eventWeatherDuration)
            {
                isEventWeather = false;
            }
            else
            {
                Weather = eventWeather;
                SetWeather(Weather, changeFast);
                return;
            }
        }

        // Location weather wins whenever any has been received or loaded. Otherwise the default is
        // built lazily with the same fixed coordinates that InitDefaultWeather uses.
        if (locationWeather != null)
        {
            Weather = locationWeather;
        }
        else
        {
            if (defaultWeather == null)
            {
                defaultWeather = new Weather
                {
                    CurrentWeather = EventWeatherCreator.CreateDefaultWeather(),
                    GpsData = new GPSData(51.05f, 13.733f)
                };
            }

            Weather = defaultWeather;
        }
        
        SetWeather(Weather, changeFast);
    }


	#region SetWeather
	/// <summary>
	/// Applies a Weather to every subsystem. The sun and moon come first because the daytime read
	/// from the sun decides how the sky is drawn.
	/// </summary>
	private void SetWeather(Weather weather, bool changeFast, bool debug = false)
    {

        // In sunrise mode the moon is initialised from the Weather field rather than from the
        // parameter. Every caller assigns the field first, so both hold the same data.
        if (isAlwaysSunRiseTime)
        {
            sunsystem.InitSunSystemForTutorial();
            moonSystem.InitMoonSystem(Weather.GpsData);
        }
        else
        {
            sunsystem.InitSunSystem(weather.GpsData);
            moonSystem.InitMoonSystem(weather.GpsData);
        }

        // The daytime comes from debugDayTime in debug mode, is forced to Sunrise in sunrise mode,
        // and otherwise comes from the sun system; the daytime field records the last two cases.
        if (debug)
        {
            skyChange.ChangeSky(weather.CurrentWeather, debugDayTime, changeFast);
        }
		else if (isAlwaysSunRiseTime)
        {
            daytime = WeatherEnums.DayTime.Sunrise;
            skyChange.ChangeSky(weather.CurrentWeather, daytime, changeFast);
        }
        else
        {
            daytime = sunsystem.GetDayTime();
            if (isVisitWeather)
            {
                skyChange.ChangeSky(weather.CurrentWeather, daytime, changeFast);
            }
            else
            {
                skyChange.ChangeSky(weather.CurrentWeather, daytime, changeFast);
            }
           
        }
        // The wind is created before the clouds and precipitation because both receive the wind
        // instance.
        wind.CreateWind(weather.CurrentWeather.WindVelocity, weather.CurrentWeather.WindDregrees);
        clouds.InitClouds(wind);

        precipSystem.InitPreciptationSystem(wind, weather.CurrentWeather);

        // Condition is a bit set, so thunder and fog are tested independently and can both be
        // active at once.
        if ((weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) != 0)
            lightning.InitLightning(weather.CurrentWeather);
        else
            lightning.StopLightning();

        if ((weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_FOG) != 0)
            fog.InitFog(wind, weather.CurrentWeather.Visibility);
        else
            fog.StopFog();


        // Notifies listeners with the Beaufort value, the wind degrees and the temperature, then
        // passes the weather and the fast flag to OnWeatherChanged.
        if (InformWeatherStation != null)
        {
            InformWeatherStation(wind.GetWindSpeedTyp(), wind.GetWindDirection(), weather.CurrentWeather.Temperature);
        }

        if (OnWeatherChanged != null)
        {
            OnWeatherChanged(weather, changeFast);
        }

        TriggerWeatherAchievement();
        CheckWeatherForTask();
    }
    #endregion


    /// <summary>
    /// Visit weather never counts toward the weather achievement.
    /// </summary>
    void TriggerWeatherAchievement()
    {
        if (isVisitWeather)
            return;

        if (AchievementController.Instance != null)
            AchievementController.Instance.CheckAchievement(AchievementType.Weather, 0, 1);

    }

    /// <summary>
    /// Re-sends the same values that SetWeather broadcasts, for a station that subscribes after the
    /// weather was applied.
    /// </summary>
    public void GetWeatherDataForWeatherStation()
    {
        if (InformWeatherStation != null)
        {
            InformWeatherStation(wind.GetWindSpeedTyp(), wind.GetWindDirection(), Weather.CurrentWeather.Temperature);
        }
    }

    /// <summary>
    /// Each set condition bit credits its own task id. For example, a cloudy condition with
    /// Cloudcover 30 and Precipitation None credits id 2 and also id 1, the same id that sunny
    /// credits.
    /// </summary>
    public void CheckWeatherForTask()
    {
        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SUNNY) != 0)

            TaskQuestController.Instance.CheckTask(TaskType.Weather, 1, 1);

        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_CLOUDY) != 0)
        {
            TaskQuestController.Instance.CheckTask(TaskType.Weather, 2, 1);

            if (Weather.CurrentWeather.Cloudcover < 50 && Weather.CurrentWeather.Precipitation == WeatherEnums.Preciptation.None)
                TaskQuestController.Instance.CheckTask(TaskType.Weather, 1, 1);
        }

        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_RAIN) != 0)
            TaskQuestController.Instance.CheckTask(TaskType.Weather, 8, 1);

        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0)
            TaskQuestController.Instance.CheckTask(TaskType.Weather, 16, 1);

        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_HAIL) != 0)
            TaskQuestController.Instance.CheckTask(TaskType.Weather, 64, 1);

        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SLEET) != 0)
            TaskQuestController.Instance.CheckTask(TaskType.Weather, 32, 1);

        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) != 0)
            TaskQuestController.Instance.CheckTask(TaskType.Weather, 256, 1);

        if ((Weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_FOG) != 0)
            TaskQuestController.Instance.CheckTask(TaskType.Weather, 128, 1);
    }

    public WeatherEnums.WeatherSoundCondition GetWeatherCondition()
    {
        return currentCondition;
    }

    /// <summary>
    /// Reads the precipitation system's active settings, and returns None when it has none.
    /// </summary>
    public WeatherEnums.Preciptation GetCurrentPrecipitation()
    {
        if (precipSystem.currentSettings != null)
        {
            return precipSystem.currentSettings.type;
        }
        return WeatherEnums.Preciptation.None;
    }

    public CurrentWeather GetCurrentWeather()
    {
        return Weather.CurrentWeather;
    }

    public bool IsLastWeatherChangedInstant()
    {
        return changeFast;
    }

    public WeatherEnums.WeatherCondition GetDisplayWeatherCondition()
    {
        return Weather.CurrentWeather.Condition;
    }

    /// <summary>
    /// Saves the location weather, not the weather currently shown, so potion, event and visit
    /// weather never overwrite the stored location weather.
    /// </summary>
    public void SaveValues()
    {
        SavePotionWeather();
        SaveEventWeather();
        PlayerPrefs.SetString("weather", SaveWeather(locationWeather).ToString());
        PlayerPrefs.SetString("gps", SaveGPS(GPSInfo.Instance.GetGPSData()).ToString());
    }

    /// <summary>
    /// Stores the start time as a Unix timestamp and the duration in minutes, which
    /// LoadPotionWeather reads back.
    /// </summary>
    void SavePotionWeather()
    {
        JSONObject JsonData = new JSONObject(JSONObject.Type.OBJECT);
        JsonData.AddField("isPotionWeather", isPotionWeather);
        JsonData.AddField("potionType", (int)weatherPotion);
        JsonData.AddField("potionTime", Helpers.UnixTimestampFromDateTime(startPotionTime));
        JsonData.AddField("potionDuration", potionDurationMinutes);

        PlayerPrefs.SetString("PotionWeather", JsonData.ToString());
    }

    /// <summary>
    /// Stores the event's flag, start time, duration and weather data under a single PlayerPrefs
    /// key.
    /// </summary>
    void SaveEventWeather()
    {
        JSONObject JsonData = new JSONObject(JSONObject.Type.OBJECT);
        JsonData.AddField("isEventWeather", isEventWeather);
        JsonData.AddField("startEventTime", Helpers.UnixTimestampFromDateTime(startEventTime));
        JsonData.AddField("eventDuration", eventWeatherDuration);
        JsonData.AddField("eventWeather", SaveEventWeatherData());
        PlayerPrefs.SetString("EventWeather", JsonData.ToString());
    }

    /// <summary>
    /// Writes wind_direction, but LoadEventWeatherData does not read it back.
    /// </summary>
    JSONObject SaveEventWeatherData()
    {
        if (eventWeather == null)
            return null;

        JSONObject JsonData = new JSONObject(JSONObject.Type.OBJECT);
        
        JsonData.AddField("temperature", eventWeather.CurrentWeather.Temperature);
        JsonData.AddField("wind_velocity", eventWeather.CurrentWeather.WindVelocity);
        JsonData.AddField("wind_dregrees", eventWeather.CurrentWeather.WindDregrees);
        JsonData.AddField("wind_direction", (int)eventWeather.CurrentWeather.WindDirection);
        JsonData.AddField("strength", (int)eventWeather.CurrentWeather.WeatherStrength);
        JsonData.AddField("precipitation", (int)eventWeather.CurrentWeather.Precipitation);
        JsonData.AddField("condition", (int)eventWeather.CurrentWeather.Condition);
        JsonData.AddField("visibility", eventWeather.CurrentWeather.Visibility);
        JsonData.AddField("cloudcover", eventWeather.CurrentWeather.Cloudcover);


        return JsonData;
    }

    JSONObject SaveGPS(GPSData gpsData)
    {
        JSONObject JsonData = new JSONObject(JSONObject.Type.OBJECT);

        JsonData.AddField("latitude", gpsData.latitude);
        JsonData.AddField("longitude", gpsData.longitude);

        return JsonData;
    }

	public int GetWindSpeedTyp()
	{
		return wind.GetWindSpeedTyp();
	}

	/// <summary>
	/// With a null weather this writes an empty object. LoadJsonWeather then finds no temperature
	/// field in it and returns null.
	/// </summary>
	JSONObject SaveWeather(Weather w)
	{
		JSONObject JsonData = new JSONObject(JSONObject.Type.OBJECT);

		if (w != null && w.CurrentWeather != null)
        {
            JsonData.AddField("temperature", w.CurrentWeather.Temperature);
            JsonData.AddField("temperature_feels_like", w.CurrentWeather.TemperatureFeelsLike);
            JsonData.AddField("wind_velocity", w.CurrentWeather.WindVelocity);
            JsonData.AddField("wind_dregrees", w.CurrentWeather.WindDregrees);
            JsonData.AddField("wind_direction", (int)w.CurrentWeather.WindDirection);
            JsonData.AddField("strength", (int)w.CurrentWeather.WeatherStrength);
            JsonData.AddField("precipitation", (int)w.CurrentWeather.Precipitation);
            JsonData.AddField("condition", (int)w.CurrentWeather.Condition);
            JsonData.AddField("precipitation_amount", w.CurrentWeather.PrecipitationAmount);
            JsonData.AddField("pressure", w.CurrentWeather.Pressure);
            JsonData.AddField("humidity", w.CurrentWeather.Humidity);
            JsonData.AddField("visibility", w.CurrentWeather.Visibility);
            JsonData.AddField("cloudcover", w.CurrentWeather.Cloudcover);
        }

		return JsonData;
	}

    /// <summary>
    /// Restores state in a fixed order: GPS first, then potion and event, then location weather,
    /// and finally the chosen weather is applied instantly.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        GPSData gpsData;
        // When no GPS data has been saved, it uses the same fixed coordinates as the defaults.
        string gpsString = PlayerPrefs.GetString("gps", string.Empty);
        if (!string.IsNullOrEmpty(gpsString))
        {
            gpsData = LoadJsonGpsData(gpsString);
        }
        else
        {
            gpsData = new GPSData(51.05f, 13.733f);
        }

        // During the tutorial nothing else is loaded or applied.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            return;


        LoadPotionWeather();
        LoadEventWeather();

        // Cached location weather takes precedence. The saved GPS data is attached only to weather
        // loaded from PlayerPrefs.
        Weather cacheWeather = StartLoadCachedWeather.Instance.GetWeatherData();
        if (cacheWeather == null)
        {
            string weatherString = PlayerPrefs.GetString("weather", string.Empty);
            if (!string.IsNullOrEmpty(weatherString))
            {                
                locationWeather = LoadJsonWeather(weatherString);
                if (locationWeather != null)
                {
                    locationWeather.GpsData = gpsData;
                }
            }
        }
        else
        {
            locationWeather = cacheWeather;
        }

        // Unless the LocationService preference is 1, an expired or never-started event is
        // replaced by a fresh 720-minute event.
        if (PlayerPrefs.GetInt("LocationService", 0) != 1)
        {
            DateTime currentTime = DateTime.Now;
            TimeSpan span = currentTime.Subtract(startEventTime);
            if (span.TotalMinutes >= eventWeatherDuration)
            {
                // CreateEventWeather derives from Weather.CurrentWeather, so the previous event
                // weather, when one was loaded, becomes the base for the new event.
                if (eventWeather != null)
                    Weather = eventWeather;
            
                InitEventWeather(720);
            }
        }

        InitCurrentWeather(true);
    }

    /// <summary>
    /// Missing fields keep their current values. The potion weather is rebuilt from its type rather
    /// than read back from saved weather values.
    /// </summary>
    void LoadPotionWeather()
    {
        string potionValues = PlayerPrefs.GetString("PotionWeather", string.Empty);
        if (!string.IsNullOrEmpty(potionValues))
        {
            JSONObject JsonPotionWeatherData = new JSONObject(potionValues, -2, false, false);

            JSONObject jsonIsPotion = JsonPotionWeatherData.GetField("isPotionWeather");
            JSONObject jsonPotionType = JsonPotionWeatherData.GetField("potionType");
            JSONObject jsonPotionTime = JsonPotionWeatherData.GetField("potionTime");
            JSONObject jsonPotionDuration = JsonPotionWeatherData.GetField("potionDuration");
            
            if (jsonIsPotion != null)
            {
                isPotionWeather = jsonIsPotion.b;
            }

            if (jsonPotionTime != null)
            { 
                startPotionTime = Helpers.TimeFromUnixTimestamp((int)jsonPotionTime.n);
                // A start time in the future is clamped to now, so the remaining time never
                // exceeds the saved duration.
                if (startPotionTime > DateTime.Now)
                    startPotionTime = DateTime.Now;
            }

            if (jsonPotionDuration != null)
            {
                potionDurationMinutes = (int)jsonPotionDuration.n;  
            }

            if (jsonPotionType != null)
            {
                weatherPotion = (WeatherEnums.WeatherPotionType)(int)jsonPotionType.n;
            }

            // When the potion type is None, the potion flag is cleared even if it was saved as
            // true.
            if (weatherPotion != WeatherEnums.WeatherPotionType.None)
            {
                potionWeather = new Weather
                {
                    CurrentWeather = EventWeatherCreator.CreatePotionWeather(weatherPotion),
                    GpsData = GPSInfo.Instance.GetGPSData()
                };
            }
            else
            {
                isPotionWeather = false;
            }
        }
    }

    /// <summary>
    /// Mirrors LoadPotionWeather. The event stays off if no event weather could be rebuilt.
    /// </summary>
    void LoadEventWeather()
    {
        string eventValues = PlayerPrefs.GetString("EventWeather", string.Empty);
        if (!string.IsNullOrEmpty(eventValues))
        {
            JSONObject JsonEventWeatherData = new JSONObject(eventValues, -2, false, false);
        
            JSONObject jsonIsEvent = JsonEventWeatherData.GetField("isEventWeather");
            JSONObject jsonStartTime = JsonEventWeatherData.GetField("startEventTime");
            JSONObject jsonEventDuration = JsonEventWeatherData.GetField("eventDuration");
            JSONObject jsonEventWeather = JsonEventWeatherData.GetField("eventWeather");

            if (jsonIsEvent != null)
            {
                isEventWeather = jsonIsEvent.b;
            }

            if (jsonStartTime != null)
            {
                startEventTime = Helpers.TimeFromUnixTimestamp((int)jsonStartTime.n);
                if (startEventTime > DateTime.Now)
                    startEventTime = DateTime.Now;
            }

            if (jsonEventDuration != null)
            {
                eventWeatherDuration = (int)jsonEventDuration.n;
            }

            if (jsonEventWeather != null)
            {
                LoadEventWeatherData(jsonEventWeather);
            }

            if (eventWeather == null)
                isEventWeather = false;
        }
    }

    /// <summary>
    /// Missing fields keep the values a new CurrentWeather starts with. GpsData is taken from the
    /// current position rather than read from the save.
    /// </summary>
    void LoadEventWeatherData(JSONObject jsonWeatherData)
    {
        CurrentWeather cw = new CurrentWeather();

        JSONObject jsonTemp = jsonWeatherData.GetField("temperature");
        JSONObject jsonWindSpeed = jsonWeatherData.GetField("wind_velocity");
        JSONObject jsonWindDregree = jsonWeatherData.GetField("wind_dregrees");       
        JSONObject jsonStrength = jsonWeatherData.GetField("strength");
        JSONObject jsonPrecipitation = jsonWeatherData.GetField("precipitation");
        JSONObject jsonCondition = jsonWeatherData.GetField("condition");
        JSONObject jsonVisibility = jsonWeatherData.GetField("visibility");
        JSONObject jsonCloudcover = jsonWeatherData.GetField("cloudcover");

        if (jsonTemp != null)
        {
            cw.Temperature = (int)jsonTemp.n;
        }

        if (jsonWindSpeed != null)
        {
            cw.WindVelocity = (int)jsonWindSpeed.n;
        }

        if (jsonWindDregree != null)
        {
            cw.WindDregrees = (int)jsonWindDregree.n;
        }

        if (jsonStrength != null)
        {
            cw.WeatherStrength = (WeatherEnums.WeatherStrength)((int)jsonStrength.n);
        }

        if (jsonPrecipitation != null)
        {
            cw.Precipitation = (WeatherEnums.Preciptation)((int)jsonPrecipitation.n);
        }

        if (jsonCondition != null)
        {
            cw.Condition = (WeatherEnums.WeatherCondition)((int)jsonCondition.n);
        }

        if (jsonVisibility != null)
        {
            cw.Visibility = (int)jsonVisibility.n;
        }

        if (jsonCloudcover != null)
        {
            cw.Cloudcover = (int)jsonCloudcover.n;
        }

        eventWeather = new Weather();
        eventWeather.CurrentWeather = cw;
        eventWeather.GpsData = GPSInfo.Instance.GetGPSData();
    }

    /// <summary>
    /// Copies the four PlayerPrefs strings, URL-escaped, so the result reflects the last SaveValues
    /// call rather than the live state.
    /// </summary>
    public void SerializeValues(ref JSONObject json)
    {
        json.AddField("gps", WWW.EscapeURL(PlayerPrefs.GetString("gps", string.Empty)));
        json.AddField("weather", WWW.EscapeURL(PlayerPrefs.GetString("weather", string.Empty)));
        json.AddField("EventWeather", WWW.EscapeURL(PlayerPrefs.GetString("EventWeather", string.Empty)));
        json.AddField("PotionWeather", WWW.EscapeURL(PlayerPrefs.GetString("PotionWeather", string.Empty)));
    }

    /// <summary>
    /// Writes back only the keys that are present. LoadValues must run afterwards for the restored
    /// values to take effect.
    /// </summary>
    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("gps"))
            PlayerPrefs.SetString("gps", WWW.UnEscapeURL(json.GetField("gps").str));

        if (json.HasField("weather"))
            PlayerPrefs.SetString("weather", WWW.UnEscapeURL(json.GetField("weather").str));

        if (json.HasField("EventWeather"))
            PlayerPrefs.SetString("EventWeather", WWW.UnEscapeURL(json.GetField("EventWeather").str));

        if (json.HasField("PotionWeather"))
            PlayerPrefs.SetString("PotionWeather", WWW.UnEscapeURL(json.GetField("PotionWeather").str));
    }


    /// <summary>
    /// Each coordinate falls back on its own. For example, JSON that holds only latitude keeps
    /// longitude at 13.733.
    /// </summary>
    public static GPSData LoadJsonGpsData(string gpsString)
    {
        JSONObject JsonGpsData = new JSONObject(gpsString, -2, false, false);

        GPSData gpsData = new GPSData(51.05f, 13.733f);

        JSONObject jsonLatitude = JsonGpsData.GetField("latitude");
        JSONObject jsonLongitude = JsonGpsData.GetField("longitude");

        if (jsonLatitude != null)
        {
            gpsData.latitude = jsonLatitude.n;
        }

        if (jsonLongitude != null)
        {
            gpsData.longitude = jsonLongitude.n;
        }

        return gpsData;
    }

    /// <summary>
    /// All thirteen fields are required, and the method returns null as soon as one is missing.
    /// GpsData is left unset here for the caller to fill in.
    /// </summary>
    Weather LoadJsonWeather(string weatherString)
    {
        Weather weather = new Weather();
        CurrentWeather jsonCurrentWeater = new CurrentWeather();
        JSONObject JsonWeatherData = new JSONObject(weatherString, -2, false, false);

        JSONObject jsonTemp = JsonWeatherData.GetField("temperature");
        JSONObject jsonTempFeels = JsonWeatherData.GetField("temperature_feels_like");
        JSONObject jsonWindSpeed = JsonWeatherData.GetField("wind_velocity");
        JSONObject jsonWindDregree = JsonWeatherData.GetField("wind_dregrees");
        JSONObject jsonWindDirection = JsonWeatherData.GetField("wind_direction");
        JSONObject jsonStrength = JsonWeatherData.GetField("strength");
        JSONObject jsonPrecipitation = JsonWeatherData.GetField("precipitation");
        JSONObject jsonCondition = JsonWeatherData.GetField("condition");
        JSONObject jsonPrecipAmount = JsonWeatherData.GetField("precipitation_amount");
        JSONObject jsonPressure = JsonWeatherData.GetField("pressure");
        JSONObject jsonHumidity = JsonWeatherData.GetField("humidity");
        JSONObject jsonVisibility = JsonWeatherData.GetField("visibility");
        JSONObject jsonCloudcover = JsonWeatherData.GetField("cloudcover");

        if (jsonTemp != null)
        {
            jsonCurrentWeater.Temperature = (int)jsonTemp.n;
        }
        else { return null; }

        if (jsonTempFeels != null)
        {
            jsonCurrentWeater.TemperatureFeelsLike = (int)jsonTempFeels.n;
        }
        else { return null; }

        if (jsonWindSpeed != null)
        {
            jsonCurrentWeater.WindVelocity = (int)jsonWindSpeed.n;
        }
        else { return null; }

        if (jsonWindDregree != null)
        {
            jsonCurrentWeater.WindDregrees = (int)jsonWindDregree.n;
        }
        else { return null; }

        if (jsonWindDirection != null)
        {
            jsonCurrentWeater.WindDirection = (WeatherEnums.WindDirection)((int)jsonWindDirection.n);
        }
        else { return null; }

        if (jsonStrength != null)
        {
            jsonCurrentWeater.WeatherStrength = (WeatherEnums.WeatherStrength)((int)jsonStrength.n);
        }
        else { return null; }

        if (jsonPrecipitation != null)
        {
            jsonCurrentWeater.Precipitation = (WeatherEnums.Preciptation)((int)jsonPrecipitation.n);
        }
        else { return null; }

        if (jsonCondition != null)
        {
            jsonCurrentWeater.Condition = (WeatherEnums.WeatherCondition)((int)jsonCondition.n);
        }
        else { return null; }

        if (jsonPrecipAmount != null)
        {
            jsonCurrentWeater.PrecipitationAmount = jsonPrecipAmount.n;
        }
        else { return null; }

        if (jsonPressure != null)
        {
            jsonCurrentWeater.Pressure = (int)jsonPressure.n;
        }
        else { return null; }

        if (jsonHumidity != null)
        {
            jsonCurrentWeater.Humidity = (int)jsonHumidity.n;
        }
        else { return null; }

        if (jsonVisibility != null)
        {
            jsonCurrentWeater.Visibility = (int)jsonVisibility.n;
        }
        else { return null; }

        if (jsonCloudcover != null)
        {
            jsonCurrentWeater.Cloudcover = (int)jsonCloudcover.n;
        }
        else { return null; }

        weather.CurrentWeather = jsonCurrentWeater;


        return weather;
    }


}
