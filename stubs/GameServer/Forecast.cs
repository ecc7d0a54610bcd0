// Stand-in for the weather service behind the game backend's weather/forecast, written for this project's scripts.
using System;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    // A plain forecast from the date and the place: temperatures by season and latitude, the sky rotating by day,
    // sunrise and sunset from the sun's declination. Days in the fields of the game's WeatherFore.
    public static class Forecast
    {
        static readonly string[] Points = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };

        public static JsonObject Days(double latitude, double longitude, int days, DateTime firstDay)
        {
            var list = new JsonArray();
            for (int i = 0; i < Math.Max(1, Math.Min(days, 14)); i++) list.Add(Day(latitude, longitude, firstDay.Date.AddDays(i)));
            return new JsonObject { ["weather"] = list };
        }

        static JsonObject Day(double latitude, double longitude, DateTime date)
        {
            int dayNumber = (int)(date - new DateTime(2000, 1, 1)).TotalDays;
            double absLat = Math.Abs(latitude);

            // Warmest in mid July in the north, mid January in the south; colder and more seasonal away from the equator.
            double season = Math.Cos(2 * Math.PI * (date.DayOfYear - 196) / 365.25) * (latitude < 0 ? -1 : 1);
            double mean = 29 - 0.4 * absLat + 0.2 * absLat * season + 2.5 * Math.Sin(dayNumber * 1.7 + longitude * 0.1);
            int maxC = (int)Math.Round(mean + 4), minC = (int)Math.Round(mean - 4);

            int sky = Mod(dayNumber + (int)Math.Round(latitude) + (int)Math.Round(longitude), 6);
            bool cold = mean < 1;
            int code; string desc; double precip = 0;
            switch (sky)
            {
                case 0: code = 113; desc = "Sunny"; break;
                case 1: code = 116; desc = "Partly cloudy"; break;
                case 2: code = 119; desc = "Cloudy"; break;
                case 3:
                    if (cold) { code = 326; desc = "Light snow"; } else { code = 296; desc = "Light rain"; }
                    precip = 1.2;
                    break;
                case 4:
                    if (mean < 5) { code = 248; desc = "Fog"; } else { code = 122; desc = "Overcast"; }
                    break;
                default:
                    if (cold) { code = 332; desc = "Moderate snow"; precip = 5.8; }
                    else if (mean > 20) { code = 389; desc = "Moderate or heavy rain in area with thunder"; precip = 9.5; }
                    else { code = 302; desc = "Moderate rain"; precip = 5.8; }
                    break;
            }

            int windKmph = 6 + Mod(dayNumber * 7 + (int)absLat, 19) + (precip > 0 ? 6 : 0);
            int windDegree = Mod(dayNumber * 67 + (int)Math.Round(longitude) * 3, 360);
            string point = Points[(int)Math.Round(windDegree / 22.5) % 16];

            // Sunrise and sunset in the place's local time (its zone taken from the longitude), from the sun's declination.
            double declination = -23.44 * Math.Cos(2 * Math.PI * (date.DayOfYear + 10) / 365.0) * Math.PI / 180;
            double cosHour = -Math.Tan(latitude * Math.PI / 180) * Math.Tan(declination);
            double halfDay = Math.Acos(Math.Max(-1, Math.Min(1, cosHour))) * 180 / Math.PI / 15;
            double noon = 12 + Math.Round(longitude / 15) - longitude / 15;

            return new JsonObject
            {
                ["date"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["tempMaxC"] = maxC,
                ["tempMinC"] = minC,
                ["tempMaxF"] = (int)Math.Round(maxC * 9 / 5.0 + 32),
                ["tempMinF"] = (int)Math.Round(minC * 9 / 5.0 + 32),
                ["windspeedKmph"] = windKmph,
                ["windspeedMiles"] = (int)Math.Round(windKmph * 0.621371),
                ["winddirDegree"] = windDegree,
                ["winddir16Point"] = point,
                ["winddirection"] = point,
                ["weatherCode"] = code,
                ["weatherDesc"] = desc,
                ["weatherIconUrl"] = string.Empty,
                ["precipMM"] = precip,
                ["sunrise"] = Clock(noon - halfDay),
                ["sunset"] = Clock(noon + halfDay)
            };
        }

        static string Clock(double hours)
        {
            int minutes = (int)Math.Round(Math.Max(0, Math.Min(23 * 60 + 59, hours * 60)));
            return (minutes / 60).ToString("00") + ":" + (minutes % 60).ToString("00");
        }

        static int Mod(int a, int m) { return ((a % m) + m) % m; }
    }
}
