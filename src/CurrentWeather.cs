// The weather at one moment. Temperatures in degrees Celsius, wind in km/h and degrees,
// precipitation in mm, visibility in km, cloud cover and humidity in percent, pressure in hPa.
[System.Serializable]
public class CurrentWeather
{
    public int Temperature;
    public int TemperatureFeelsLike;
    public int WindVelocity;
    public int WindDregrees;
    public WeatherEnums.WindDirection WindDirection;
    public WeatherEnums.WeatherStrength WeatherStrength;
    public WeatherEnums.Preciptation Precipitation;
    public WeatherEnums.WeatherCondition Condition;
    public float PrecipitationAmount;
    public int Pressure;
    public int Humidity;
    public int Visibility;
    public int Cloudcover;
}
