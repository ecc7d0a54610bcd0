/*
 * Drives a weather station prop from weather data delivered by a static WeatherSystem event: a
 * spinning anemometer, a wind vane turned relative to the current stage direction, and a tinted,
 * offset thermometer material. Awake subscribes SetWeather, and OnDestroy unsubscribes it. The
 * first SetWeather call applies its values at once through FastChange. Later calls store target
 * values and set isSmoothing, and Update then runs SmoothChange each frame for blendTimeSec
 * seconds before copying the targets into the current fields. The three Set* methods are the only
 * places that touch the visuals.
 */
using UnityEngine;

public class WeatherStation : MonoBehaviour
{
    public GameObject Anemometer;
    public GameObject Windwise;
    public Color ThermometerHotColor;
    public Color ThermometerColdColor;
    public Color ThermometerMiddleColor;

    private Color thermometerColor;

    /// <summary>
    /// Both come from renderer.materials, so the renderer needs at least three material slots, and
    /// indices 1 and 2 must be the thermometer materials.
    /// </summary>
    private Material therometerMaterial;
    private Material therometerMaterialFixed;

    private int currentWindStrenght;
    private int currentWindDirection;
    private int newWindStrenght;
    private int newWindDirection;

    private int currentTemperature;
    private int newTemperature;

    private bool isSmoothing;
    private float startTime;
    private float blendTimeSec = 10.0f; // Time in seconds to transition.
    /// <summary>
    /// Scratch value reused for each of the three blended quantities in SmoothChange.
    /// </summary>
    private float delta;

    private Vector3 AnemometerRotationAxis = new Vector3(0, 1, 0);
    private float rotation = 1.0f;

    private bool isFirstRun = true;

    public int Temperature;

    void Awake()
    {
        // Reading renderer.materials gives this object its own material instances, so tinting them
        // does not change other objects that share the same asset.
        therometerMaterial = renderer.materials[1];
        therometerMaterialFixed = renderer.materials[2];
        WeatherSystem.InformWeatherStation += new WeatherSystem.WeatherStationInformer(SetWeather);
        if (WeatherSystem.Instance != null)
        {
            WeatherSystem.Instance.GetWeatherDataForWeatherStation();
        }
    }

    void OnDestroy()
    {
        // Removing a new delegate works because C# delegates with the same target and method
        // compare equal. Without this line, the static event would keep calling a destroyed
        // object.
        WeatherSystem.InformWeatherStation -= new WeatherSystem.WeatherStationInformer(SetWeather);
    }

    // Update is called once per frame
    void Update()
    {
        if (isSmoothing)
        {
            if (Time.time < startTime + blendTimeSec)
            {
                SmoothChange();
            }
            else
            {
                currentWindStrenght = newWindStrenght;
                currentWindDirection = newWindDirection;
                currentTemperature = newTemperature;
                isSmoothing = false;
            }
        }
        // rotation holds the wind strength. Multiplying by about 57.3 (degrees per radian) spins
        // the anemometer at that many radians per second, in the negative direction about the Y
        // axis.
        Anemometer.transform.Rotate(AnemometerRotationAxis, -57.29578f * rotation * Time.deltaTime);
    }

    public void SetWeather(int windStrenght, int windDirection, int temperature)
    {
        if (isFirstRun)
        {
            currentWindDirection = windDirection;
            currentWindStrenght = windStrenght;
            currentTemperature = temperature;
            FastChange();
            isFirstRun = false;
        }
        else
        {
            newWindStrenght = windStrenght;
            newWindDirection = windDirection;
            newTemperature = temperature;
            startTime = Time.time;
            isSmoothing = true;
        }
    }

    void FastChange()
    {
        SetTemperature(currentTemperature);
        SetWindDirection(currentWindDirection);
        SetWindStrenght(currentWindStrenght);
    }

    void SmoothChange()
    {
        // Each call passes the current time, the blend window, and the start and target values of
        // one quantity.
        delta = Helpers.FXLinear(Time.time, startTime, startTime + blendTimeSec, currentWindDirection, newWindDirection);
        SetWindDirection(delta);
        delta = Helpers.FXLinear(Time.time, startTime, startTime + blendTimeSec, currentWindStrenght, newWindStrenght);
        SetWindStrenght(delta);
        delta = Helpers.FXLinear(Time.time, startTime, startTime + blendTimeSec, currentTemperature, newTemperature);
        SetTemperature(delta);
    }

    [ContextMenu("Test Temperature")]
    void TestTemperature()
    {
        newTemperature = Temperature;
        startTime = Time.time;
        isSmoothing = true;
    }

    void SetTemperature(float temperature)
    {
        // The -10 to 40 range is mapped to a vertical texture offset between 1 and 0.5 on
        // "_Diffuse". Only the first material gets the offset, while both get the colour.
        Vector2 TemperatureOffset = new Vector2(0, Helpers.FXLinear(temperature, -10, 40, 1f, 0.5f));

        float lerpColorModifier;
        // Below zero, the colour blends from cold to middle over -10 to 0. From zero up, it blends
        // from middle to hot over 0 to 30. Color.Lerp clamps its factor to 0–1, so values outside
        // these ranges keep the end colours.
        if (temperature < 0f)
        {
            lerpColorModifier = Helpers.FXLinear(temperature, -10, 0f, 0.0f, 1.0f);
            thermometerColor = Color.Lerp(ThermometerColdColor, ThermometerMiddleColor, lerpColorModifier);
        }
        else
        {
            lerpColorModifier = Helpers.FXLinear(temperature, 0f, 30f, 0.0f, 1.0f);
            thermometerColor = Color.Lerp(ThermometerMiddleColor, ThermometerHotColor, lerpColorModifier);
        }

        therometerMaterial.SetColor("_TempColor", thermometerColor);
        therometerMaterial.SetTextureOffset("_Diffuse", TemperatureOffset);
        therometerMaterialFixed.SetColor("_TempColor", thermometerColor);
    }

    void SetWindDirection(float windDirection)
    {
        // 180 is the default when there is no StageController or the stage direction is not one of
        // the four cases.
        int yAngle = 180;

        if (StageController.Instance != null)
        {
            Stage CurrentStage = StageController.Instance.GetActualStage();
            switch (CurrentStage.Direction)
            {
                case Stage.StageDirection.South:
                    yAngle = 180;
                    break;
                case Stage.StageDirection.West:
                    yAngle = 90;
                    break;
                case Stage.StageDirection.North:
                    yAngle = 0;
                    break;
                case Stage.StageDirection.East:
                    yAngle = 270;
                    break;
            }
        }
        // For example, a West stage (90) with a wind direction of 300 gives 390 % 360, which is 30
        // degrees.
        Vector3 rot = new Vector3(0, (yAngle + windDirection) % 360, 0);
        Windwise.transform.localEulerAngles = rot;
    }

    void SetWindStrenght(float windSpeed)
    {
        rotation = windSpeed;
    }
}
