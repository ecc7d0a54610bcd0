/*
 * Drives the precipitation particle effects for rain, snow, sleet and hail, cross-fading from one
 * kind to the next and optionally switching a kind off and on at random intervals.
 * InitPreciptationSystem instantiates front and back particle objects from the prefab arrays,
 * fills the chosen light, moderate or heavy values scaled by device quality, and keeps the
 * outgoing kind in currentSettings and the incoming one in newSettings. Update runs a small state
 * machine: in BlendNewValues each setting is blended in or out every frame until the old one
 * pauses and the new one emits, and then the new one becomes current. For patchy weather the Run
 * state alternates fade-out and fade-in phases separated by random pauses. InitAwake must have run
 * before InitPreciptationSystem, because particle creation and scaling read qualitySetting.
 */
using System;
using UnityEngine;


/// <summary>
/// Per-kind state and tuning for one precipitation type; the same instance is carried through blend
/// in, emit, blend out and pause by the state machine.
/// </summary>
[System.Serializable]
public class PrecipitionSetting
{
  
    /// <summary>
    /// Compared between the current and incoming settings in InitPreciptationSystem, where an
    /// integer value of 0 is treated as having no current kind.
    /// </summary>
    public WeatherEnums.Preciptation type;
    /// <summary>
    /// True while Update should call Blend on this setting each frame; cleared when a blend
    /// finishes or precipitation is stopped.
    /// </summary>
    public bool isBlending = false;
    /// <summary>
    /// Phase the setting is heading into or is in; Blend runs the blend-in path only for BlendIn
    /// and the blend-out path for every other value.
    /// </summary>
    public PrecipitionState nextState;
    /// <summary>
    /// Set by CalcPreciptionSettings from the patchy weather condition; it makes finished blends
    /// return to Run and schedule another toggle instead of destroying the particles.
    /// </summary>
    public bool isPatchy = false;
    /// <summary>
    /// Bounds in seconds for UnityEngine.Random.Range when drawing the length of each patchy pause.
    /// </summary>
    public float patchyTimeIntervallMin;
    public float patchyTimeIntervallMax;
    /// <summary>
    /// Stay null for a setting with no particles, which the blend methods treat as already
    /// finished.
    /// </summary>
    public ParticleSystem front_particle = null;
    public ParticleSystem back_particle = null;
    /// <summary>
    /// Working copy filled from light, moderate or heavy and then scaled by quality factors; it
    /// must already be an instance because CopySettings writes into it.
    /// </summary>
    public ParticleSettings useSettings;
    public ParticleSettings light;
    public ParticleSettings moderate;
    public ParticleSettings heavy;
    /// <summary>
    /// Assigned only for rain and sleet, matching the only types the blend methods touch renderers
    /// for.
    /// </summary>
    public ParticleSystemRenderer ParticleSystemRenderer_front;
    public ParticleSystemRenderer ParticleSystemRenderer_back;
    /// <summary>
    /// Both blend directions use blendInDuration as the window for their curves; blendOutDuration
    /// only decides when a blend out ends.
    /// </summary>
    public float blendInDuration;
    public float blendOutDuration;
    /// <summary>
    /// Emission rates captured just before a blend out starts, used as its start values so the fade
    /// begins from what is currently emitted.
    /// </summary>
    private float lastEmissonRate_Front = 0;
    private float lastEmissonRate_Back = 0;

    public float LastEmissonRate_Front { get { return lastEmissonRate_Front; } set { lastEmissonRate_Front = value; } }

    public float LastEmissonRate_Back { get { return lastEmissonRate_Back; } set { lastEmissonRate_Back = value; } }
}


/// <summary>
/// Values for one intensity level; each min/max pair gives the endpoints that a blend in runs from
/// min to max and a blend out runs back from max to min.
/// </summary>
[System.Serializable]
public class ParticleSettings
{
	public float startSpeed;

	public float front_minParticleSize;
	public float front_maxParticleSize;
	public float front_minParticleCount;
	public float front_maxParticleCount;

	public float back_minParticleSize;
	public float back_maxParticleSize;
	public float back_minParticleCount;
	public float back_maxParticleCount;

