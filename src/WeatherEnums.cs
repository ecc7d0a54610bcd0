// The weather's enums. WeatherCondition is a bit set whose values are also the task and
// achievement ids of each condition (sunny 1, cloudy 2, rain 8, snow 16, sleet 32, hail 64,
// fog 128, thunder 256).
public static class WeatherEnums
{
    public enum DayTime
    {
        Day,
        Night,
        Sunrise,
        Sunset,
        all
    }

    public enum Preciptation
    {
        None = 0,
        NoPrecipitation = None,
        Rain,
        Snow,
        Sleet,
        Hail
    }

    [System.Flags]
    public enum WeatherCondition
    {
        CONDITION_SUNNY = 1,
        CONDITION_CLOUDY = 2,
        CONDITION_DRIZZLE = 4,
        CONDITION_RAIN = 8,
        CONDITION_SNOW = 16,
        CONDITION_SLEET = 32,
        CONDITION_HAIL = 64,
        CONDITION_FOG = 128,
        CONDITION_THUNDER = 256,
        CONDITION_PATCHY = 512
    }

    public enum WeatherPotionType
    {
        None = 0,
        FogPotion,
        HailPotion,
        RainPotion,
        SunPotion,
        SnowPotion,
        ThunderPotion
    }

    // The weather an ambient sound config is meant for (read by name from the audio config XML).
    public enum WeatherSoundCondition
    {
        all,
        Sunny,
        Cloudy,
        Rain,
        Snow,
        Fog,
        Thunder
    }

    public enum WeatherStrength
    {
        None = 0,
        Light,
        STRENGTH_LIGHT = Light,
        Moderate,
        Heavy
    }

    // The 16 compass points, in steps of 22.5 degrees from north.
    public enum WindDirection
    {
        N, NNE, NE, ENE, E, ESE, SE, SSE, S, SSW, SW, WSW, W, WNW, NW, NNW
    }
}
