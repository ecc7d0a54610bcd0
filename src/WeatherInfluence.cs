/*
 * Blends the renderer on this object between a diffuse shader and a snow shader according to the
 * weather, storing the snow amount in each material's _Snow float. Awake looks both shaders up by
 * name. OnEnable, which InitAwake also calls, returns early without a weather system; otherwise it
 * subscribes to weather and tutorial checkpoint events and matches the current weather, copying
 * the snow amount from the object tagged Platform. Changes either snap at once through
 * InstantWeatherChange or ramp through the IncreaseSnow and DecreaseSnow coroutines. These are
 * stopped by name before a new one starts, so only one ramp runs.
 */
using UnityEngine;
using System.Collections;

public class WeatherInfluence : MonoBehaviour 
{
    Shader mobileDiffuseShader;
    Shader snowShader;
    /// <summary>
    /// Read only in Awake to pick the snow shader variant; OnWeatherChanged's thaw branches compare
    /// material 0 against that variant's literal name.
    /// </summary>
    public bool SnowAltersVertices = true;
	/// <summary>
	/// Only the initializer sets it true, and it is cleared two seconds after enabling or on the
	/// first weather change, so the snap-instead-of-ramp window happens once per component
	/// lifetime.
	/// </summary>
	bool firstWeatherChange = true;

    /// <summary>
    /// Ramp length for IncreaseSnow, set by tutorial checkpoint events. It is 0 until one arrives,
    /// and then IncreaseSnow skips its loop and sets the final 0.8 at once.
    /// </summary>
    int timeInSecondsTillFullySnowed;

    void Awake()
    {
        mobileDiffuseShader = Shader.Find("Custom/DiffuseFixedLightPositionForShadows");
        if (SnowAltersVertices)
        {
            snowShader = Shader.Find("Custom/SnowShader");
        }
        else
        {
            snowShader = Shader.Find("Custom/SnowShaderWithoutSnowIncrease");
        }
        LaunchController.InitAwake += InitAwake;
    }

    private void InitAwake()
    {
        OnEnable();
    }

