/*
 * Computes a target look from the day phase's preset, greys it by weather, and applies it either
 * at once or through a timed blend that Update advances each frame. Apply alone writes the sky
 * material and the ambient light and fires the three static events. It also records what it
 * applied as current, which the next blend starts from. ChangeSky remembers the weather so that a
 * day-phase event from SunSystem can re-blend with it.
 */
using UnityEngine;

// Colours the sky, the ambient light and the frog's rim light for the phase of the day, dimmed by
// clouds, precipitation and thunder; blends to a new look over BlendSeconds unless the change is
// instant or the first one.
public class SkyChange2 : MonoBehaviour
{
    [System.Serializable]
    public class SkySetting
    {
        public Color32 SkyColor;
        public Color32 AmbientColor;
        public Color32 RimColor;
        public float RimPower;
        public Color32 LightColor;
    }

    public delegate void RimColorChangedHandler(Color32 rimColor);
    public delegate void RimPowerChangedHandler(float rimPower);
    public delegate void LightSettingsChangedHandler(Color32 lightColor);

    public static event RimColorChangedHandler OnRimColorChanged;
    public static event RimPowerChangedHandler OnRimPowerChanged;
    public static event LightSettingsChangedHandler OnLightSettingsChanged;

    public GameObject Sky;
    public float BlendSeconds = 10f;

    public SkySetting Day = new SkySetting { SkyColor = new Color32(110, 180, 240, 255), AmbientColor = new Color32(200, 200, 200, 255), RimColor = new Color32(255, 255, 230, 255), RimPower = 3f, LightColor = new Color32(255, 255, 255, 255) };
    public SkySetting Night = new SkySetting { SkyColor = new Color32(15, 25, 60, 255), AmbientColor = new Color32(60, 70, 110, 255), RimColor = new Color32(120, 140, 220, 255), RimPower = 5f, LightColor = new Color32(110, 120, 170, 255) };
    public SkySetting Sunrise = new SkySetting { SkyColor = new Color32(240, 170, 120, 255), AmbientColor = new Color32(200, 160, 140, 255), RimColor = new Color32(255, 190, 130, 255), RimPower = 2.5f, LightColor = new Color32(255, 210, 170, 255) };
    public SkySetting Sunset = new SkySetting { SkyColor = new Color32(230, 120, 80, 255), AmbientColor = new Color32(190, 130, 110, 255), RimColor = new Color32(255, 150, 90, 255), RimPower = 2.5f, LightColor = new Color32(255, 180, 140, 255) };

    /// <summary>
    /// Colour that weather dimming pulls every colour toward; ForWeather decides how far.
    /// </summary>
    private static readonly Color32 Grey = new Color32(128, 128, 128, 255);

    /// <summary>
    /// Starts true so the first ChangeSky applies at once instead of blending from current, which
    /// until then is a SkySetting with default colours.
    /// </summary>
    private bool isFirstRun = true;
    private CurrentWeather lastWeather;
    private SkySetting from = new SkySetting();
    private SkySetting current = new SkySetting();
    private SkySetting target = new SkySetting();
    private bool isBlending;
    private float blendStartTime;

    private void OnEnable()
    {
        SunSystem.OnDayTimeChanged += OnDayTimeChanged;
    }

    private void OnDisable()
    {
        SunSystem.OnDayTimeChanged -= OnDayTimeChanged;
    }

    private void Update()
    {
        if (!isBlending)
        {
            return;
        }
        // The blend fraction grows linearly: with BlendSeconds 10, four seconds after the start t
        // is 0.4. A BlendSeconds of zero or less jumps straight to the target on the next frame.
        float t = BlendSeconds > 0f ? (Time.time - blendStartTime) / BlendSeconds : 1f;
        if (t >= 1f)
        {
            t = 1f;
            // Clamping to 1 makes the last frame apply exactly the target, and clearing the flag
            // stops further writes until the next ChangeSky.
            isBlending = false;
        }
        Apply(Lerp(from, target, t));
    }

    public void SetIsFirstRun(bool newIsFirstRun)
    {
        isFirstRun = newIsFirstRun;
    }

