/*
 * Plays all game audio through seven AudioSources that Awake creates as children of the main
 * camera: one per SoundLayer, plus a second frog source used for crossfading. Callers name clips
 * by path, and GetAudioClip reduces that path to its last segment, caches the clip and loads
 * misses through LaunchController. Background music runs as a small state machine in
 * backgroundMusicState. Mood, minigame and bonus boost events drive it, and coroutines held in
 * TaskManagerTask fields advance it, each replaced through an Init method. Event handlers attach
 * only after LaunchController raises InitAwake, and isMuted and isInGame gate most playback paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Singleton reached through Instance, which Awake sets to the latest created instance.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;
    /// <summary>
    /// When true, the background music coroutines and handlers write their progress to
    /// DebugController.
    /// </summary>
    private bool debug;
    /// <summary>
    /// Set by InitAwake. Until then OnEnable returns without subscribing, so Unity's own OnEnable
    /// call right after Awake attaches no handlers.
    /// </summary>
    private bool instantiated;
    private AudioSource audioSourceBackgroundMusic;
    private AudioSource audioSourceBackgroundMinigameMusic;
    private AudioSource audioSourceEnvironment;
    /// <summary>
    /// GetAudioLayer alternates between this source and the crossfade source below, so a new frog
    /// sound can start while the previous one fades out.
    /// </summary>
    private AudioSource audioSourceFrog;
    private AudioSource audioSourceFrogCrossfade;
    private AudioSource audioSourceFx;
    private AudioSource audioSourceGUI;

    /// <summary>
    /// Resource paths passed straight to Resources.Load by PlayEnvironmentSound; the weather
    /// condition picks which of these plays.
    /// </summary>
    public string AudioClipEnvironmentSunny;

    public string AudioClipEnvironmentRainLight;

    public string AudioClipEnvironmentRainHeavy;

    public string AudioClipEnvironmentSnow;

    public string AudioClipEnvironmentFog;

    /// <summary>
    /// Played on the environment source by PlayComicIntroMusic and resolved through GetAudioClip.
    /// </summary>
    public string AudioClipIntroMusic;

    /// <summary>
    /// Normal game background clip; InitBackgroundMusic loads it, and bonus boost changes switch
    /// back to it.
    /// </summary>
    public string AudioClipBackground;

    /// <summary>
    /// Replaces the background clip while bonus boost mode is active or in a challenge, including
    /// when a minigame starts in that mode.
    /// </summary>
    public string AudioClipBonusBoost;

    /// <summary>
    /// Clips resolved by GetAudioClip, searched by clip name before any load; the list is created
    /// with capacity 10.
    /// </summary>
    private List<AudioClip> loadedAudioClips = new List<AudioClip>(10);

    /// <summary>
    /// Selects both the AudioSource, through GetAudioLayer, and the volume field, through
    /// GetAudioVolume; MusicGame and MusicMinigame share AudioVolumeMusic.
    /// </summary>
    public enum SoundLayer
    {
        Frog = 0,
        Fx,
        Environment,
        GUI,
        MusicGame,
        MusicMinigame
    }

    /// <summary>
    /// Target level for both music fades: FadeInBgMusic and FadeInMiniGameMusic stop rising once
    /// they reach it, and each fade step is a fraction of it.
    /// </summary>
    public float AudioVolumeMusic = 0.1f;

    public float AudioVolumeEnvironment = 1;

    /// <summary>
    /// Ignored while isFrogSoundLowered is set; frog sounds then play at 0.25 instead.
    /// </summary>
    public float AudioVolumeFrog = 1;

    public float AudioVolumeFx = 1;

    public float AudioVolumeGUI = 1;

    /// <summary>
    /// Checked at the start of play methods and again by PlayDelay after its wait, so muting during
    /// a pending delay drops that sound.
    /// </summary>
    public bool isMuted;
    public bool isFrogSoundLowered;

    /// <summary>
    /// Shared by backgroundMusicState and miniGameBackgroundMusicState. MinigameOff is set only by
    /// FadeOutBgMusic when a minigame stopped the music, and it keeps OnMoodValueChanged from
    /// fading the music back in.
    /// </summary>
    public enum BackgroundMusicState
    {
        FadeIn = 0,
        Play,
        FadeOut,
        MinigameOff,
        Off
    }

    // Background music variables

    [Range(1, 15)]
    public float backgroundMusicFadeSpeed = 5;

    /// <summary>
    /// Same unit as backgroundMusicFadeSpeed: each 0.1 s fade tick moves the volume by
    /// AudioVolumeMusic / (speed / 0.1), so a full fade takes about speed seconds. A value of 3
    /// gives 30 ticks.
    /// </summary>
    [Range(1, 15)]
    public float musicFadeSpeedMinigame = 3;

    /// <summary>
    /// A mood above this value makes the background music loop and lets it fade in. At or below it
    /// the clip plays once, and later mood changes fade it out.
    /// </summary>
    [Range(0, 100)]
    public int musicLoopThreshold = 80;

    /// <summary>
    /// FadeInBgMusic and FadeOutBgMusic use this both as a guard against starting twice and as
    /// their loop condition, so a newer fade cuts off an older one.
    /// </summary>
    public BackgroundMusicState backgroundMusicState = BackgroundMusicState.Off;

    private BackgroundMusicState miniGameBackgroundMusicState = BackgroundMusicState.Off;

    private float unmutedVolume = 0;

    /// <summary>
    /// Each TaskManagerTask field holds the coroutine task of one kind, so the matching Init method
    /// and Mute can stop it through Running and Stop.
    /// </summary>
    private TaskManagerTask fadeInBgMusicTask;

    private TaskManagerTask checkBgMusicEndedTask;

    private TaskManagerTask fadeOutBgMusicTask;

    private TaskManagerTask changeBgMusicTask;

    private TaskManagerTask fadeOutMiniGameMusicTask;

    private TaskManagerTask fadeInMiniGameMusicTask;

    /// <summary>
    /// Set through SetInGame. While false, most play calls return at once unless they accept force
    /// and get it.
    /// </summary>
    private bool isInGame;

    /// <summary>
    /// Read from BonusBoostController in OnEnable and updated by the boost events. While set, a
    /// minigame start leaves the boost music playing.
    /// </summary>
    private bool isInBonusBoostMode;

    /// <summary>
    /// Last weather from OnWeatherChanged; PlayEnvironmentSound does nothing while it is null.
    /// </summary>
    private CurrentWeather currentWeather;

    /// <summary>
    /// Set once the background music has faded out or finished. OnMoodValueChanged fades out music
    /// on low mood only after this is true.
    /// </summary>
    private bool playedBackgroundMusicOnce;

    /// <summary>
    /// Set by InitBackgroundMusic; FadeInBgMusic exits while it is false.
    /// </summary>
    private bool backgroundMusicInitialized;

    /// <summary>
    /// Animation types appended by CancelCurrentlyDelayedAudioEffect.
    /// </summary>
    private List<Enums.AnimationType> cancelList = new List<Enums.AnimationType>();

    /// <summary>
    ///     Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The last created instance wins, and other classes reach the controller through Instance.
        Instance = this;

        // All sources are parented to the main camera at local position zero, so they move with
        // it. Awake needs Camera.main to exist here.
        GameObject parentObject = Camera.main.gameObject;

        GameObject audioEnvObj = new GameObject("Audio_Environment");
        audioEnvObj.transform.parent = parentObject.transform;
        audioEnvObj.transform.localPosition = Vector3.zero;
        audioSourceEnvironment = audioEnvObj.AddComponent<AudioSource>();

        GameObject audioFrogObj = new GameObject("Audio_Frog");
        audioFrogObj.transform.parent = parentObject.transform;
        audioFrogObj.transform.localPosition = Vector3.zero;
        audioSourceFrog = audioFrogObj.AddComponent<AudioSource>();

        GameObject audioFrogCrossfadeObj = new GameObject("Audio_Frog_Crossfade");
        audioFrogCrossfadeObj.transform.parent = parentObject.transform;
        audioFrogCrossfadeObj.transform.localPosition = Vector3.zero;
        audioSourceFrogCrossfade = audioFrogCrossfadeObj.AddComponent<AudioSource>();

        GameObject audioFxObj = new GameObject("Audio_FX");
        audioFxObj.transform.parent = parentObject.transform;
        audioFxObj.transform.localPosition = Vector3.zero;
        audioSourceFx = audioFxObj.AddComponent<AudioSource>();

        GameObject audioGuiObj = new GameObject("Audio_GUI");
        audioGuiObj.transform.parent = parentObject.transform;
        audioGuiObj.transform.localPosition = Vector3.zero;
        audioSourceGUI = audioGuiObj.AddComponent<AudioSource>();

        GameObject audioBgObj = new GameObject("Audio_BG");
        audioBgObj.transform.parent = parentObject.transform;
        audioBgObj.transform.localPosition = Vector3.zero;
        audioSourceBackgroundMusic = audioBgObj.AddComponent<AudioSource>();

        GameObject audioMGbgObj = new GameObject("Audio_MG_BG");
        audioMGbgObj.transform.parent = parentObject.transform;
        audioMGbgObj.transform.localPosition = Vector3.zero;
        audioSourceBackgroundMinigameMusic = audioMGbgObj.AddComponent<AudioSource>();

        // Only the minigame source is set to loop here; the background source's loop flag follows
        // the mood.
        audioSourceBackgroundMinigameMusic.loop = true;

		// The rest of setup waits for LaunchController's InitAwake event.
		LaunchController.InitAwake += InitAwake;

    }

	/// <summary>
	/// Starts the delayed startup coroutine, then marks the controller ready and calls OnEnable by
	/// hand. This attaches the event handlers that the earlier automatic OnEnable skipped.
	/// </summary>
	void InitAwake()
	{
		StartCoroutine(StartSoundController(true));

		instantiated = true;
		OnEnable();
	}

    private void OnEnable()
    {
        if (!instantiated)
        {
            return;
        }
        
        // These subscriptions repeat on every enable after InitAwake and are balanced by
        // OnDisable.
        WeatherSystem.OnWeatherChanged += OnWeatherChanged;
        NeedController.OnMoodValueChanged += OnMoodValueChanged;
        MiniGameController.OnMinigameStart += OnMinigameStart;
        MiniGameController.OnMinigameStop += OnMinigameStop;
        BonusBoostController.OnBonusBoostModeTriggered += OnBonusBoostModeTriggered;
        BonusBoostController.OnBonusBoostModeEndAfterMinigameTriggered += OnBonusBoostModeEndAfterMinigameTriggered;
        BonusBoostController.OnBonusBoostModeChangedTriggered += OnBonusBoostModeChangedTriggered;
        // Reads the current boost state once, since the handlers only see later changes.
        isInBonusBoostMode = BonusBoostController.Instance.IsInBonusMode();
    }

    private void OnDisable()
    {
        WeatherSystem.OnWeatherChanged -= OnWeatherChanged;
        NeedController.OnMoodValueChanged -= OnMoodValueChanged;
        MiniGameController.OnMinigameStart -= OnMinigameStart;
        MiniGameController.OnMinigameStop -= OnMinigameStop;
        BonusBoostController.OnBonusBoostModeTriggered -= OnBonusBoostModeTriggered;
        BonusBoostController.OnBonusBoostModeEndAfterMinigameTriggered -= OnBonusBoostModeEndAfterMinigameTriggered;
        BonusBoostController.OnBonusBoostModeChangedTriggered -= OnBonusBoostModeChangedTriggered;
    }

   

    /// <summary>
    /// Acts only while boost mode is on. When the mode turns inactive or cooling down, it leaves
    /// boost mode. During minigames the boost music just fades out; otherwise the normal background
    /// clip replaces it.
    /// </summary>
    private void OnBonusBoostModeTriggered(BonusBoostController.BonusBoostMode bonusBoostMode, int remainingBonusBoostTimeInMinutes)
    {
        if(!isInBonusBoostMode) return;

        if (bonusBoostMode == BonusBoostController.BonusBoostMode.IsNotActive || bonusBoostMode == BonusBoostController.BonusBoostMode.IsCoolDown)
        {
            isInBonusBoostMode = false;
            //End the BonusBoostChallenge

            if (AnimationController.Instance.IsPlayingMinigames)
            {
                InitFadeOutBgMusic(backgroundMusicFadeSpeed);
            }
            else
            {
                InitChangeBackgroundMusic(AudioClipBackground);
            }
        }
    }

    /// <summary>
    /// Restores the normal background clip once a minigame played during boost mode has ended.
    /// </summary>
    private void OnBonusBoostModeEndAfterMinigameTriggered()
    {
        InitChangeBackgroundMusic(AudioClipBackground);
    }

    /// <summary>
    /// Challenge or active switches to the boost clip once, and the guard stops repeated events
    /// from restarting it. Every other mode clears the flag and switches to the normal clip, even
    /// if boost was already off.
    /// </summary>
    private void OnBonusBoostModeChangedTriggered(BonusBoostController.BonusBoostMode bonusBoostMode)
    {
        if (bonusBoostMode == BonusBoostController.BonusBoostMode.IsInChallenge ||
            bonusBoostMode == BonusBoostController.BonusBoostMode.IsActive)
        {
            if (isInBonusBoostMode)
            {
                return;
            }

            isInBonusBoostMode = true;
            InitChangeBackgroundMusic(AudioClipBonusBoost);
        }
        else
        {
            isInBonusBoostMode = false;
            InitChangeBackgroundMusic(AudioClipBackground);
        }
    }

    /// <summary>
    /// Changes the background clip without a hard cut. It steps the volume down by 0.001 per
    /// physics step to zero, swaps and plays the new clip, then steps back up to the volume it had
    /// at the start. At 0.1 that is 100 steps each way, about 2 s per direction with a 0.02 s fixed
    /// step. Does nothing while muted.
    /// </summary>
    private IEnumerator ChangeBackgroundMusic(string newAudioClipPath)
    {
        if (isMuted)
        {
            yield break;
        }
        
        float oldVolume = audioSourceBackgroundMusic.volume;
        while (audioSourceBackgroundMusic.volume > 0)
        {
            audioSourceBackgroundMusic.volume -= 0.001f;
            yield return new WaitForFixedUpdate();
        }

        audioSourceBackgroundMusic.Stop();
        audioSourceBackgroundMusic.volume = 0;

        audioSourceBackgroundMusic.clip = GetAudioClip(newAudioClipPath);
        audioSourceBackgroundMusic.Play();

        while (audioSourceBackgroundMusic.volume < oldVolume)
        {
            audioSourceBackgroundMusic.volume += 0.001f;
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Stores the new weather and restarts the matching environment loop.
    /// </summary>
    private void OnWeatherChanged(Weather weather, bool isInstantChange)
    {
        currentWeather = weather.CurrentWeather;

        PlayEnvironmentSound();
    }

    /// <summary>
    /// InitAwake starts this with force true, which lets PlayBackroundMusicAtStart skip the
    /// first-minutes checkpoint. InitBackgroundMusic must run first because FadeInBgMusic exits
    /// until backgroundMusicInitialized is set.
    /// </summary>
    public IEnumerator StartSoundController(bool forceBackgroundMusic)
    {
        yield return new WaitForSeconds(1f);

        //Play Environment Sound
        PlayEnvironmentSound();

        //Init BGMusic after fadeIn of animation
        InitBackgroundMusic();
        PlayBackroundMusicAtStart(forceBackgroundMusic);
    }

    public void SetInGame(bool isInGame)
    {
        this.isInGame = isInGame;
    }

    /// <summary>
    /// Plays the intro on the environment source in place of the weather loop and schedules the
    /// weather loop to return after the clip's length. If the clip is missing, the environment
    /// stays silent.
    /// </summary>
    public void PlayComicIntroMusic()
    {
        StopEnvironmentSound();
        AudioClip sceenAudio = GetAudioClip(AudioClipIntroMusic);
        if (sceenAudio == null)
        {
            return;
        }

        audioSourceEnvironment.clip = sceenAudio;
        audioSourceEnvironment.Play();

        StartCoroutine(PlayEnvironmentSoundDelayed(sceenAudio.length));
    }

    /// <summary>
    /// Calls PlayEnvironmentSound without force, so the weather loop resumes only if isInGame is
    /// set by then.
    /// </summary>
    private IEnumerator PlayEnvironmentSoundDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayEnvironmentSound();
    }

    /// <summary>
    /// force bypasses only the isInGame check; being muted or having no weather still returns.
    /// </summary>
    public void PlayEnvironmentSound(bool force = false)
    {
        if (!force && !isInGame)
        {
            return;
        }
        
        if (isMuted)
        {
            return;
        }

        if (currentWeather == null)
        {
            return;
        }

        // set default clips
        audioSourceEnvironment.clip = Resources.Load(AudioClipEnvironmentSunny) as AudioClip;
        // Later checks overwrite earlier ones, so precedence runs snow, thunder, rain/hail/sleet,
        // drizzle/patchy, then sunny. For example, rain with thunder gives the heavy rain clip,
        // and snow with rain gives snow.
        if ((currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SUNNY) != 0 ||
            (currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_CLOUDY) != 0)
        {
            audioSourceEnvironment.clip = Resources.Load(AudioClipEnvironmentSunny) as AudioClip;
        }

        if ((currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_DRIZZLE) != 0 ||
            (currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_PATCHY) != 0)
        {
            audioSourceEnvironment.clip = Resources.Load(AudioClipEnvironmentFog) as AudioClip;
        }

        if ((currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_RAIN) != 0 ||
            (currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_HAIL) != 0 ||
            (currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SLEET) != 0)
        {
            // Any strength above STRENGTH_LIGHT in the enum's order counts as heavy; light or
            // lower uses the light rain clip.
            if (currentWeather.WeatherStrength > WeatherEnums.WeatherStrength.STRENGTH_LIGHT)
            {
                audioSourceEnvironment.clip = Resources.Load(AudioClipEnvironmentRainHeavy) as AudioClip;
            }
            else
            {
                audioSourceEnvironment.clip = Resources.Load(AudioClipEnvironmentRainLight) as AudioClip;
            }
        }

        if ((currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) != 0)
        {
            audioSourceEnvironment.clip = Resources.Load(AudioClipEnvironmentRainHeavy) as AudioClip;
        }

        if ((currentWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0)
        {
            audioSourceEnvironment.clip = Resources.Load(AudioClipEnvironmentSnow) as AudioClip;
        }

        // The chosen clip plays looping at volume 1.0.
        audioSourceEnvironment.volume = 1.0f;
        audioSourceEnvironment.loop = true;
        audioSourceEnvironment.Play();
    }

    //Stops the Environment Sound but does a really simple stop. No fade out.
    private void StopEnvironmentSound()
    {
        // The AudioSource is tested with Unity's implicit bool, which is false once its object has
        // been destroyed.
        if (GetAudioLayer(SoundLayer.Environment))
        {
            GetAudioLayer(SoundLayer.Environment).Stop();
        }
    }

    /// <summary>
    ///     Parses the audio config.
    /// </summary>
    /// <returns>The audio config.</returns>
    /// <param name="n">The node holding the audio config.</param>
    AudioConfig ParseAudioConfig(XmlNode n)
    {
        // Fields without a matching child element keep AudioConfig's defaults, and unknown element
        // names fall through to the default case.
        AudioConfig config = new AudioConfig();

        foreach (XmlNode audioConfigNode in n.ChildNodes)
        {
            switch (audioConfigNode.Name)
            {
                case "description":
                    config.description = audioConfigNode.InnerText;
                    break;

                case "AudioFileName":
                    config.audioFileName = audioConfigNode.InnerText;
                    break;

                case "RepeateCycleCount":
                    // int.Parse, float.Parse and Enum.Parse throw on text they cannot read, so one
                    // bad value aborts the whole parse.
                    config.repeatCyclesCount = int.Parse(audioConfigNode.InnerText);
                    break;
                case "MaxPlayCycles":
                    config.maxPlayCycles = int.Parse(audioConfigNode.InnerText);
                    break;

                case "RepeatOffset":
                    config.repeatOffset = float.Parse(audioConfigNode.InnerText);
                    break;

                case "MinVolume":
                    config.minVolume = float.Parse(audioConfigNode.InnerText);
                    break;

                case "MaxVolume":
                    config.maxVolume = float.Parse(audioConfigNode.InnerText);
                    break;

                case "MinPitch":
                    config.minPitch = float.Parse(audioConfigNode.InnerText);
                    break;

                case "MaxPitch":
                    config.maxPitch = float.Parse(audioConfigNode.InnerText);
                    break;
                case "MinRepeatInterval":
                    config.minRepeatInterval = float.Parse(audioConfigNode.InnerText);
                    break;

                case "MaxRepeatInterval":
                    config.maxRepeatInterval = float.Parse(audioConfigNode.InnerText);
                    break;

                case "DayTime":
                    config.dayTime = (WeatherEnums.DayTime)Enum.Parse(typeof(WeatherEnums.DayTime), audioConfigNode.InnerText);
                    break;

                case "WeatherCondition":
                    config.weatherCondition =
                        (WeatherEnums.WeatherSoundCondition)Enum.Parse(typeof(WeatherEnums.WeatherSoundCondition), audioConfigNode.InnerText);
                    break;
                case "Loop":
                    // Only the exact lowercase text true enables looping; True or 1 read as false.
                    config.loop = audioConfigNode.InnerText == "true";
                    break;
                default:
                    break;
            }
        }

        return config;
    }

    /// <summary>
    /// Sets isMuted first so later play calls and coroutine checks stop. It then halts the fade-in
    /// and end-check tasks, stops every layer and sets both music states to Off, so UnMute starts
    /// fresh fades.
    /// </summary>
    public void Mute()
    {
        isMuted = true;

        if (fadeInBgMusicTask != null && fadeInBgMusicTask.Running)
        {
            fadeInBgMusicTask.Stop();
        }

        if (checkBgMusicEndedTask != null && checkBgMusicEndedTask.Running)
        {
            checkBgMusicEndedTask.Stop();
        }

        StopEnvironmentSound();

        // Stopping the frog layer goes through GetAudioLayer, which also starts a fade-out on
        // whichever frog source is playing.
        GetAudioLayer(SoundLayer.Frog).Stop();
        GetAudioLayer(SoundLayer.GUI).Stop();
        GetAudioLayer(SoundLayer.Fx).Stop();
        GetAudioLayer(SoundLayer.MusicGame).Stop();
        GetAudioLayer(SoundLayer.MusicMinigame).Stop();
        backgroundMusicState = BackgroundMusicState.Off;
        miniGameBackgroundMusicState = BackgroundMusicState.Off;
    }

    /// <summary>
    /// Restarts the weather loop, then either replays the mood logic or restarts the music of
    /// MiniGameController's current minigame. The mood logic fades the background music in if mood
    /// is above musicLoopThreshold.
    /// </summary>
    public void UnMute(bool isMinigame = false)
    {
        isMuted = false;

        PlayEnvironmentSound();

        if (!isMinigame)
        {
            OnMoodValueChanged(NeedController.Instance.GetMood());
        }
        else
        {
            PlayMinigameMusic(MiniGameController.Instance.ActualMiniGame);
        }
    }
    /// <summary>
    /// Takes effect on the next frog sound, because GetAudioLayer and GetAudioVolume read the flag;
    /// a sound already playing keeps its volume.
    /// </summary>
    public void LowerFrogVolume()
    {
        isFrogSoundLowered = true;
    }
    public void RestoreFrogVolume()
    {
        isFrogSoundLowered = false;
    }
    /// <summary>
    /// Global listener volume, which scales every source on top of the per-layer volumes.
    /// </summary>
    public float GetVolume()
    {
        return AudioListener.volume;
    }

    public void SetVolume(float volume)
    {
        AudioListener.volume = volume;
    }

    /// <summary>
    /// Resolves a clip by the text after the last slash or backslash, so
    /// Sounds/Minigames/Memory_Music becomes Memory_Music. A cached clip with that name is returned
    /// first. Otherwise the name goes to LaunchController: a miss is logged and returns null, and a
    /// hit is added to the cache.
    /// </summary>
    AudioClip GetAudioClip(string audioClipPath)
    {
        //Check if audioClipPath is empty/null
        if (string.IsNullOrEmpty(audioClipPath))
        {
            return null;
        }

        string[] audioClipPathSplitted = audioClipPath.Split('/', '\\');

        if (audioClipPathSplitted.Length <= 0)
        {
            return null;
        }

        string clipName = audioClipPathSplitted[audioClipPathSplitted.Length - 1];

        // Linear search by name, so two paths ending in the same name share one cached clip.
        for (int i = 0; i < loadedAudioClips.Count; i++)
        {
            if (clipName.Equals(loadedAudioClips[i].name))
            {
                return loadedAudioClips[i];
            }
        }

        AudioClip aC = LoadAudioClipFromName(clipName);

        if (aC == null)
        {
            DebugController.LogWarning("SoundClip: " + clipName + " not found");
            return null;
        }
        else
        {
            if (loadedAudioClips.Count > loadedAudioClips.Capacity)
            {
                AudioClip firstAudioClip = loadedAudioClips[0];
                loadedAudioClips.Remove(firstAudioClip);
                Destroy(firstAudioClip);
            }

            loadedAudioClips.Add(aC);
            return aC;
        }
    }

    /// <summary>
    /// Looks the clip up by name alone among LaunchController's sound assets.
    /// </summary>
    AudioClip LoadAudioClipFromName(string clipFileName)
    {
        return LaunchController.Instance.GetAudioAsset(AssetTyp.Sound, clipFileName);
    }

    /// <summary>
    /// Loads from a Resources path rather than through LaunchController.
    /// </summary>
    AudioClip LoadAudioClipFromPath(string audioClipPath)
    {
        return Resources.Load(audioClipPath) as AudioClip;
    }

    /// <summary>
    ///     PlayOneShot: Play the specified clipPath, soundLayer, delay, volume, pan and force.
    /// </summary>
    /// <returns>The one shot.</returns>
    /// <param name="clipPath">Audio clip path.</param>
    /// <param name="soundLayer">Sound layer.</param>
    /// <param name="delay">Delay.</param>
    /// <param name="volume">Volume.</param>
    /// <param name="pan">Pan.</param>
    /// <param name="force">If set to <c>true</c> force.</param>
    public void PlayOneShot(string clipPath, SoundLayer soundLayer = SoundLayer.Fx, float delay = 0, float volume = 1, float pan = 0, bool force = false)
    {
        // force bypasses only the isInGame check.
        if (!isInGame && !force)
        {
            return;
        }
        
        if (isMuted)
        {
            return;
        }

        AudioClip aC = GetAudioClip(clipPath);

        if (aC == null)
        {
            return;
        }

        AudioSource audioLayer = GetAudioLayer(soundLayer);

        // A volume of 0.95 or more means the layer's configured volume: the default 1 on Fx plays
        // at AudioVolumeFx, while 0.5 plays at 0.5. Play(string) uses > here, so exactly 0.95
        // behaves differently between the two.
        if(volume >= 0.95f)
        {
            audioLayer.volume = GetAudioVolume(soundLayer);
        }
        else
        {
            audioLayer.volume = volume;
        }

        // The pan is set on the shared layer source, so it also applies to later sounds on that
        // layer.
        audioLayer.pan = pan;

        // PlayDelay plays through PlayOneShot, so overlapping one-shots on the same layer do not
        // cut each other off.
        StartCoroutine(PlayDelay(audioLayer, aC, delay, audioLayer.volume));
    }
    
    /// <summary>
    ///     Play the specified clipPath, soundLayer and volume.
    /// </summary>
    /// <returns>The loop.</returns>
    /// <param name="clipPath">Audio clip path.</param>
    /// <param name="soundLayer">Sound layer.</param>
    /// <param name="volume">Volume.</param>
    public void PlayLoop(string clipPath, SoundLayer soundLayer = SoundLayer.Fx, float volume = 1)
    {
        if (!isInGame)
        {
            return;
        }
        
        if (isMuted)
        {
            return;
        }

        AudioClip aC = GetAudioClip(clipPath);

        if (aC == null)
        {
            return;
        }

        AudioSource audioLayer = GetAudioLayer(soundLayer);
        audioLayer.Stop();
        // Replaces whatever the layer was playing with this clip, looping at the layer volume.
        audioLayer.volume = GetAudioVolume(soundLayer);
        audioLayer.clip = aC;
        audioLayer.loop = true;
        audioLayer.Play();
    }

    /// <summary>
    /// Stops the layer, sets pitch and turns looping off, then plays the clip after delay through
    /// PlayDelay. Returns the layer's source so the caller can adjust or stop it, or null when
    /// blocked by isInGame, mute or a null clip.
    /// </summary>
    public AudioSource Play(AudioClip audioClip, SoundLayer soundLayer, float delay = 0.0f, float volume = 1.0f, float pitch = 1.0f)
    {
        if (!isInGame)
        {
            return null;
        }
        
        if (isMuted)
        {
            return null;
        }

        if (audioClip == null)
        {
            return null;
        }

        AudioSource audioLayer = GetAudioLayer(soundLayer);
        audioLayer.volume = GetAudioVolume(soundLayer);
        audioLayer.Stop();
        // The pitch stays set on the shared layer source for later sounds.
        audioLayer.pitch = pitch;
        audioLayer.loop = false;
        StartCoroutine(PlayDelay(audioLayer, audioClip, delay));
        return audioLayer;
    }

    /// <summary>
    /// Works like the clip overload, but resolves the path first and treats volumes above 0.95 as
    /// the layer volume, which it then passes to PlayDelay.
    /// </summary>
    public AudioSource Play(string clipPath, SoundLayer soundLayer = SoundLayer.Fx, float delay = 0.0f, float volume = 1.0f, float pitch = 1.0f) {
        if(!isInGame) {
            return null;
        }

        if(isMuted) {
            return null;
        }

        AudioClip aC = GetAudioClip(clipPath);
        
        if (aC == null)
        {
            return null;
        }

        AudioSource audioLayer = GetAudioLayer(soundLayer);
        
        if(volume > 0.95f) {
            audioLayer.volume = GetAudioVolume(soundLayer);
        } else {
            audioLayer.volume = volume;
        }
        
        audioLayer.Stop();
        audioLayer.pitch = pitch;
        audioLayer.loop = false;

        StartCoroutine(PlayDelay(audioLayer, aC, delay, audioLayer.volume));
        return audioLayer;
    }

    //Plays sound at specific soundLayer, which has the volume of the bypassed soundLayer
    public void PlayFrom(string clipPath, SoundLayer soundLayer, float startTime = 0.0f, float volume = 1.0f)
    {
        if (!isInGame)
        {
            return;
        }
        
        if (isMuted)
        {
            return;
        }

        AudioClip aC = GetAudioClip(clipPath);

        if (aC == null)
        {
            return;
        }

        AudioSource audioLayer = GetAudioLayer(soundLayer);

        audioLayer.Stop();
        audioLayer.clip = aC;
        // The start position is set before Play, so looping playback begins startTime seconds into
        // the clip.
        audioLayer.time = startTime;
        audioLayer.volume = GetAudioVolume(soundLayer);
        audioLayer.loop = true;
        audioLayer.Play();
    }

    /// <summary>
    /// For Frog, GetAudioLayer fades out the frog source that is playing, and this call stops the
    /// other one.
    /// </summary>
    public void Stop(SoundLayer soundLayer)
    {
        AudioSource audioLayer = GetAudioLayer(soundLayer);
        audioLayer.Stop();
    }

    /// <summary>
    /// Plays the caller's source at the given layer's volume; no other property of the source is
    /// changed.
    /// </summary>
    public void Play(AudioSource source, SoundLayer soundLayer)
    {
        if (!isInGame)
        {
            return;
        }
        
        if (isMuted)
        {
            return;
        }

        source.volume = GetAudioVolume(soundLayer);
        source.Play();
    }

    /// <summary>
    /// Maps a layer to its source, with side effects for Frog. If the main frog source is playing,
    /// it starts a 2.0 fade-out on it, about half a second from full. It then returns the stopped
    /// crossfade source at volume 1, or 0.25 when lowered. Otherwise the two sources swap roles, so
    /// successive frog sounds alternate sources.
    /// </summary>
    AudioSource GetAudioLayer(SoundLayer soundLayer)
    {
        AudioSource audioSource = audioSourceFx;
        switch (soundLayer)
        {
            case SoundLayer.Fx:
                return audioSourceFx;
                
            case SoundLayer.Frog:
                if (audioSourceFrog.isPlaying)
                {
                    FadeSoundOut(audioSourceFrog, 2.0f);
                    audioSourceFrogCrossfade.Stop();
                    audioSourceFrogCrossfade.volume = 1;
                    if (isFrogSoundLowered)
                    {
                        audioSourceFrogCrossfade.volume = 0.25f;
                    }
                    return audioSourceFrogCrossfade;
                }
                else
                {
                    FadeSoundOut(audioSourceFrogCrossfade, 2.0f);
                    audioSourceFrog.Stop();
                    audioSourceFrog.volume = 1;
                    if (isFrogSoundLowered)
                    {
                        audioSourceFrog.volume = 0.25f;
                    }
                    return audioSourceFrog;
                }

            case SoundLayer.Environment:
                return audioSourceEnvironment;

            case SoundLayer.GUI:
                return audioSourceGUI;

            case SoundLayer.MusicGame:
                return audioSourceBackgroundMusic;

            case SoundLayer.MusicMinigame:
                return audioSourceBackgroundMinigameMusic;
        }

        return audioSource;
    }

    /// <summary>
    /// Returns 0 while muted, else the layer's volume field. A lowered frog sound is a fixed 0.25
    /// whatever AudioVolumeFrog is, and both music layers use AudioVolumeMusic.
    /// </summary>
    float GetAudioVolume(SoundLayer soundLayer)
    {
        if (isMuted)
        {
            return 0.0f;
        }

        float audioVolume = 1.0f;
        switch (soundLayer)
        {
            case SoundLayer.Fx:
                audioVolume = AudioVolumeFx;
                break;

            case SoundLayer.Frog:
                audioVolume = AudioVolumeFrog;
                if (isFrogSoundLowered)
                {
                    audioVolume = 0.25f;
                }
                break;

            case SoundLayer.Environment:
                audioVolume = AudioVolumeEnvironment;
                break;

            case SoundLayer.GUI:
                audioVolume = AudioVolumeGUI;
                break;

            case SoundLayer.MusicGame:
            case SoundLayer.MusicMinigame:
                audioVolume = AudioVolumeMusic;
                break;
        }

        return audioVolume;
    }

    public void FadeSoundOut(AudioSource source, float fadeSpeed = 1.0f)
    {
        if (source == null)
        {
            return;
        }

        StartCoroutine(FadeOut(source, fadeSpeed));
    }

    /// <summary>
    /// Lowers the volume by fadeSpeed / 10 right away and then every 0.1 s, so fadeSpeed is volume
    /// per second: 2.0 from full takes about half a second. The loop also ends if something raises
    /// the volume above its starting value. Either way the source is then stopped. The null checks
    /// after each wait cover a source destroyed in the meantime.
    /// </summary>
    IEnumerator FadeOut(AudioSource source, float fadeSpeed = 1)
    {
        if (source == null)
        {
            yield break;
        }
        float oldVolume = source.volume;

        source.volume -= fadeSpeed / 10;
        while (source != null && source.volume > 0 && source.volume <= oldVolume)
        {
            yield return new WaitForSeconds(0.1f);
            if (source != null)
            {
                source.volume -= fadeSpeed / 10;
            }
        }

        if (source != null)
        {
            source.Stop();
            source.loop = false; //stop also loop
        }
    }

    /// <summary>
    /// Ignores null sources, which FadeIn relies on because it does not check for null itself.
    /// </summary>
    public void FadeSoundIn(AudioSource source, float targetVolume, float fadeSpeed = 1.0f)
    {
        if (source == null)
        {
            return;
        }

        StartCoroutine(FadeIn(source, targetVolume, fadeSpeed));
    }

    /// <summary>
    /// Here fadeSpeed is a duration. The source starts playing, and its volume is lerped from the
    /// current value to targetVolume as t grows by deltaTime / fadeSpeed, so 1.0 reaches the target
    /// after about one second.
    /// </summary>
    IEnumerator FadeIn(AudioSource source, float targetVolume, float fadeSpeed)
    {
        source.Play();

        float startVolume = source.volume;
        float t = 0f;
        while (source.volume < targetVolume)
        {
            t += Time.deltaTime * (1.0f / fadeSpeed);
            source.volume = Mathf.Lerp(startVolume, targetVolume, t);
            yield return null;
        }
    }

    /// <summary>
    /// Rechecks isMuted after the wait, so muting during the delay drops the sound. It then sets
    /// the source volume for the one-shot it starts.
    /// </summary>
    IEnumerator PlayDelay(AudioSource source, AudioClip clip, float delay, float volume = 1)
    {
        yield return new WaitForSeconds(delay);
        if(isMuted)
        {
            yield break;
        }
        source.volume = volume;
        source.PlayOneShot(clip);
    }

    /// <summary>
    /// Hands the fade to a FadeOutSound component added to the object, passing 1f to InitFadeOut.
    /// An object without an AudioSource only logs an error, and null is ignored.
    /// </summary>
    public void FadeSoundOutAndDestroy(GameObject theSoundEffect)
    {
        if (theSoundEffect != null)
        {
            if (theSoundEffect.GetComponent<AudioSource>() != null)
            {
                FadeOutSound tmp = theSoundEffect.AddComponent<FadeOutSound>();
                tmp.InitFadeOut(1f);
            }
            else
            {
                Debug.LogError("There is no AudioSource at the given AudioFx Object called " + theSoundEffect.name);
            }
        }
    }

    /// <summary>
    /// Appends the animation type to cancelList; duplicates are kept.
    /// </summary>
    public void CancelCurrentlyDelayedAudioEffect(Enums.AnimationType animationType)
    {
        cancelList.Add(animationType);
    }

    /// <summary>
    /// Marks the music initialized before checking the clip, so FadeInBgMusic may run even when the
    /// clip is missing or sound is muted. Otherwise it loads the normal background clip, sets loop
    /// from the mood and volume 0, ready for FadeInBgMusic to raise.
    /// </summary>
    private void InitBackgroundMusic()
    {
        if (debug)
        {
            DebugController.Log(Time.time + " | OnAppStart()");
        }

        backgroundMusicInitialized = true;

        AudioClip aC = GetAudioClip(AudioClipBackground);

        if (aC == null || isMuted)
        {
            return;
        }

        audioSourceBackgroundMusic.loop = PlayMusicOnLoop();
        audioSourceBackgroundMusic.clip = aC;
        audioSourceBackgroundMusic.volume = 0;
    }

    /// <summary>
    /// Without force, music waits until the first-minutes checkpoint reaches ShowBonusMinigame in
    /// the enum's order. Being muted or already in Play also returns. PlayGameMusicAfterTutorial
    /// calls this without force.
    /// </summary>
    private void PlayBackroundMusicAtStart(bool forceBackgroundMusic = false)
    {
        if (!forceBackgroundMusic && FirstThreeMinutesController.Instance.GetCheckpoint() < FirstThreeMinutesController.FirstThreeMinutesCheckpoint.ShowBonusMinigame)
        {
            return;
        }
        if (isMuted)
        {
            return;
        }
        
        if (backgroundMusicState == BackgroundMusicState.Play)
        {
            return;
        }

        InitFadeInBgMusic(backgroundMusicFadeSpeed);
    }

    public void PlayGameMusicAfterTutorial()
    {
        if (isMuted)
        {
            return;
        }

        PlayBackroundMusicAtStart(false);
    }

    /// <summary>
    /// With the default threshold of 80, a mood of 81 loops and a mood of 80 does not.
    /// </summary>
    private bool PlayMusicOnLoop()
    {
        //Play music on loop when mood is happy
        return NeedController.Instance.GetMood() > musicLoopThreshold;
    }

    /// <summary>
    /// Runs on mood events, after a minigame ends and on UnMute. On low mood, looping is turned
    /// off, and music fading in or playing fades out, but only once it has already faded out or
    /// finished before. On high mood, the end-check stops because the clip now loops, and the music
    /// fades in unless it is already fading in, playing or held off by a minigame.
    /// </summary>
    private void OnMoodValueChanged(float mood)
    {
        if (debug)
        {
            DebugController.Log("OnMoodValueChanged(" + mood + ")");
        }

        audioSourceBackgroundMusic.loop = PlayMusicOnLoop();

        //Fade out bg music
        if (!PlayMusicOnLoop())
        {
            if (playedBackgroundMusicOnce)
            {
                if (backgroundMusicState == BackgroundMusicState.FadeIn || backgroundMusicState == BackgroundMusicState.Play)
                {
                    InitFadeOutBgMusic(backgroundMusicFadeSpeed);
                }
            }

            return;
        }

        if (checkBgMusicEndedTask != null && checkBgMusicEndedTask.Running)
        {
            checkBgMusicEndedTask.Stop();
        }
        
        //Fade in bg music
        if (backgroundMusicState == BackgroundMusicState.FadeIn || backgroundMusicState == BackgroundMusicState.Play ||
            backgroundMusicState == BackgroundMusicState.MinigameOff)
        {
            return;
        }

        InitFadeInBgMusic(backgroundMusicFadeSpeed);
    }

    /// <summary>
    /// In boost mode the boost music keeps playing. Otherwise audible background music fades out
    /// with the minigame flag, ending in MinigameOff, and the minigame's own music starts.
    /// </summary>
    private void OnMinigameStart(MiniGame miniGame)
    {
        if (isInBonusBoostMode)
        {
            return;
        }

        if (backgroundMusicState != BackgroundMusicState.Off && backgroundMusicState != BackgroundMusicState.FadeOut)
        {
            playedBackgroundMusicOnce = true;
            InitFadeOutBgMusic(musicFadeSpeedMinigame, true);
        }

        PlayMinigameMusic(miniGame);
    }

    /// <summary>
    /// During boost mode outside the tutorial, the boost music continues. Otherwise the minigame
    /// music fades out, and the state is forced to Off before the mood logic runs, so MinigameOff
    /// no longer blocks the background music from fading back in.
    /// </summary>
    private void OnMinigameStop()
    {
        if (isInBonusBoostMode && !FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return;
        }
         
        InitFadeOutMiniGameMusic(musicFadeSpeedMinigame);
        backgroundMusicState = BackgroundMusicState.Off;
        OnMoodValueChanged(NeedController.Instance.GetMood());
    }

    /// <summary>
    /// Every 0.1 s this adds AudioVolumeMusic / (fadeSpeed / 0.1), capped at AudioVolumeMusic. With
    /// 0.1 and speed 5 that is 0.002 per tick, or 50 ticks and about 5 s from silence. The loop
    /// stops early if another coroutine moves the state away from FadeIn, such as a fade-out taking
    /// over.
    /// </summary>
    private IEnumerator FadeInBgMusic(float fadeSpeed)
    {
        if (debug)
        {
            DebugController.Log(Time.time + "| IEnumerator FadeInBgMusic()");
        }
        
        if (isMuted)
        {
            yield break;
        }

        // A second fade-in exits while one is running; InitFadeInBgMusic resets the state to allow
        // a restart.
        if (backgroundMusicState == BackgroundMusicState.FadeIn)
        {
            if (debug)
            {
                DebugController.Log(Time.time + "| FadeInBgMusic(): Is in FadeIn state, return!");
            }

            yield break;
        }

        //Wait until backgroundmusic volume is initialized
        if (!backgroundMusicInitialized)
        {
            if (debug)
            {
                DebugController.Log(Time.time + "| FadeInBgMusic(): OnAppStart did not yet fired, return!");
            }

            yield break;
        }

        backgroundMusicState = BackgroundMusicState.FadeIn;
        
        audioSourceBackgroundMusic.Play();
        
        while (backgroundMusicState == BackgroundMusicState.FadeIn &&
            audioSourceBackgroundMusic.volume < AudioVolumeMusic)
        {
            audioSourceBackgroundMusic.volume =
                Mathf.Clamp(audioSourceBackgroundMusic.volume + (AudioVolumeMusic / (fadeSpeed / 0.1f)), 0,
                    AudioVolumeMusic);

            yield return new WaitForSeconds(0.1f);

            if (audioSourceBackgroundMusic.volume >= AudioVolumeMusic)
            {
                backgroundMusicState = BackgroundMusicState.Play;

                if (debug)
                {
                    DebugController.Log(Time.time + "| IEnumerator FadeInBgMusic() - FadeIn done, now set to State " +
                                        backgroundMusicState);
                }

                break;
            }
        }

        // Non-looping music needs CheckBgMusicEnded to notice when the clip finishes. Any earlier
        // checker is stopped first, so only one runs.
        if (!audioSourceBackgroundMusic.loop)
        {
            if (checkBgMusicEndedTask != null && checkBgMusicEndedTask.Running)
                checkBgMusicEndedTask.Stop();
            checkBgMusicEndedTask = new TaskManagerTask(CheckBgMusicEnded());
        }
    }

    /// <summary>
    /// Mirrors FadeInBgMusic, stepping down by the same amount to 0 while the source keeps playing
    /// silently. It sets playedBackgroundMusicOnce at the start and ends in MinigameOff when a
    /// minigame asked for it, else in Off. A fade-in that sets FadeIn meanwhile ends this loop.
    /// </summary>
    private IEnumerator FadeOutBgMusic(float fadeSpeed, bool stopedByMinigame = false)
    {
        if (debug)
        {
            DebugController.Log(Time.time + "| IEnumerator FadeOutBgMusic(stopedByMinigame=" + stopedByMinigame + ")");
        }

        if (backgroundMusicState == BackgroundMusicState.FadeOut)
        {
            if (debug)
            {
                DebugController.Log(Time.time + "| FadeOutBgMusic(): Is in FadeOut state, return!");
            }

            yield break;
        }

        playedBackgroundMusicOnce = true;
        backgroundMusicState = BackgroundMusicState.FadeOut;

        while (backgroundMusicState == BackgroundMusicState.FadeOut && audioSourceBackgroundMusic.volume > 0)
        {
            audioSourceBackgroundMusic.volume =
                Mathf.Clamp(audioSourceBackgroundMusic.volume - (AudioVolumeMusic / (fadeSpeed / 0.1f)), 0f, 1f);

            yield return new WaitForSeconds(0.1f);

            if (audioSourceBackgroundMusic.volume <= 0)
            {
                backgroundMusicState = (stopedByMinigame) ? BackgroundMusicState.MinigameOff : BackgroundMusicState.Off;

                if (debug)
                {
                    DebugController.Log(Time.time + "| IEnumerator FadeOutBgMusic(stopedByMinigame=" + stopedByMinigame +
                                        ") done - now set to state " + backgroundMusicState);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Polls each frame while the music is fading in or playing. It leaves if the clip has started
    /// looping, and it switches the state to Off once a non-looping clip has stopped in the Play
    /// state. A stop during FadeIn keeps it waiting. playedBackgroundMusicOnce is set whenever the
    /// loop ends.
    /// </summary>
    private IEnumerator CheckBgMusicEnded()
    {
        if (debug)
        {
            DebugController.Log(Time.time +
                                "| IEnumerator CheckBgMusicEnded() started - gbMusicState: " + backgroundMusicState);
        }

        while (backgroundMusicState == BackgroundMusicState.Play || backgroundMusicState == BackgroundMusicState.FadeIn)
        {
            if (audioSourceBackgroundMusic.isPlaying)
            {
                if (audioSourceBackgroundMusic.loop)
                {
                    if (debug)
                    {
                        DebugController.Log("Stopped IEnumerator CheckBgMusicEnded(), because source is now looping!");
                    }

                    break;
                }
            }
            else if (backgroundMusicState == BackgroundMusicState.Play)
            {
                backgroundMusicState = BackgroundMusicState.Off;
                playedBackgroundMusicOnce = true;
                if (debug)
                {
                    DebugController.Log("Set backgroundMusicState to off, after sound stopped!");
                }

                break;
            }

            yield return null;
        }

        playedBackgroundMusicOnce = true;
        if (debug)
        {
            DebugController.Log(Time.time + " | Set playedBackgroundMusicOnce = 'true' and left Coroutine CheckBgMusicEnded()");
        }
    }

    /// <summary>
    /// Uses the same stepping as FadeInBgMusic on the minigame source, but always restarts from
    /// volume 0. It does not watch for the clip ending, since that source loops.
    /// </summary>
    private IEnumerator FadeInMiniGameMusic(float fadeSpeed)
    {
        if (debug)
        {
            DebugController.Log(Time.time + "| IEnumerator FadeInMgBgMusic()");
        }
        
        if (isMuted)
        {
            yield break;
        }

        if (miniGameBackgroundMusicState == BackgroundMusicState.FadeIn)
        {
            if (debug)
            {
                DebugController.Log(Time.time + "| FadeInMgBgMusic(): Is in FadeIn state, return!");
            }

            yield break;
        }

        miniGameBackgroundMusicState = BackgroundMusicState.FadeIn;
        
        audioSourceBackgroundMinigameMusic.volume = 0;
        audioSourceBackgroundMinigameMusic.Play();        
        while (miniGameBackgroundMusicState == BackgroundMusicState.FadeIn &&
            audioSourceBackgroundMinigameMusic.volume < AudioVolumeMusic)
        {
            audioSourceBackgroundMinigameMusic.volume =
                Mathf.Clamp(
                    audioSourceBackgroundMinigameMusic.volume + (AudioVolumeMusic / (fadeSpeed / 0.1f)), 0,
                    AudioVolumeMusic);

            yield return new WaitForSeconds(0.1f);

            if (audioSourceBackgroundMinigameMusic.volume >= AudioVolumeMusic)
            {
                miniGameBackgroundMusicState = BackgroundMusicState.Play;
                break;
            }
        }
    }

    /// <summary>
    /// Steps the minigame source down to zero and then clears its clip. The clip is also cleared
    /// when the loop ends because another fade changed the state.
    /// </summary>
    private IEnumerator FadeOutMiniGameMusic(float fadeSpeed)
    {
        if (debug)
        {
            DebugController.Log(Time.time + "| IEnumerator FadeOutMgBgMusic()");
        }

        if (miniGameBackgroundMusicState == BackgroundMusicState.FadeOut)
        {
            if (debug)
            {
                DebugController.Log(Time.time + "| FadeOutMgBgMusic(): Is in FadeOut state, return!");
            }

            yield break;
        }

        miniGameBackgroundMusicState = BackgroundMusicState.FadeOut;

        while (miniGameBackgroundMusicState == BackgroundMusicState.FadeOut &&
            audioSourceBackgroundMinigameMusic.volume > 0)
        {
            audioSourceBackgroundMinigameMusic.volume =
                Mathf.Clamp(
                    audioSourceBackgroundMinigameMusic.volume - (AudioVolumeMusic / (fadeSpeed / 0.1f)), 0f, 1f);

            yield return new WaitForSeconds(0.1f);

            if (audioSourceBackgroundMinigameMusic.volume <= 0)
            {
                miniGameBackgroundMusicState = BackgroundMusicState.Off;
                DeleteMinigameMusic();
                yield break;
            }
        }

        //Fallback: Always delete minigame music after minigame
        DeleteMinigameMusic();
    }

    /// <summary>
    /// RememberIt shares Memory's music and FroggyJump shares ClapHands' music. The clip name is
    /// built from the enum name, for example Sounds/Minigames/ClapHands_Music, and a missing clip
    /// leaves the minigame silent. In boost mode the boost clip goes to the background source
    /// instead.
    /// </summary>
    public void PlayMinigameMusic(MiniGame miniGame)
    {
        if (miniGame == MiniGame.RememberIt) {
            miniGame = MiniGame.Memory;
        }
        if (miniGame == MiniGame.FroggyJump) {
            miniGame = MiniGame.ClapHands;
        }

        AudioClip audioClip;

        string miniGameMusicPath;

        if (!isInBonusBoostMode)
        {
            miniGameMusicPath = "Sounds/Minigames/" + miniGame + "_Music";

            audioClip = GetAudioClip(miniGameMusicPath);

            if (audioClip == null)
            {
                return;
            }

            audioSourceBackgroundMinigameMusic.clip = audioClip;

            InitFadeInMiniGameMusic(musicFadeSpeedMinigame);
        }
        else
        {
            InitChangeBackgroundMusic(AudioClipBonusBoost);
        }
    }

    public void DeleteMinigameMusic()
    {
		// Unity's implicit bool skips a destroyed source.
		if (audioSourceBackgroundMinigameMusic)
			audioSourceBackgroundMinigameMusic.clip = null;
    }

    /// <summary>
    /// Stopping a running fade-in leaves the state at FadeIn, which would make the new
    /// FadeInBgMusic exit at once, so the state is reset to Off first.
    /// </summary>
    private void InitFadeInBgMusic(float speed)
    {
        if(fadeInBgMusicTask != null && fadeInBgMusicTask.Running)
        {
            fadeInBgMusicTask.Stop();
            if (backgroundMusicState == BackgroundMusicState.FadeIn)
                backgroundMusicState = BackgroundMusicState.Off;
        }
        fadeInBgMusicTask = new TaskManagerTask(FadeInBgMusic(speed));
    }

    /// <summary>
    /// Replaces any running fade-out task with a new one carrying the minigame flag.
    /// </summary>
    private void InitFadeOutBgMusic(float speed, bool stoppedByMinigame = false)
    {
        if(fadeOutBgMusicTask != null && fadeOutBgMusicTask.Running)
            fadeOutBgMusicTask.Stop();
        fadeOutBgMusicTask = new TaskManagerTask(FadeOutBgMusic(speed, stoppedByMinigame));
    }

    /// <summary>
    /// Only one clip change runs at a time; a newer request stops the older one mid-fade.
    /// </summary>
    private void InitChangeBackgroundMusic(string audioClipPath)
    {
        if (changeBgMusicTask != null && changeBgMusicTask.Running)
        {
            changeBgMusicTask.Stop();
        }

        changeBgMusicTask = new TaskManagerTask(ChangeBackgroundMusic(audioClipPath));
    }

    /// <summary>
    /// Replaces any running minigame fade-in with a new one.
    /// </summary>
    private void InitFadeInMiniGameMusic(float speed)
    {
        if(fadeInMiniGameMusicTask != null && fadeInMiniGameMusicTask.Running)
            fadeInMiniGameMusicTask.Stop();
        fadeInMiniGameMusicTask = new TaskManagerTask(FadeInMiniGameMusic(speed));
    }

    /// <summary>
    /// Replaces any running minigame fade-out with a new one.
    /// </summary>
    private void InitFadeOutMiniGameMusic(float speed)
    {
        if(fadeOutMiniGameMusicTask != null && fadeOutMiniGameMusicTask.Running)
            fadeOutMiniGameMusicTask.Stop();

        fadeOutMiniGameMusicTask = new TaskManagerTask(FadeOutMiniGameMusic(speed));
    }
}
