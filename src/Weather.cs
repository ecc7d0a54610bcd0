// One weather report: the weather itself and the place it belongs to.
[System.Serializable]
public class Weather
{
    public CurrentWeather CurrentWeather;
    public GPSData GpsData;
}