	public float front_minLengthScale;
	public float front_maxLengthScale;
    /// <summary>
    /// Velocity scales are set directly rather than blended, and only on Stretch renderers of rain
    /// and sleet.
    /// </summary>
    public float front_velocityScale;

	public float back_minLengthScale;
	public float back_maxLengthScale;
    public float back_velocityScale;
}



/// <summary>
/// Owns the instantiated particle objects and the blend state machine that moves them between
/// settings.
/// </summary>
public class PrecipitationSystem : MonoBehaviour
{
    /// <summary>
    /// Parent of every instantiated particle object; Awake detaches it from its own parent.
    /// </summary>
    public GameObject precipSystem;
    /// <summary>
    /// Each prefab array needs four entries: indices 0 and 1 are back and front for High and Medium
    /// device classes, 2 and 3 for every other class.
    /// </summary>
    public GameObject[] Rain_Prefabs;
    /// <summary>
    /// Instantiated particle objects are kept per kind and only created again when the field is
    /// null.
    /// </summary>
    private GameObject rainFront;
    private GameObject rainBack;
    public GameObject[] Snow_Prefabs;
    private GameObject snowFront;
    private GameObject snowBack;
    public GameObject[] Hail_Prefabs;
    private GameObject hailFront;
    private GameObject hailBack;
    public GameObject[] Sleet_Prefabs;
    private GameObject sleetFront;
    private GameObject sleetBack;

    /// <summary>
    /// currentSettings is the setting being shown or faded out, newSettings the one being faded in;
    /// newSettings is null after Update promotes it.
    /// </summary>
    public PrecipitionSetting currentSettings = new PrecipitionSetting();
    public PrecipitionSetting newSettings     = new PrecipitionSetting();
    /// <summary>
    /// InitPreciptationSystem uses these inspector objects themselves, so particle references and
    /// state written there stay on them between calls.
    /// </summary>
    public PrecipitionSetting precipSettingsRain;
    public PrecipitionSetting precipSettingsSnow;
    public PrecipitionSetting precipSettingsHail;
    public PrecipitionSetting precipSettingsSleet;

    private Wind wind;
    private CurrentWeather currentWeather;

    /// <summary>
    /// One clock for every blend: current and incoming settings fade on the same start time, and it
    /// is reset whenever a blend or patchy step begins.
    /// </summary>
    private float startBlendTime = 0;
    /// <summary>
    /// patchyIntervallStartTime is when a pause began and patchyIntervallEndTime its length; Run
    /// waits until Time.time passes their sum.
    /// </summary>
    private float patchyIntervallStartTime;
    private float patchyIntervallEndTime;


    DeviceSettings deviceSettings;
    MyQualitySetting qualitySetting;

    /// <summary>
    /// None does nothing, BlendNewValues cross-fades both settings, BlendPatchyOut and
    /// BlendPatchyIn fade only the current one, and Run waits for the patchy timer.
    /// </summary>
    enum RunState { None, Run, BlendNewValues, BlendPatchyOut, BlendPatchyIn }
    RunState runstate =RunState.None;
    private bool debugOutputPrint = false;
    private string newSettingsstring;


    /// <summary>
    /// Registers for launch-time init so qualitySetting gets loaded, and moves precipSystem to the
    /// scene root so the particles do not follow this object's transform.
    /// </summary>
    private void Awake()
    {
        LaunchController.InitAwake += InitAwake;
        precipSystem.transform.parent = null;
    }

    /// <summary>
    /// Device quality decides prefab indices and the particle and emission factors used later.
    /// </summary>
    void InitAwake()
    {
        qualitySetting = DeviceSettings.Instance.GetDeviceQualitySettings();
    }

    private void DebugOutputState(RunState newState)
    {
        DebugController.Log(Time.time + " | " + runstate + " to " + newState);
    }

    /// <summary>
    /// Every state change goes through here so the optional debug log records each transition with
    /// its time.
    /// </summary>
    private void ChangeRunState(RunState newRunState)
    {
        if (debugOutputPrint) DebugOutputState(newRunState);
        runstate = newRunState;
    }

