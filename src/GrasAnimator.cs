/*
 * Drives a grass shader's sway from the current wind. On init or enable it picks the renderer
 * material that uses the Custom/Gras shader and subscribes to weather changes; each change maps
 * the wind level to Amount and Periode. FixedUpdate then advances an accumulated time, scaled by
 * Amount and a randomly drifting speed factor, and writes it and Periode to the material.
 */
using UnityEngine;

public class GrasAnimator : MonoBehaviour {

    public float Amount;
    public float Periode;

    private Material material;
    private float passedTime;

    /// <summary>
    /// The speed factor eases toward a target that is redrawn between 1 and 2 whenever the
    /// countdown in changeSpeedInSeconds drops below zero.
    /// </summary>
    private float speedModulatorCurrent = 1;
    private float speedModulatorTarget = 1;
    private float changeSpeedInSeconds = 1;

    private void Awake()
    {
        LaunchController.InitAwake += InitAwake;
    }

    private void InitAwake()
    {
        OnEnable();
    }

    void OnEnable()
    {
        // Sometimes something happens and it is a gras wrongly included in our map => npe, so skip
        if (WeatherSystem.Instance == null) return;

        // get material
        Shader grasShader = Shader.Find("Custom/Gras");
        // If several materials use the shader, the last one wins; if none match, material stays
        // null and FixedUpdate skips the shader writes.
        for (int i = 0; i < renderer.materials.Length; i++)
        {
            if (renderer.materials[i].shader.name == grasShader.name)
            {
                material = renderer.materials[i];
            }
        }

        WeatherSystem.OnWeatherChanged += onWeatherChanged;
        applyWindSpeed(WeatherSystem.Instance.GetWindSpeedTyp());
    }

    void OnDisable()
    {
        WeatherSystem.OnWeatherChanged -= onWeatherChanged;
    }

    private void onWeatherChanged(Weather weather, bool isInstantChange)
    {
        applyWindSpeed(WeatherSystem.Instance.GetWindSpeedTyp());
    }

    void applyWindSpeed(int windSpeedInBaeufort)
    {
        // Higher levels raise Amount and shorten Periode; any value not listed, negative ones
        // included, falls through to the default.
        switch (windSpeedInBaeufort)
        {
            case 0:
                Amount = 0; Periode = 100;
                break;
            case 1:
                Amount = 0.25f; Periode = 75;
                break;
            case 2:
                Amount = 0.50f; Periode = 50;
                break;
            case 3:
                Amount = 0.75f; Periode = 40;
                break;
            case 4:
                Amount = 0.85f; Periode = 25;
                break;
            case 5:
                Amount = 1; Periode = 10;
                break;
            case 6:
                Amount = 1.25f; Periode = 9f;
                break;
            case 7:
                Amount = 1.5f; Periode = 7;
                break;
            case 8:
                Amount = 1.7f; Periode = 6;
                break;
            case 9:
                Amount = 2; Periode = 5;
                break;
            case 10:
                Amount = 2.2f; Periode = 5;
                break; 
            case 11:
                Amount = 2.5f; Periode = 4;
                break;
            case 12:
                Amount = 2.8f; Periode = 3;
                break;
            // set for storm and windspeed beyond 12
            default:
                Amount = 3; Periode = 2;
                break;
        }
    }

    void FixedUpdate()
    {
        changeSpeedInSeconds -= Time.fixedDeltaTime;
        if (changeSpeedInSeconds < 0)
        {
            changeSpeedInSeconds = Random.Range(0.5f, 1.5f);
            speedModulatorTarget = Random.Range(1.0f, 2.0f);
        }
        // Lerp with t = fixedDeltaTime closes a fixed share of the gap each step, e.g. with a step
        // of 0.02, moving from 1 toward 2 gives 1.02.
        speedModulatorCurrent = Mathf.Lerp(speedModulatorCurrent, speedModulatorTarget, Time.fixedDeltaTime);

        // Example: wind 3 gives Amount 0.75, so each step adds 0.075 times the factor, between
        // 0.075 and 0.15; wind 0 freezes the time.
        passedTime += (Amount / 10) * speedModulatorCurrent;

        if(material != null)
        {
            material.SetFloat("_DeltaTime", passedTime);
            material.SetFloat("_Periode", Periode);
        }        
    }
}