    public void ChangeSky(CurrentWeather weather, WeatherEnums.DayTime dayTime, bool changeFast)
    {
        lastWeather = weather;
        // The target is computed before the branch, so the instant path and the blended path end
        // at the same look.
        target = ForWeather(ForDayTime(dayTime), weather);

        if (changeFast || isFirstRun)
        {
            isFirstRun = false;
            isBlending = false;
            Apply(target);
        }
        else
        {
            // The blend starts from whatever was last applied, even in the middle of a blend, so a
            // change during a blend continues from the present colours instead of jumping.
            from = current;
            blendStartTime = Time.time;
            isBlending = true;
        }
    }

    private void OnDayTimeChanged(WeatherEnums.DayTime dayTime)
    {
        // Before the first ChangeSky no weather is known, so day-phase events are ignored until
        // then.
        if (lastWeather != null)
        {
            ChangeSky(lastWeather, dayTime, false);
        }
    }

    private SkySetting ForDayTime(WeatherEnums.DayTime dayTime)
    {
        switch (dayTime)
        {
            case WeatherEnums.DayTime.Night:
                return Night;
            case WeatherEnums.DayTime.Sunrise:
                return Sunrise;
            case WeatherEnums.DayTime.Sunset:
                return Sunset;
            default:
                return Day;
        }
    }

    // Full cloud cover greys the sky by 40 percent, precipitation and thunder by 15 percent each.
    private static SkySetting ForWeather(SkySetting setting, CurrentWeather weather)
    {
        // The dimming adds up to at most 0.7. With Cloudcover 50 and rain, 0.5 × 0.4 + 0.15 =
        // 0.35, so each colour moves 35 percent of the way to Grey. A null weather leaves the
        // preset's colours as they are.
        float dim = 0f;
        if (weather != null)
        {
            // Cloudcover is clamped to 0 to 100 first, so out-of-range values still give at most
            // 0.4.
            dim = Mathf.Clamp01(weather.Cloudcover / 100f) * 0.4f;
            if (weather.Precipitation != WeatherEnums.Preciptation.None)
            {
                dim += 0.15f;
            }
            if ((weather.Condition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) != 0)
            {
                dim += 0.15f;
            }
        }

        // A new SkySetting is returned, so dimming never changes the public presets. RimPower is
        // copied without dimming.
        return new SkySetting
        {
            SkyColor = Color32.Lerp(setting.SkyColor, Grey, dim),
            AmbientColor = Color32.Lerp(setting.AmbientColor, Grey, dim),
            RimColor = Color32.Lerp(setting.RimColor, Grey, dim),
            RimPower = setting.RimPower,
            LightColor = Color32.Lerp(setting.LightColor, Grey, dim)
        };
    }

    private static SkySetting Lerp(SkySetting a, SkySetting b, float t)
    {
        return new SkySetting
        {
            SkyColor = Color32.Lerp(a.SkyColor, b.SkyColor, t),
            AmbientColor = Color32.Lerp(a.AmbientColor, b.AmbientColor, t),
            RimColor = Color32.Lerp(a.RimColor, b.RimColor, t),
            RimPower = Mathf.Lerp(a.RimPower, b.RimPower, t),
            LightColor = Color32.Lerp(a.LightColor, b.LightColor, t)
        };
    }

    private void Apply(SkySetting setting)
    {
        // Stored first so that a later blend starts from exactly this setting.
        current = setting;

        if (Sky != null && Sky.renderer != null)
        {
            Sky.renderer.material.SetColor("_SkyColor", setting.SkyColor);
        }
        RenderSettings.ambientLight = setting.AmbientColor;

        // Each event is checked for subscribers, because invoking an event that has none would
        // throw.
        if (OnRimColorChanged != null)
        {
            OnRimColorChanged(setting.RimColor);
        }
        if (OnRimPowerChanged != null)
        {
            OnRimPowerChanged(setting.RimPower);
        }
        if (OnLightSettingsChanged != null)
        {
            OnLightSettingsChanged(setting.LightColor);
        }
    }
}