    void Update()
    {
        switch (runstate)
        {
            case RunState.None:
                {
                }
                break;
            case RunState.BlendNewValues:
                {
                    if (currentSettings.isBlending) Blend(currentSettings);
                    if (newSettings != null && newSettings.isBlending) Blend(newSettings);

                    // The swap waits until both blends are done with the old setting paused and
                    // the new one emitting, e.g. rain fully faded out while snow has fully faded
                    // in.
                    if (currentSettings.nextState == PrecipitionState.EmitPause &&
                        newSettings != null && newSettings.nextState == PrecipitionState.Emit &&
                        currentSettings.isBlending == false && newSettings.isBlending == false)
                    {
                        // With newSettings now null, later passes through BlendNewValues skip it
                        // through the null checks.
                        currentSettings = newSettings;
                        newSettings = null;
                        ChangeRunState(RunState.Run);
                    }
                }
                break;
            case RunState.BlendPatchyOut:
                {
                    if (currentSettings.isBlending) Blend(currentSettings);

                }
                break;
            case RunState.BlendPatchyIn:
                {
                    if (currentSettings.isBlending) Blend(currentSettings);
                }
                break;
            case RunState.Run:
                {
                    // One step of the patchy cycle Emit, BlendOut, EmitPause, BlendIn: the Emit
                    // and EmitPause steps only advance nextState, and because the timer is not
                    // reset the next frame immediately starts the matching fade.
                    if (currentSettings.isPatchy && Time.time > patchyIntervallStartTime + patchyIntervallEndTime)
                    {
                        switch (currentSettings.nextState)
                        {
                            case PrecipitionState.BlendIn:
                                {
                                    currentSettings.isBlending = true;

                                    ChangeRunState(RunState.BlendPatchyIn);
                                }
                                break;
                            case PrecipitionState.Emit:
                                {
                                    currentSettings.isBlending = false;
                                    currentSettings.nextState = PrecipitionState.BlendOut;
                                }
                                break;
                            case PrecipitionState.BlendOut:
                                {
                                    // Starting rates for the fade out are taken from what the
                                    // particle systems emit right now.
                                    currentSettings.LastEmissonRate_Front = currentSettings.front_particle.emissionRate;
                                    currentSettings.LastEmissonRate_Back = currentSettings.back_particle.emissionRate;
                                    currentSettings.isBlending = true;
                                    ChangeRunState(RunState.BlendPatchyOut);
                                }
                                break;
                            case PrecipitionState.EmitPause:
                                {
                                    currentSettings.isBlending = false;
                                    currentSettings.nextState = PrecipitionState.BlendIn;
                                }
                                break;
                            default: break;
                        }
                        // Reset on every step, so the fade started one frame after an Emit or
                        // EmitPause step runs on a fresh clock.
                        startBlendTime = Time.time;
                    }
                }
                break;
        }


    }

    /// <summary>
    /// Stops and clears both settings' particles without fading, so nothing keeps falling, and
    /// marks them paused and not blending; runstate is left as it is.
    /// </summary>
    public void StopPreciptitionInstantly()
    {
        currentSettings.isBlending = false;
        if (currentSettings.nextState != PrecipitionState.EmitPause || (int)currentSettings.nextState != 0)
        {
            if (currentSettings.front_particle != null)
            {
                currentSettings.front_particle.Stop();
                currentSettings.front_particle.Clear();
            }
            if (currentSettings.back_particle != null)
            {
                currentSettings.back_particle.Stop();
                currentSettings.back_particle.Clear();
            }
        }
        currentSettings.nextState = PrecipitionState.EmitPause;
        if (newSettings != null)
        {
            newSettings.isBlending = false;
            if (newSettings.nextState != PrecipitionState.EmitPause || (int)newSettings.nextState != 0)
            {
                if (newSettings.front_particle != null)
                {
                    newSettings.front_particle.Stop();
                    newSettings.front_particle.Clear();
                }
                if (newSettings.back_particle != null)
                {
                    newSettings.back_particle.Stop();
                    newSettings.back_particle.Clear();
                }
            }
            newSettings.nextState = PrecipitionState.EmitPause;
        }
    }