    void OnEnable()
    {
        if (!WeatherSystem.Instance)
        {
            return ;
        }

        FirstThreeMinutesController.OnCheckPointReached += OnCheckPointReached;

        DisableDelayedFirstWeatherChange();
        WeatherSystem.OnWeatherChanged += OnWeatherChanged;

        if (WeatherSystem.Instance && WeatherSystem.Instance.GetCurrentWeather() != null)
        {
            if (WeatherSystem.Instance.IsLastWeatherChangedInstant())
            {
                InstantWeatherChange();           
            }
            else
            {
                // The platform's first material is the reference snow amount, so this object
                // starts at the platform's level when enabled mid-transition.
                GameObject platform = GameObject.FindGameObjectWithTag("Platform");

                if(platform == null)
                {
                    // Returning here keeps the event subscriptions made above, so later weather
                    // changes are still handled.
                    Debug.LogError("Unable to find Plattform. Can't set SnowShader!");
                    return;
                }

                Renderer platformRenderer = platform.GetComponentInChildren<Renderer>();

                // Entered when it is snowing or the platform already carries a _Snow value.
                if ((WeatherSystem.Instance.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0 || platformRenderer.materials[0].HasProperty("_Snow"))
                {
                    // Only materials already on the diffuse or the snow shader are switched;
                    // materials with other shaders are left alone.
                    for(int i=0; i < renderer.materials.Length; i++)
                    {
                        if(renderer.materials[i].shader.name == mobileDiffuseShader.name || renderer.materials[i].shader.name == snowShader.name)
                        {
                            renderer.materials[i].shader = snowShader;
                            renderer.materials[i].SetTexture("_SnowTex", Resources.Load("Textures/SnowTexture") as Texture);

                            if(platformRenderer.materials[0].HasProperty("_Snow"))
                            {
                                renderer.materials[i].SetFloat("_Snow", platformRenderer.materials[0].GetFloat("_Snow"));

                                // Coroutines are stopped before each start inside the loop, so
                                // with several matching materials only the last ramp keeps
                                // running; each ramp updates every snow-shaded material anyway.
                                StopSnowCoroutines();

                                if ((WeatherSystem.Instance.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0)
                                {
                                    StartCoroutine("IncreaseSnow");
                                }
                                else
                                {
                                    StartCoroutine("DecreaseSnow");
                                }
                            }
                            else
                            {
                                StopSnowCoroutines();

                                // The ramp starts from the first snow-shaded material's current
                                // _Snow and rises to 0.8.
                                StartCoroutine("IncreaseSnow");
                            }
                        }
                    }
                }
                else
                {
                    // Reached only when it is not snowing and the platform's first material has no
                    // _Snow property.
                    for(int i=0; i < renderer.materials.Length; i++)
                    {
                        if(renderer.materials[i].shader.name == snowShader.name)
                        {   
                            if(platformRenderer.materials[0].HasProperty("_Snow"))
                            {
                                renderer.materials[i].SetFloat("_Snow", platformRenderer.materials[0].GetFloat("_Snow"));
                            }
                            else
                            {
                                renderer.materials[i].shader = mobileDiffuseShader;
                            }
                        }
                    }

                    StopSnowCoroutines();

                    StartCoroutine("DecreaseSnow");
                }                
            }
        }
        else
        {
            // With no current weather, only the first material is set back to the diffuse shader.
            renderer.materials[0].shader = mobileDiffuseShader;
        }
    }

    private void OnCheckPointReached(int currentCheckPoint)
    {
        // Checkpoint 8 shortens the snow ramp to 20 seconds; every other checkpoint gives 120.
        if(currentCheckPoint == 8)
        {
            timeInSecondsTillFullySnowed = 20;
        }
        else
        {
            timeInSecondsTillFullySnowed = 120;
        }
    }

	private void DisableDelayedFirstWeatherChange()
	{
		// Weather changes within two seconds of enabling snap instead of ramping; see
		// OnWeatherChanged.
		Invoke("DisableFirstWeatherChange", 2);
	}

	private void DisableFirstWeatherChange()
	{
		firstWeatherChange = false;
	}

    void OnDisable()
    {
        WeatherSystem.OnWeatherChanged -= OnWeatherChanged;
        FirstThreeMinutesController.OnCheckPointReached -= OnCheckPointReached;
    }

    void OnDestroy()
    {
        LaunchController.InitAwake -= InitAwake;
    }

    void StopSnowCoroutines()
    {
        StopCoroutine("IncreaseSnow");
        StopCoroutine("DecreaseSnow");
    }

    void InstantWeatherChange()
    {
        StopSnowCoroutines();

        if (WeatherSystem.Instance && WeatherSystem.Instance.GetCurrentWeather() != null && (WeatherSystem.Instance.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0)
        {
            for(int i=0; i < renderer.materials.Length; i++)
            {
                if(renderer.materials[i].shader.name == mobileDiffuseShader.name)
                {
                    renderer.materials[i].shader = snowShader;
                    // 0.8 is the same fully snowed value IncreaseSnow ramps to.
                    renderer.materials[i].SetFloat("_Snow", 0.8f);
                }
            }
        }
        else
        {
            for(int i=0; i < renderer.materials.Length; i++)
            {
                if(renderer.materials[i].shader.name == snowShader.name)
                {
                    renderer.materials[i].shader = mobileDiffuseShader;
                }
            }
        }
    }

    void OnWeatherChanged(Weather weather, bool isInstantChange)
    {
        // Inactive objects ignore the event; OnEnable resyncs them when they become active again.
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        if (isInstantChange)
        {
            InstantWeatherChange();     
            firstWeatherChange = false;
        }
        else if (firstWeatherChange)
        {
            // The first non-instant change inside the two-second window snaps to full snow without
            // a ramp; if it is not snowing, nothing changes.
            firstWeatherChange = false;

            StopSnowCoroutines();

            if (WeatherSystem.Instance && WeatherSystem.Instance.GetCurrentWeather() != null && (WeatherSystem.Instance.GetCurrentWeather().Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0)
            {
                for(int i=0; i < renderer.materials.Length; i++)
                {
                    if(renderer.materials[i].shader.name == mobileDiffuseShader.name)
                    {
                        renderer.materials[i].shader = snowShader;
                        renderer.materials[i].SetFloat("_Snow", 0.8f);
                    }
                }
            }
        }
        else
        {
            // The condition here is read from the event's weather, not from WeatherSystem.
            if ((weather.CurrentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0)
            {
                for(int i=0; i < renderer.materials.Length; i++)
                {
                    if(renderer.materials[i].shader == mobileDiffuseShader)
                    {
                        renderer.materials[i].shader = snowShader;
                        renderer.materials[i].SetTexture("_SnowTex", Resources.Load("Textures/SnowTexture") as Texture);
                    }
                }
                StopSnowCoroutines();

                StartCoroutine("IncreaseSnow");
            }
            else if(SnowAltersVertices)
            {
                // A thaw starts only when the first material currently uses the snow variant
                // chosen by SnowAltersVertices.
                if (renderer.materials[0].shader.name == "Custom/SnowShader")
                {
                    StopSnowCoroutines();

                    StartCoroutine("DecreaseSnow");
                }
            }
            else
            {
                if (renderer.materials[0].shader.name == "Custom/SnowShaderWithoutSnowIncrease")
                {
                    StopSnowCoroutines();

                    StartCoroutine("DecreaseSnow");
                }
            }
        }
    }

    IEnumerator IncreaseSnow()
    {
        float elapsedTime = 0.0f;
        float time = (float)timeInSecondsTillFullySnowed;
        float startBlend = 0f;
        for(int i=0; i < renderer.materials.Length; i++)
        {
            if(renderer.materials[i].shader == snowShader)
            {
                startBlend = renderer.materials[i].GetFloat("_Snow");
                break;
            }
        }
        float blendTo = 0.8f;
        while (elapsedTime < time)
        {
            for(int i=0; i < renderer.materials.Length; i++)
            {
                if(renderer.materials[i].shader == snowShader)
                {
                    renderer.materials[i].SetFloat("_Snow", Mathf.Lerp(startBlend, blendTo, ((elapsedTime / time))));
                }
            }

            // Time advances by the fixed timestep per rendered frame, not by frame time, so the
            // ramp lasts time divided by fixedDeltaTime frames. Example: 120 seconds with a 0.02
            // fixedDeltaTime takes 6000 frames.
            elapsedTime += Time.fixedDeltaTime;

            yield return new WaitForEndOfFrame();
        }
        for(int i=0; i < renderer.materials.Length; i++)
        {
            if(renderer.materials[i].shader == snowShader)
            {
                // Lerp with 1 sets the exact target 0.8 after the loop, covering the last step and
                // a zero duration.
                renderer.materials[i].SetFloat("_Snow", Mathf.Lerp(startBlend, blendTo, 1f));
            }
        }
    }

    IEnumerator DecreaseSnow()
    {
        float elapsedTime = 0.0f;
        // A thaw always takes 30 of these per-frame counted seconds, whatever the checkpoint.
        float time = 30f;
        float startBlend = 0f;
        for(int i=0; i < renderer.materials.Length; i++)
        {
            if(renderer.materials[i].shader == snowShader)
            {
                startBlend = renderer.materials[i].GetFloat("_Snow");
                break;
            }
        }
        float blendTo = 0.0f;
        while (elapsedTime < time)
        {
            for(int i=0; i < renderer.materials.Length; i++)
            {
                if(renderer.materials[i].shader == snowShader)
                {
                    renderer.materials[i].SetFloat("_Snow", Mathf.Lerp(startBlend, blendTo, ((elapsedTime / time))));
                }
            }

            elapsedTime += Time.fixedDeltaTime;

            yield return new WaitForEndOfFrame();
        }
        for(int i=0; i < renderer.materials.Length; i++)
        {
            if(renderer.materials[i].shader == snowShader)
            {
                // Once thawed to 0, snow-shaded materials return to the diffuse shader, so a later
                // snow change finds them again by the diffuse shader.
                renderer.materials[i].shader = mobileDiffuseShader;
            }
        }
    }
}
