/*
 * Keeps one parsed forecast in memory, filled at start from PlayerPrefs and replaced by downloads.
 * Update starts these hourly, and callers can start one through LoadWeather. ReadForecast turns
 * the service text into date-sorted days plus a table of sun times. SetForecast commits a parsed
 * text and its place to PlayerPrefs and then raises OnWeatherDataChanged. GetWeatherData derives
 * the current weather on demand from the day matching the clock. isLoading and nextRefresh are
 * shared by Update, LoadWeather and the coroutine so that only one download runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Unity.Core.HelperScripts
{
    // Loads the forecast for the player's place from the weather service and keeps the last one,
    // also across restarts (PlayerPrefs "CachedWeather"). The current weather is read from the
    // forecast day of today: condition, precipitation and strength from the weather code and text,
    // the temperature between the day's low (at 3 o'clock) and high (at 15 o'clock), the wind as
    // given.
    //
    // The service answers GET <server>weather/forecast?latitude=..&longitude=..&days=3 with
    // {"weather": [day, ...]}, each day in WeatherFore's fields: "date" (yyyy-MM-dd), "tempMaxC",
    // "tempMinC", "tempMaxF", "tempMinF", "windspeedKmph", "windspeedMiles", "winddirDegree",
    // "winddir16Point", "winddirection", "weatherCode", "weatherDesc", "weatherIconUrl",
    // "precipMM", and optionally "sunrise" and "sunset" (local time, "06:12 AM" or "06:12").
    // Numbers may also come as strings.
    public class StartLoadCachedWeather : MonoBehaviour
    {
        public delegate void WeatherDataChangedHandler(Weather weather);
        public static event WeatherDataChangedHandler OnWeatherDataChanged;

        /// <summary>
        /// Set in Awake; the last instance to wake is the one kept.
        /// </summary>
        public static StartLoadCachedWeather Instance;

        private const string ForecastPath = "weather/forecast";
        private const string DefaultServerURL = "http://api.game-backend.example/";
        private const int ForecastDays = 3;
        private const int RefreshMinutes = 60;

        /// <summary>
        /// Sorted by date after every successful ReadForecast. It is empty only while no forecast
        /// was ever read, which GetWeatherData reports as null before GetForecastDay could index
        /// it.
        /// </summary>
        private List<WeatherFore> forecast = new List<WeatherFore>();
        /// <summary>
        /// Keyed by the day's date at midnight; each value holds sunrise first and sunset second.
        /// </summary>
        private Dictionary<DateTime, DateTime[]> sunTimes = new Dictionary<DateTime, DateTime[]>();
        private GPSData forecastGps;
        private DateTime nextRefresh;
        private bool isLoading;

        private void Awake()
        {
            Instance = this;
            // The first automatic refresh waits a full hour after start; until then the cached
            // forecast is used.
            nextRefresh = DateTime.Now.AddMinutes(RefreshMinutes);

            string cached = PlayerPrefs.GetString("CachedWeather", string.Empty);
            if (!string.IsNullOrEmpty(cached))
            {
                ReadForecast(cached);
                string gpsString = PlayerPrefs.GetString("CachedWeatherGps", string.Empty);
                // A cache without its stored place gets a fixed fallback position, so GetSunTimes
                // and GetWeatherData still have a place.
                forecastGps = string.IsNullOrEmpty(gpsString) ? new GPSData(51.05f, 13.733f) : WeatherSystem.LoadJsonGpsData(gpsString);
            }
        }

        private void Update()
        {
            if (isLoading || DateTime.Now < nextRefresh)
            {
                return;
            }
            // The next check is pushed back before the location test, so with location off this
            // runs once an hour rather than every frame.
            nextRefresh = DateTime.Now.AddMinutes(RefreshMinutes);

            if (PlayerPrefs.GetInt("LocationService", 0) == 1 && GPSInfo.Instance != null)
            {
                LoadWeather(GPSInfo.Instance.GetGPSData());
            }
        }

        public void LoadWeather(GPSData gps)
        {
            if (gps == null || isLoading)
            {
                return;
            }
            // Resetting the timer here keeps Update from starting a second download right after a
            // manual one.
            nextRefresh = DateTime.Now.AddMinutes(RefreshMinutes);
            // StartCoroutine runs DownloadForecast up to its first yield at once, so isLoading is
            // already true when this returns and a second call is turned away.
            StartCoroutine(DownloadForecast(gps));
        }

        private IEnumerator DownloadForecast(GPSData gps)
        {
            isLoading = true;

            string server = ServerCommunicationController.Instance != null ? ServerCommunicationController.Instance.GetServerURL() : DefaultServerURL;
            string url = server + ForecastPath
                + "?latitude=" + gps.latitude.ToString(CultureInfo.InvariantCulture)
                + "&longitude=" + gps.longitude.ToString(CultureInfo.InvariantCulture)
                + "&days=" + ForecastDays;

            WWW www = new WWW(url);
            yield return www;

            // Cleared before the error check so a failed download does not block later attempts.
            // Update retries only when nextRefresh comes round again.
            isLoading = false;

            if (!string.IsNullOrEmpty(www.error))
            {
                DebugController.LogWarning("Weather forecast not loaded: " + www.error);
                yield break;
            }

            SetForecast(www.text, gps);
        }

        // Takes a forecast as the service sends it; a text without forecast days keeps the last one.
        public void SetForecast(string forecastText, GPSData gps)
        {
            if (!ReadForecast(forecastText))
            {
                DebugController.LogWarning("Weather forecast without days: " + forecastText);
                return;
            }
            // The place and the cache are replaced only after a successful read, so a bad answer
            // leaves both memory and PlayerPrefs on the previous forecast.
            forecastGps = gps;

            JSONObject jsonGps = new JSONObject(JSONObject.Type.OBJECT);
            jsonGps.AddField("latitude", gps.latitude);
            jsonGps.AddField("longitude", gps.longitude);
            // The raw text is stored rather than the parsed days, so Awake reads it back through
            // the same ReadForecast.
            PlayerPrefs.SetString("CachedWeather", forecastText);
            PlayerPrefs.SetString("CachedWeatherGps", jsonGps.ToString());
            PlayerPrefs.Save();

            if (OnWeatherDataChanged != null)
            {
                // Subscribers get the weather for the present moment, derived from the forecast
                // just read.
                OnWeatherDataChanged(GetWeatherData());
            }
        }

        // The weather now, from the last forecast; null while there has never been one.
        public Weather GetWeatherData()
        {
            if (forecast.Count == 0)
            {
                return null;
            }

            return new Weather
            {
                CurrentWeather = CreateCurrentWeather(GetForecastDay(DateTime.Now), DateTime.Now),
                GpsData = forecastGps
            };
        }

        // Sunrise and sunset (local time) of the given day, when the forecast has them for that place.
        public bool GetSunTimes(GPSData place, DateTime day, out DateTime sunrise, out DateTime sunset)
        {
            DateTime[] times;
            // The place must lie within one degree of the forecast's place in both latitude and
            // longitude. If it is farther away, or the forecast lacks that day, both outputs are
            // DateTime.MinValue and the result is false.
            if (place != null && forecastGps != null && Mathf.Abs(place.latitude - forecastGps.latitude) < 1f &&
                Mathf.Abs(place.longitude - forecastGps.longitude) < 1f && sunTimes.TryGetValue(day.Date, out times))
            {
                sunrise = times[0];
                sunset = times[1];
                return true;
            }
            sunrise = sunset = DateTime.MinValue;
            return false;
        }

        // Today's forecast day; an old forecast gives its last day, one that starts later its first.
        private WeatherFore GetForecastDay(DateTime now)
        {
            // Relies on the date sort: the last day not after today wins. With days D, D+1 and
            // D+2, today D+1 gives D+1, today D+5 gives D+2, and today D−1 keeps the first day, D.
            WeatherFore day = forecast[0];
            foreach (WeatherFore f in forecast)
            {
                if (f.date.Date <= now.Date)
                {
                    day = f;
                }
            }
            return day;
        }

        private bool ReadForecast(string text)
        {
            JSONObject json = new JSONObject(text);
            JSONObject days = json.GetField("weather");
            // Returns before anything is touched, so the previous forecast and sun times stay in
            // use.
            if (days == null || days.list == null || days.list.Count == 0)
            {
                return false;
            }

            List<WeatherFore> read = new List<WeatherFore>();
            Dictionary<DateTime, DateTime[]> readSunTimes = new Dictionary<DateTime, DateTime[]>();

            foreach (JSONObject jsonDay in days.list)
            {
                WeatherFore day = new WeatherFore();
                // A missing or unreadable date leaves DateTime.MinValue, which sorts that day to
                // the front.
                DateTime.TryParse(Text(jsonDay, "date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out day.date);
                day.date = day.date.Date;
                day.day_Short = day.date.ToString("ddd", CultureInfo.InvariantCulture);
                // The int casts drop fractions, so 12.7 becomes 12.
                day.tempMaxC = (int)Number(jsonDay, "tempMaxC");
                day.tempMinC = (int)Number(jsonDay, "tempMinC");
                day.tempMaxF = (int)Number(jsonDay, "tempMaxF");
                day.tempMinF = (int)Number(jsonDay, "tempMinF");
                day.windspeedKmph = (int)Number(jsonDay, "windspeedKmph");
                day.windspeedMiles = (int)Number(jsonDay, "windspeedMiles");
                day.winddirDegree = (int)Number(jsonDay, "winddirDegree");
                day.winddir16Point = Text(jsonDay, "winddir16Point");
                day.winddirection = Text(jsonDay, "winddirection");
                day.weatherCode = (int)Number(jsonDay, "weatherCode");
                day.weatherDesc = Text(jsonDay, "weatherDesc");
                day.weatherIconUrl = Text(jsonDay, "weatherIconUrl");
                day.precipMM = Number(jsonDay, "precipMM");

                // A weatherCode of zero, which is also what a missing code reads as, falls back to
                // the trimmed, lower-cased description to choose the icon.
                if (day.weatherCode != 0)
                {
                    day.iconID = day.getIconID(day.weatherCode);
                }
                else
                {
                    day.iconID = day.getIconID(day.weatherDesc == null ? null : day.weatherDesc.Trim().ToLowerInvariant());
                }

                DateTime sunrise, sunset;
                string dayString = day.date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " ";
                // An entry is added only when both times parse. The date prefix makes the clock
                // text a full local date and time, as in "yyyy-MM-dd 06:12 AM".
                if (DateTime.TryParse(dayString + Text(jsonDay, "sunrise"), CultureInfo.InvariantCulture, DateTimeStyles.None, out sunrise) &&
                    DateTime.TryParse(dayString + Text(jsonDay, "sunset"), CultureInfo.InvariantCulture, DateTimeStyles.None, out sunset))
                {
                    readSunTimes[day.date] = new DateTime[] { sunrise, sunset };
                }

                read.Add(day);
            }

            // Sorted here because GetForecastDay depends on date order, whatever order the service
            // sends.
            read.Sort((a, b) => a.date.CompareTo(b.date));
            // Both collections are swapped in whole at the end, so readers never see a mix of old
            // and new days.
            forecast = read;
            sunTimes = readSunTimes;
            return true;
        }

        private static CurrentWeather CreateCurrentWeather(WeatherFore day, DateTime now)
        {
            CurrentWeather weather = new CurrentWeather();
            string desc = day.weatherDesc == null ? string.Empty : day.weatherDesc.Trim().ToLowerInvariant();

            // These defaults hold for icon ids the switch does not name: full cloud cover and
            // visibility 10, with no condition set.
            weather.Visibility = 10;
            weather.Cloudcover = 100;

            switch (day.iconID)
            {
                case 0:
                    weather.Condition = WeatherEnums.WeatherCondition.CONDITION_SUNNY;
                    weather.Cloudcover = 10;
                    break;
                case 1:
                    weather.Condition = WeatherEnums.WeatherCondition.CONDITION_CLOUDY;
                    weather.Cloudcover = 40;
                    break;
                case 2:
                    weather.Condition = WeatherEnums.WeatherCondition.CONDITION_CLOUDY;
                    weather.Cloudcover = 90;
                    break;
                case 3:
                    // Strength reads the description first; the strength given here applies only
                    // when the text starts with none of Strength's words.
                    SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_RAIN, WeatherEnums.Preciptation.Rain, Strength(desc, WeatherEnums.WeatherStrength.Light));
                    break;
                case 4:
                    SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_RAIN, WeatherEnums.Preciptation.Rain, Strength(desc, WeatherEnums.WeatherStrength.Heavy));
                    break;
                case 5:
                    SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_SNOW, WeatherEnums.Preciptation.Snow, Strength(desc, WeatherEnums.WeatherStrength.Light));
                    break;
                case 6:
                    SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_SNOW, WeatherEnums.Preciptation.Snow, Strength(desc, WeatherEnums.WeatherStrength.Heavy));
                    break;
                case 7:
                    SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_SLEET, WeatherEnums.Preciptation.Sleet, Strength(desc, WeatherEnums.WeatherStrength.Light));
                    break;
                case 8:
                    if (desc.Contains("snow"))
                    {
                        SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_SNOW, WeatherEnums.Preciptation.Snow, Strength(desc, WeatherEnums.WeatherStrength.Moderate));
                    }
                    else
                    {
                        SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_RAIN, WeatherEnums.Preciptation.Rain, Strength(desc, WeatherEnums.WeatherStrength.Moderate));
                    }
                    // Thunder is added after SetPrecipitation, because that call overwrites
                    // Condition.
                    weather.Condition |= WeatherEnums.WeatherCondition.CONDITION_THUNDER;
                    break;
                case 9:
                    // Frost: ice pellets fall as hail, a blizzard as heavy snow, freezing fog is fog,
                    // freezing drizzle and rain as sleet.
                    switch (day.weatherCode)
                    {
                        case 350:
                        case 374:
                        case 377:
                            SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_HAIL, WeatherEnums.Preciptation.Hail, Strength(desc, WeatherEnums.WeatherStrength.Light));
                            break;
                        case 230:
                            // This case always gives heavy snow, whatever the description says.
                            SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_SNOW, WeatherEnums.Preciptation.Snow, WeatherEnums.WeatherStrength.Heavy);
                            break;
                        case 260:
                            weather.Condition = WeatherEnums.WeatherCondition.CONDITION_FOG;
                            weather.Visibility = 0;
                            break;
                        default:
                            SetPrecipitation(weather, WeatherEnums.WeatherCondition.CONDITION_SLEET, WeatherEnums.Preciptation.Sleet, Strength(desc, WeatherEnums.WeatherStrength.Light));
                            break;
                    }
                    break;
                case 10:
                    weather.Condition = WeatherEnums.WeatherCondition.CONDITION_FOG;
                    // Only the exact description "mist" keeps some visibility, 4; any other fog
                    // gives 0.
                    weather.Visibility = desc == "mist" ? 4 : 0;
                    break;
            }

            // These flags are ORed in after the switch, so they join whatever condition it set,
            // for any icon id.
            if (desc.Contains("patchy"))
            {
                weather.Condition |= WeatherEnums.WeatherCondition.CONDITION_PATCHY;
            }
            if (desc.Contains("drizzle"))
            {
                weather.Condition |= WeatherEnums.WeatherCondition.CONDITION_DRIZZLE;
            }

            // Lowest at 3 o'clock, highest at 15 o'clock.
            float hour = now.Hour + now.Minute / 60f;
            // At 9:00 the cosine term is zero, so dayCurve is 0.5, and a low of 4 with a high of
            // 14 gives 9. The curve repeats every 24 hours and stays between 0 and 1.
            float dayCurve = 0.5f - 0.5f * Mathf.Cos(2f * Mathf.PI * (hour - 3f) / 24f);
            weather.Temperature = Mathf.RoundToInt(Mathf.Lerp(day.tempMinC, day.tempMaxC, dayCurve));
            weather.TemperatureFeelsLike = FeelsLike(weather.Temperature, day.windspeedKmph);

            weather.WindVelocity = day.windspeedKmph;
            weather.WindDregrees = day.winddirDegree;
            // The 16-point name is matched case-insensitively against the enum. When it is missing
            // or unknown, the degrees pick one of 16 sectors of 22.5 degrees: 90 gives sector 4,
            // and 350 rounds to 16 and wraps to 0.
            if (string.IsNullOrEmpty(day.winddir16Point) || !Enum.TryParse(day.winddir16Point, true, out weather.WindDirection))
            {
                weather.WindDirection = (WeatherEnums.WindDirection)(Mathf.RoundToInt(day.winddirDegree / 22.5f) % 16);
            }

            weather.PrecipitationAmount = day.precipMM;
            weather.Pressure = 1013;
            // Pressure is fixed. Humidity is 90 with precipitation or fog and 60 otherwise.
            weather.Humidity = weather.Precipitation != WeatherEnums.Preciptation.None || (weather.Condition & WeatherEnums.WeatherCondition.CONDITION_FOG) != 0 ? 90 : 60;

            return weather;
        }

        private static void SetPrecipitation(CurrentWeather weather, WeatherEnums.WeatherCondition condition, WeatherEnums.Preciptation precipitation, WeatherEnums.WeatherStrength strength)
        {
            // Replaces any earlier Condition with cloudy plus the given kind, so callers may add
            // further flags only after this call.
            weather.Condition = WeatherEnums.WeatherCondition.CONDITION_CLOUDY | condition;
            weather.Precipitation = precipitation;
            weather.WeatherStrength = strength;
            // Heavy gives visibility 5, and any other strength gives 8.
            weather.Visibility = strength == WeatherEnums.WeatherStrength.Heavy ? 5 : 8;
        }

        // The text names the strength where it says "heavy" or "moderate"; otherwise the code's kind.
        private static WeatherEnums.WeatherStrength Strength(string desc, WeatherEnums.WeatherStrength byCode)
        {
            // "moderate or heavy" is tested before "moderate", because that text also starts with
            // "moderate" and would otherwise read as Moderate.
            if (desc.StartsWith("moderate or heavy") || desc.StartsWith("heavy") || desc.StartsWith("torrential"))
            {
                return WeatherEnums.WeatherStrength.Heavy;
            }
            if (desc.StartsWith("moderate"))
            {
                return WeatherEnums.WeatherStrength.Moderate;
            }
            if (desc.StartsWith("light") || desc.StartsWith("patchy"))
            {
                return WeatherEnums.WeatherStrength.Light;
            }
            return byCode;
        }

        // Wind chill below 10 degrees with wind over 4.8 km/h.
        private static int FeelsLike(int temperature, int windKmph)
        {
            // The integer wind is compared with 4.8, so 5 km/h is the least that counts.
            if (temperature > 10 || windKmph <= 4.8f)
            {
                return temperature;
            }
            float v = Mathf.Pow(windKmph, 0.16f);
            // Example: 0 degrees with 20 km/h gives v ≈ 1.615, so 13.12 − 11.37 × 1.615 ≈ −5.24,
            // which rounds to −5.
            return Mathf.RoundToInt(13.12f + 0.6215f * temperature - 11.37f * v + 0.3965f * temperature * v);
        }

        private static string Text(JSONObject json, string field)
        {
            JSONObject value = json.GetField(field);
            if (value == null || value.IsNull)
            {
                return null;
            }
            // Numeric fields come back as invariant text, so a field reads the same whether it was
            // sent as a number or a string. Missing or null fields give null.
            return value.type == JSONObject.Type.NUMBER ? value.n.ToString(CultureInfo.InvariantCulture) : value.str;
        }

        private static float Number(JSONObject json, string field)
        {
            JSONObject value = json.GetField(field);
            if (value == null || value.IsNull)
            {
                return 0f;
            }
            if (value.type == JSONObject.Type.NUMBER)
            {
                return value.n;
            }
            float number;
            // A string that does not parse gives 0, because TryParse sets its output to 0 on
            // failure.
            float.TryParse(value.str, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            return number;
        }
    }
}