    /// <summary>
    /// Routes a setting to the blend-in or blend-out ramp according to its nextState.
    /// </summary>
    void Blend(PrecipitionSetting precipitionSetting)
    {
        if (precipitionSetting.nextState == PrecipitionState.BlendIn)
        {
            SmoothBlendIn(precipitionSetting);
        }
        else
        {
            SmoothBlendOut(precipitionSetting);
        }
    }

    /// <summary>
    /// Ramps emission from the captured rate down to the min count, and size, and for stretched
    /// rain or sleet length scale, from max to min via Helpers.FXLinear on the shared
    /// startBlendTime clock.
    /// </summary>
    private void SmoothBlendOut(PrecipitionSetting setting)
    {

        if (setting.front_particle == null && setting.front_particle == null)
        {
            
          
            // With no particles there is nothing to fade, so the setting counts as paused at once
            // and the swap in Update can go ahead.
            setting.isBlending = false;
            setting.nextState = PrecipitionState.EmitPause;
            return;
        }
        if (setting.isBlending && setting.nextState == PrecipitionState.BlendOut)
        {
          
            setting.front_particle.emissionRate = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.LastEmissonRate_Front, setting.useSettings.front_minParticleCount, false);
            setting.back_particle.emissionRate = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.LastEmissonRate_Back, setting.useSettings.back_minParticleCount, false);

            setting.front_particle.startSize = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.front_maxParticleSize, setting.useSettings.front_minParticleSize, false);
            setting.back_particle.startSize = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.back_maxParticleSize, setting.useSettings.back_minParticleSize, false);

            // Snow and hail never get renderer references in InitPreciptationSystem, so only rain
            // and sleet touch the renderers here.
            if (setting.type == WeatherEnums.Preciptation.Rain || setting.type == WeatherEnums.Preciptation.Sleet)
            {
                if (setting.ParticleSystemRenderer_front.renderMode == ParticleSystemRenderMode.Stretch)
                {
                    setting.ParticleSystemRenderer_front.lengthScale = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.front_maxLengthScale, setting.useSettings.front_minLengthScale, false);
                    setting.ParticleSystemRenderer_front.velocityScale = setting.useSettings.front_velocityScale;
                }
                if (setting.ParticleSystemRenderer_back.renderMode == ParticleSystemRenderMode.Stretch)
                {
                    setting.ParticleSystemRenderer_back.lengthScale = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.back_maxLengthScale, setting.useSettings.back_minLengthScale, false);
                    setting.ParticleSystemRenderer_back.velocityScale = setting.useSettings.back_velocityScale;
                }
            }

            // Once the window has passed the systems stop emitting and the setting is marked
            // paused.
            if (Time.time > startBlendTime + setting.blendOutDuration)
            {
                setting.front_particle.Stop();
                setting.back_particle.Stop();
                setting.nextState = PrecipitionState.EmitPause;
                setting.isBlending = false;
                // Patchy settings keep their particles and go back to Run with a new random pause,
                // e.g. a range of 10 to 30 gives a pause between 10 and 30 seconds.
                if (setting.isPatchy)
                {
                    ChangeRunState(RunState.Run);
                    patchyIntervallStartTime = Time.time;
                    patchyIntervallEndTime = UnityEngine.Random.Range(setting.patchyTimeIntervallMin, setting.patchyTimeIntervallMax);
                }
                else
                {
                    // Unity's equality reports destroyed objects as null, so a later
                    // CreateParticleSystem for this kind instantiates fresh ones.
                    Destroy(setting.front_particle.gameObject);
                    Destroy(setting.back_particle.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of SmoothBlendOut: starts playback and ramps emission, size and stretched length
    /// scale from min to max on the shared clock.
    /// </summary>
    private void SmoothBlendIn(PrecipitionSetting setting)
    {
        if (setting.front_particle == null && setting.front_particle == null)
        {
            // A setting without particles, such as the one built for no precipitation, counts as
            // fully blended in at once.
            setting.isBlending = false;
            setting.nextState = PrecipitionState.Emit;
            return;
        }
        if (setting.isBlending && setting.nextState == PrecipitionState.BlendIn)
        {
            // Both systems are restarted if either one is stopped, e.g. after a patchy fade out
            // called Stop on them.
            if (setting.front_particle.isPlaying == false || setting.back_particle.isPlaying == false)
            {
                setting.front_particle.Play();
                setting.back_particle.Play();
            }

            setting.front_particle.emissionRate = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.front_minParticleCount, setting.useSettings.front_maxParticleCount, false);
            setting.back_particle.emissionRate = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.back_minParticleCount, setting.useSettings.back_maxParticleCount, false);

            setting.front_particle.startSize = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.front_minParticleSize, setting.useSettings.front_maxParticleSize, false);
            setting.back_particle.startSize = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.back_minParticleSize, setting.useSettings.back_maxParticleSize, false);

           
            if (setting.type == WeatherEnums.Preciptation.Rain || setting.type == WeatherEnums.Preciptation.Sleet)
            {
                if (setting.ParticleSystemRenderer_front.renderMode == ParticleSystemRenderMode.Stretch)
                {
                    setting.ParticleSystemRenderer_front.lengthScale = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.front_minLengthScale, setting.useSettings.front_maxLengthScale, false);
                    setting.ParticleSystemRenderer_front.velocityScale = setting.useSettings.front_velocityScale;
                }
                if (setting.ParticleSystemRenderer_back.renderMode == ParticleSystemRenderMode.Stretch)
                {
                    setting.ParticleSystemRenderer_back.lengthScale = Helpers.FXLinear(Time.time, startBlendTime, startBlendTime + setting.blendInDuration, setting.useSettings.back_minLengthScale, setting.useSettings.back_maxLengthScale, false);
                    setting.ParticleSystemRenderer_back.velocityScale = setting.useSettings.back_velocityScale;
                }
            }


            // After blendInDuration the setting emits at its max values and stops blending, which
            // lets the swap in Update promote it.
            if (Time.time > startBlendTime + setting.blendInDuration)
            {
                setting.isBlending = false;
                setting.nextState = PrecipitionState.Emit;
                // Patchy settings return to Run and wait a random pause before the next fade out.
                if (setting.isPatchy)
                {
                    ChangeRunState(RunState.Run);
                    patchyIntervallStartTime = Time.time;
                    patchyIntervallEndTime = UnityEngine.Random.Range(setting.patchyTimeIntervallMin, setting.patchyTimeIntervallMax);
                }
            }

            
        }
    }
   
    /// <summary>
    ///  Erstellet das Partilesystem aus den Array 
    /// </summary>
    private void CreateParticleSystem(GameObject[] prefabs, ref GameObject back, ref GameObject front)
    {
        // High and Medium devices use prefab indices 0 and 1, all other classes use 2 and 3.
        if (qualitySetting.DeviceClass == Enums.DeviceClass.High || qualitySetting.DeviceClass == Enums.DeviceClass.Medium)
        {
            if (back == null)
            {
                back = (GameObject)Instantiate(prefabs[0], prefabs[0].transform.position, prefabs[0].transform.rotation);
            }
            if (front == null)
            {
                front = (GameObject)Instantiate(prefabs[1], prefabs[1].transform.position, prefabs[1].transform.rotation);
            }
        }
        else
        {
            if (back == null)
            {
                back = (GameObject)Instantiate(prefabs[2], prefabs[2].transform.position, prefabs[2].transform.rotation);
            }
            if (front == null)
            {
                front = (GameObject)Instantiate(prefabs[3], prefabs[3].transform.position, prefabs[3].transform.rotation);
            }
        }
        // Both objects are parented under precipSystem at its local origin so they move with it.
        back.transform.parent = precipSystem.transform;
        back.transform.localPosition = new Vector3(0, 0, 0);
        front.transform.parent = precipSystem.transform;
        front.transform.localPosition = new Vector3(0, 0, 0);

        // Spezialfall für die Kollisionserkennung
        Transform collTr = back.transform.FindChild("CollisionPlattform");
        // A collision child of the back prefab is moved onto the object tagged Platform; both
        // lookups may fail, so nothing is moved unless both are found.
        GameObject plattform = GameObject.FindGameObjectWithTag("Platform");
        if (collTr != null && plattform != null)
        {
            collTr.transform.position = plattform.transform.position;
            collTr.transform.rotation = plattform.transform.rotation;
        }
    }

    /// <summary>
    /// Initalisiert das PreciptationsSystem mit dem aktuellen Zutstand und der Vorhersage
    /// </summary>
    public void InitPreciptationSystem(Wind wind, CurrentWeather weather)
    {
        // Wind and weather are kept for ApplyWind and CalcPreciptionSettings.
        this.wind = wind;
        this.currentWeather = weather;

        // Holds the setting for the requested kind; for no precipitation it stays a fresh object
        // with no particles, marked Emit and not blending, so it counts as already blended in.
        PrecipitionSetting prevPrecipSettings = new PrecipitionSetting();
        switch (currentWeather.Precipitation)
        { 

            case WeatherEnums.Preciptation.None:
                {
                    prevPrecipSettings.type = WeatherEnums.Preciptation.None;
                    prevPrecipSettings.nextState = PrecipitionState.Emit;
                    prevPrecipSettings.isBlending = false;
                }
                break;
            case WeatherEnums.Preciptation.Rain:
                {
                    CreateParticleSystem(Rain_Prefabs, ref rainBack, ref rainFront);
                    // Assigns the inspector object itself, so the state set below stays on
                    // precipSettingsRain.
                    prevPrecipSettings = precipSettingsRain;
                    prevPrecipSettings.type = currentWeather.Precipitation;
                    prevPrecipSettings.nextState = PrecipitionState.BlendIn;
                    prevPrecipSettings.isBlending = true;


                    // Particle and renderer references come from the instantiated objects'
                    // built-in component shortcuts.
                    prevPrecipSettings.back_particle = rainBack.particleSystem;
                    prevPrecipSettings.front_particle = rainFront.particleSystem;
                    prevPrecipSettings.ParticleSystemRenderer_front = rainFront.renderer as ParticleSystemRenderer;
                    prevPrecipSettings.ParticleSystemRenderer_back = rainBack.renderer as ParticleSystemRenderer;
                    CalcPreciptionSettings(prevPrecipSettings);

                }
                break;
            case WeatherEnums.Preciptation.Snow:
                {
                    CreateParticleSystem(Snow_Prefabs, ref snowBack, ref snowFront);
                    prevPrecipSettings = precipSettingsSnow;
                    prevPrecipSettings.type = currentWeather.Precipitation;
                    prevPrecipSettings.nextState = PrecipitionState.BlendIn;
                    prevPrecipSettings.isBlending = true;


                    // Snow gets no renderer references, matching the rain and sleet limit in the
                    // blend methods.
                    prevPrecipSettings.back_particle = snowBack.particleSystem;
                    prevPrecipSettings.front_particle = snowFront.particleSystem;
                    CalcPreciptionSettings(prevPrecipSettings);
                }
                break;
            case WeatherEnums.Preciptation.Sleet:
                {
                    CreateParticleSystem(Sleet_Prefabs, ref sleetBack, ref sleetFront);
                    prevPrecipSettings = precipSettingsSleet;
                    prevPrecipSettings.type = currentWeather.Precipitation;
                    prevPrecipSettings.nextState = PrecipitionState.BlendIn;
                    prevPrecipSettings.isBlending = true;


                    prevPrecipSettings.back_particle = sleetBack.particleSystem;
                    prevPrecipSettings.front_particle = sleetFront.particleSystem;
                    prevPrecipSettings.ParticleSystemRenderer_back = sleetBack.renderer as ParticleSystemRenderer;
                    prevPrecipSettings.ParticleSystemRenderer_front = sleetFront.renderer as ParticleSystemRenderer;
                    CalcPreciptionSettings(prevPrecipSettings);

                }
                break;
            case WeatherEnums.Preciptation.Hail:
                {
                    CreateParticleSystem(Hail_Prefabs, ref hailBack, ref hailFront);
                    prevPrecipSettings = precipSettingsHail;
                    prevPrecipSettings.type = currentWeather.Precipitation;
                    prevPrecipSettings.nextState = PrecipitionState.BlendIn;
                    prevPrecipSettings.isBlending = true;


                    prevPrecipSettings.back_particle = hailBack.particleSystem;
                    prevPrecipSettings.front_particle = hailFront.particleSystem;
                    CalcPreciptionSettings(prevPrecipSettings);
                }
                break;
            default:
                // Unknown kinds only log a warning and continue with the fresh setting.
                DebugController.LogWarning("PreciptionState " + currentWeather.Precipitation + " ist not implemented!");
                break;
        }




        // Asking for the kind already current replaces current with an empty setting and tells any
        // pending incoming setting to fade out.
        if (currentSettings.type == prevPrecipSettings.type)
        {
            currentSettings = new PrecipitionSetting();
            if ( newSettings != null) 
            {
                newSettings.nextState = PrecipitionState.BlendOut;
            }
        }
            // Without a current kind the incoming setting becomes current directly and is blended
            // in without a cross-fade.
            if ((int)currentSettings.type == 0 && (int)prevPrecipSettings.type != 0)
            {
                currentSettings = prevPrecipSettings;
            }
            else
            {
                if (currentSettings.nextState != PrecipitionState.EmitPause)
                {
                    if (currentSettings.front_particle == null && currentSettings.back_particle == null)
                    {
                        currentSettings = prevPrecipSettings;
                        currentSettings.nextState = PrecipitionState.EmitPause;
                        currentSettings.isBlending = false;
                    }
                    else
                    {
                        // A current setting with particles captures its rates and starts fading
                        // out while the incoming one fades in.
                        currentSettings.LastEmissonRate_Front = currentSettings.front_particle.emissionRate;
                        currentSettings.LastEmissonRate_Back = currentSettings.back_particle.emissionRate;
                        currentSettings.nextState = PrecipitionState.BlendOut;
                        currentSettings.isBlending = true;
                    }
                }
                // The incoming setting waits in newSettings until Update promotes it after both
                // blends finish.
                newSettings = prevPrecipSettings;

            }
            // One start time for both settings keeps the fade out and the fade in in step.
            startBlendTime = Time.time;
            // Orients the particles of both settings to the current wind.
            ApplyWind();
          

        ChangeRunState(RunState.BlendNewValues);
    }

    /// <summary>
    /// Fills useSettings for the current strength and scales it and the live emission rate by the
    /// device quality factors.
    /// </summary>
    private void CalcPreciptionSettings(PrecipitionSetting setting)
    {
        // The patchy flag is read from a bit in the weather condition flags.
        if ((currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_PATCHY) != 0)
        {
            setting.isPatchy = true;
        }


        // Strengths other than Light, Moderate and Heavy fall back to the light values.
        switch (currentWeather.WeatherStrength)
        {
            case WeatherEnums.WeatherStrength.Light: CopySettings(setting.useSettings, setting.light); break;
            case WeatherEnums.WeatherStrength.Moderate: CopySettings(setting.useSettings, setting.moderate); break;
            case WeatherEnums.WeatherStrength.Heavy: CopySettings(setting.useSettings, setting.heavy); break;
            default: CopySettings(setting.useSettings, setting.light); break;
        }

        // Counts are scaled after CopySettings, so scaling always starts from the preset values
        // and does not build up over calls; e.g. max count 200 with factor 0.5 gives 100, which
        // the blends then write to emissionRate each frame.
        if (setting.back_particle != null)
        {
            setting.useSettings.back_maxParticleCount *= qualitySetting.ParticleSettings.MaxParticleFactor;
            setting.useSettings.back_minParticleCount *= qualitySetting.ParticleSettings.MaxParticleFactor;
            setting.back_particle.emissionRate *= qualitySetting.ParticleSettings.EmissionFactor;
        }
        if (setting.front_particle != null)
        {
            setting.useSettings.front_maxParticleCount *= qualitySetting.ParticleSettings.MaxParticleFactor;
            setting.useSettings.front_minParticleCount *= qualitySetting.ParticleSettings.MaxParticleFactor;
            setting.front_particle.emissionRate *= qualitySetting.ParticleSettings.EmissionFactor;
        }
    }

    /// <summary>
    /// Copies field by field so later scaling of useSettings never alters the light, moderate or
    /// heavy presets.
    /// </summary>
    private void CopySettings(ParticleSettings target, ParticleSettings source)
    {
        target.startSpeed    = source.startSpeed;
        target.front_minParticleSize    = source.front_minParticleSize;
        target.front_maxParticleSize    = source.front_maxParticleSize;
        target.front_minParticleCount   = source.front_minParticleCount;
        target.front_maxParticleCount   = source.front_maxParticleCount;
        target.back_minParticleSize     = source.back_minParticleSize;
        target.back_maxParticleSize     = source.back_maxParticleSize;
        target.back_minParticleCount    = source.back_minParticleCount;
        target.back_maxParticleCount    = source.back_maxParticleCount;
        target.front_minLengthScale     = source.front_minLengthScale;
        target.front_maxLengthScale     = source.front_maxLengthScale;
        target.front_velocityScale      = source.front_velocityScale;
        target.back_minLengthScale      = source.back_minLengthScale;
        target.back_maxLengthScale      = source.back_maxLengthScale;
        target.back_velocityScale       = source.back_velocityScale;
    }

    float CalcIntensity()
    {
        return 0.0f;
    }

    /// <summary>
    /// Turns wind direction and speed type into a rotation of the particle systems and a start
    /// rotation of each particle, applied to both current and incoming settings.
    /// </summary>
    private void ApplyWind()
    {
        int windDirection = wind.GetWindDirection();
        float windyness = 0.0f;
        // Opposite direction ranges give opposite tilt; e.g. speed type 3 gives -6 in the first
        // range and 6 in the second, and the second test wins if both hold.
        if (Helpers.Between(135, 45, windDirection))
        {
            windyness = (-2.0f * wind.GetWindSpeedTyp());
        }
        if (Helpers.Between(315, 225, windDirection))
        {
            windyness = (2.0f * wind.GetWindSpeedTyp());
        }
        Vector3 rot = new Vector3();
        if (currentSettings.front_particle != null || currentSettings.back_particle != null)
        {
            // X tilt comes from GetRotation and Y follows the wind direction; startRotation takes
            // radians, so -6 becomes about -0.105.
            rot = new Vector3(GetRotation(), windDirection, 0);           
            currentSettings.front_particle.transform.localEulerAngles = rot;
            currentSettings.front_particle.startRotation = windyness * Mathf.Deg2Rad;

            currentSettings.back_particle.transform.localEulerAngles = rot;
            currentSettings.back_particle.startRotation = windyness * Mathf.Deg2Rad;

            // The collision child is realigned to the Platform object after the rotation is
            // applied.
            Transform collTr = currentSettings.back_particle.transform.FindChild("CollisionPlattform");
            if (collTr != null)
            {
                GameObject plattform = GameObject.FindGameObjectWithTag("Platform");
                collTr.transform.position = plattform.transform.position;
                collTr.transform.rotation = plattform.transform.rotation;
            }
        }
        if (newSettings != null)
        {
            if (newSettings.front_particle != null || newSettings.back_particle != null)
            {
                rot = new Vector3(GetRotation(), windDirection, 0);
                newSettings.front_particle.transform.localEulerAngles = rot;
                newSettings.front_particle.startRotation = windyness * Mathf.Deg2Rad;

                newSettings.back_particle.transform.localEulerAngles = rot;
                newSettings.back_particle.startRotation = windyness * Mathf.Deg2Rad;


                Transform collTr = newSettings.back_particle.transform.FindChild("CollisionPlattform");
                if (collTr != null)
                {
                    GameObject plattform = GameObject.FindGameObjectWithTag("Platform");
                    collTr.transform.position = plattform.transform.position;
                    collTr.transform.rotation = plattform.transform.rotation;
                }
            }           
        }
    }
    /// <summary>
    /// Starts at 90 and subtracts twice the wind speed type, e.g. speed type 5 gives 80.
    /// </summary>
    private int GetRotation()
    {
        int rot = 90;
        return rot - (2 * wind.GetWindSpeedTyp());
    }
}
