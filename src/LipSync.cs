/*
 * Drives a character's mouth from audio and runs an in-app video capture session that can include
 * the player's voice. Each frame while initialized, Update reads the AudioSource output, works out
 * loudness, a spectral peak pitch and an average band level, and opens or closes the mouth by
 * blending the PhonemBlendShape entries toward weight 100 or 0 on the player's
 * SkinnedMeshRenderer. Capture runs through Kamcord: a start click checks microphone access with
 * short test recordings, StartRecordingVideo arms a three-second countdown, the countdown's end
 * starts Kamcord, and Kamcord's start callback opens the looping microphone clip. While voice is
 * recorded, OnAudioFilterRead optionally pitch-shifts the samples through Sonic, hands them to
 * Kamcord and silences local output; stopping sets share metadata, trims the microphone clip to
 * the elapsed time and shows Kamcord's review view.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class LipSync : MonoBehaviour
{
    /// <summary>
    /// Used only to derive the inspector defaults of FrequencyLow and FrequencyHigh: 48000 / 24000
    /// = 2 and 48000 / 960 = 50, the open range that Update compares the scaled band level against.
    /// </summary>
    private const int FREQUENCY = 48000;
    /// <summary>
    /// Length of both analysis buffers; AnalyzeSound reads exactly this many output samples and
    /// spectrum bins, and also divides by it when turning a bin index into hertz.
    /// </summary>
    private const int SAMPLECOUNT = 1024;
    /// <summary>
    /// Reference RMS for the decibel value, so an RMS of 0.1 gives 0 dB; it also serves as the 0.1
    /// second tolerance when checking the trimmed voice clip.
    /// </summary>
    private const float REFVALUE = 0.1f;
    /// <summary>
    /// A spectrum bin must exceed this magnitude to count as the pitch peak; when no bin does, the
    /// peak stays at index 0 and the pitch reads 0 Hz.
    /// </summary>
    private const float THRESHOLD = 0.02f;

    private const string AskMicPermissionPositivKey = "Perm.Mic.Positiv";
    private const string AskMicPermissionNegativKey = "Perm.Mic.Negativ";
    public static LipSync Instance;
    /// <summary>
    /// Lowest decibel value AnalyzeSound reports, as a positive number; silence gives log10(0),
    /// which is negative infinity, and is clamped to -clamp.
    /// </summary>
    public int clamp = 160;
    public bool IsDebug;


    public int RecordingTimeInSeconds = 60;
    /// <summary>
    /// Seconds left in the current video recording; Update counts it down, and it is reset to
    /// RecordingTimeInSeconds whenever IsRecordingVideo changes and again when the countdown ends.
    /// </summary>
    private float recordingTimeLeft = 60;

    [HideInInspector]
    public int MaxFrequency = 100;
    [Range(0f, 10f)]
    public float Gain = 1f;
    [Range (0f, 10f)]
    public float FrequencyLow = FREQUENCY / 24000f;
    [Range (11f, 100f)]
    public float FrequencyHigh = FREQUENCY / 960f;
    [Range (0.1f, 1f)]
    public float BlendSpeedOpen = 0.2f;
    [Range(0.1f, 1f)]
    public float BlendSpeedBabbling = 0.1f;

    /// <summary>
    /// Holds the blend shape Index of the phoneme currently blending in, not its position in
    /// BlendShapPhonems; -1 means none has been picked yet.
    /// </summary>
    private int currentPhonemeIndex = -1;
    public LipSync.PhonemBlendShape[] BlendShapPhonems;
    private LipSync.PhonemBlendShape fromPhonemBlendShape;
    private LipSync.PhonemBlendShape toPhonemBlendShape;

    private bool initialized;
    private AudioClip recordedClip;

    private float[] samples;
    private float[] spectrum;

    public bool IsPlaying;
    /// <summary>
    /// Seconds since the last phoneme change or mouth open/close; divided by the blend speed it
    /// gives the 0 to 1 blend factor in Update.
    /// </summary>
    private float elapsedTime;
    [Range(0.5f, 2f)]
    public float PitchShiftValue = 1.5f;
    public bool IsRecordingMicrophone;

    /// <summary>
    /// Starts at 44100 so the permission test recordings have a rate before any call to
    /// Microphone.GetDeviceCaps has filled it.
    /// </summary>
    private int maxRecordFreq = 44100;
    private GameObject videoCaptureCameraGo;
    /// <summary>
    /// The last animation played from each mood list, kept so PlayRandomAnimation can avoid an
    /// immediate repeat.
    /// </summary>
    private Enums.AnimationType lastHappyAnimationType = Enums.AnimationType.None;
    private Enums.AnimationType lastFunnyAnimationType = Enums.AnimationType.None;
    private Enums.AnimationType lastMadAnimationType = Enums.AnimationType.None;

    public bool LoopClip; // if true, then music loops
    public bool EnableBabbling;
    public bool PitchVoice;
    public bool ChangeVolume;
    public bool MuteSoundOnRecord;
    public bool AllowBehavourAnimations;
    public bool AllowLookAt;
    public Enums.AnimationType[] HappyAnimations;
    public Enums.AnimationType[] FunnyAnimations;
    public Enums.AnimationType[] MadAnimations;

    public delegate void MouthOpenStateChangedAction(bool isOpen);
    public static event MouthOpenStateChangedAction OnMouthOpenStateChanged;
    public delegate void VideoRecordingStateChangedAction(bool isRecording);
    public static event VideoRecordingStateChangedAction OnVideoRecordingStateChanged;

    /// <summary>
    /// Backing field for IsOpeningMouth; read and written only through the property so every change
    /// notifies listeners.
    /// </summary>
    private bool _isOpening;
    public bool HasRecordedAudioClip
    {
        get
        {
            // A clip only counts as recorded once microphone capture has stopped, because during
            // capture recordedClip may still hold the previous take.
            return !IsRecordingMicrophone && recordedClip != null;
        }
    }
    private bool IsOpeningMouth
    {
        get
        {
            return _isOpening;
        }
        set
        {
            // The event fires on every set, but the open and close methods only set this on a real
            // transition, so listeners see one call per change.
            _isOpening = value;
            if (OnMouthOpenStateChanged != null)
                OnMouthOpenStateChanged(_isOpening);
        }
    }

    private bool isBabbling;
    private int sampleRate;
    private Sonic sonic;

    private bool recordVoice;

    /// <summary>
    /// True only when voice was requested and a microphone exists; it gates the filter callback,
    /// the microphone start and the sound muting.
    /// </summary>
    public bool IsRecordingWithVoice 
    {
        get
        {
            return recordVoice;
        }
    }

    private AudioSource source;
    public AudioClip LipSyncClip;

    private bool isRecordingVideo;
    public bool IsRecordingVideo
    {
        get
        {
            return isRecordingVideo;
        }
        private set
        {
            // Resetting only on a real change lets repeated sets leave the countdown running while
            // every start or stop begins from the full duration.
            if (value != isRecordingVideo)
                recordingTimeLeft = RecordingTimeInSeconds;

            isRecordingVideo = value;

            if (OnVideoRecordingStateChanged != null)
                OnVideoRecordingStateChanged(isRecordingVideo);
        }
    }

    private SkinnedMeshRenderer characterMeshRenderer;

    private DateTime startRecordTime;
    private TimeSpan recordTime;

    private bool isUploading;
    private string uploadingVideoId;

    public bool DecodeVoice;

    int minRecordFreq;

    private bool didRequestedPermissionThisSession;
    private bool muteStateBeforeRecord;
    private bool microphonePermissionGranted;

    void Start()
    {
        // Other components reach this object through the static Instance, set here rather than in
        // Awake, so it is null before the first Start.
        Instance = this;

        //Get audio source
        source = GetComponent<AudioSource>();

        // Adds an AudioSource if none is attached, since every playback, analysis and microphone
        // path below uses source.
        if (source == null)
            source = gameObject.AddComponent<AudioSource>();

        //Get AudioClip sample rate
        sampleRate = AudioSettings.outputSampleRate;

        //Pitch shifter
        sonic = new Sonic(sampleRate, 1);
        sonic.setPitch(PitchShiftValue);

        Kamcord.SetFacebookAppID("YOUR_FACEBOOK_APP_ID");
        Kamcord.WhitelistDevice("titan_umts");
        Kamcord.WhitelistDevice("titan_umtsds");
        Kamcord.WhitelistDevice("titan_udstv");
    }

    /// <summary>
    /// Each handler subscribed here is removed in OnDisable; the events are static, so without that
    /// pairing a disabled or destroyed object would keep receiving callbacks.
    /// </summary>
    private void OnEnable()
    {
        Kamcord.kamcordDidStartRecording += OnKamcordDidStartRecording;
        Kamcord.kamcordDidStopRecording += OnKamcordDidStopRecording;
        Kamcord.videoThumbnailReadyAtFilePath += OnVideoThumbnailReadyAtFilePath;

        MultimediaFeatureController.OnStartVideoRecordButtonClicked += OnStartVideoRecordButtonClicked;
        VideoRecordUI.OnStopVideoRecordButtonClicked += OnStopVideoRecordButtonClicked;

        Kamcord.kamcordViewDidDisappear += OnKamcordViewDidDisappear;

        Kamcord.videoWillBeginUploading += VideoWillBeginUploading;
        Kamcord.videoFinishedUploading += OnVideoFinishedUploading;

        Kamcord.videoSharedTo += OnVideoSharedTo;
        Kamcord.videoSharedToFacebook += OnVideoSharedToFacebook;
        Kamcord.videoSharedToTwitter += OnVideoSharedToTwitter;
        Kamcord.videoSharedToYoutube += OnVideoSharedToYoutube;

        UniversalUiTimer.OnTimerEnded += OnVideoRecordStartTimerEnded;
    }

    private void OnDisable()
    {
        Kamcord.kamcordDidStartRecording -= OnKamcordDidStartRecording;
        Kamcord.kamcordDidStopRecording -= OnKamcordDidStopRecording;
        Kamcord.videoThumbnailReadyAtFilePath -= OnVideoThumbnailReadyAtFilePath;

        MultimediaFeatureController.OnStartVideoRecordButtonClicked -= OnStartVideoRecordButtonClicked;
        VideoRecordUI.OnStopVideoRecordButtonClicked -= OnStopVideoRecordButtonClicked;

        Kamcord.kamcordViewDidDisappear -= OnKamcordViewDidDisappear;

        Kamcord.videoWillBeginUploading -= VideoWillBeginUploading;
        Kamcord.videoFinishedUploading -= OnVideoFinishedUploading;

        Kamcord.videoSharedTo -= OnVideoSharedTo;
        Kamcord.videoSharedToFacebook -= OnVideoSharedToFacebook;
        Kamcord.videoSharedToTwitter -= OnVideoSharedToTwitter;
        Kamcord.videoSharedToYoutube -= OnVideoSharedToYoutube;

        UniversalUiTimer.OnTimerEnded -= OnVideoRecordStartTimerEnded;
    }

    private GameObject GetPlayer()
    {
        // Prefers the FrogIk singleton's object and falls back to a scene search by the "Player"
        // tag.
        if (FrogIk.Instance != null)
            return FrogIk.Instance.gameObject;

        return GameObject.FindGameObjectWithTag("Player");
    }

    private SkinnedMeshRenderer GetSkinnedMeshRenderer()
    {
        // Caches the first renderer found under the player; a failed lookup is not cached, so the
        // search repeats on each call until the player exists.
        if (characterMeshRenderer == null)
        {
            GameObject player = GetPlayer();
            if (player)
                characterMeshRenderer = player.GetComponentInChildren<SkinnedMeshRenderer>();
        }

        return characterMeshRenderer;
    }

    private void OnStartVideoRecordButtonClicked()
    {
        if (IsDebug)
            DebugController.Log("OnStartVideoRecordButtonClicked");

        // Keeps the device awake from the click on; the auto-sleep timer is restarted only when
        // Kamcord's review view closes.
        DeviceSettings.Instance.StopAutoSleepTimer();
        GUIController.Instance.HideCompleteGui();
        CheckMicrophonePermissionAndStartRecording();

        TaskQuestController.Instance.CheckTask(TaskType.Special, 5, 0, Enums.AnalyticsType.None, false);
    }

    private void OnKamcordDidStartRecording()
    {
        // Kamcord reports a started recording after the countdown; only then is the microphone
        // opened, so voice capture lines up with the video.
        if (recordVoice)
            StartMicrophoneLipSyncRecord();
    }

    private void OnStopVideoRecordButtonClicked()
    {
        if (IsDebug)
            DebugController.Log("OnStopVideoRecordButtonClicked");

        // Metadata is set before StopVideoRecord because that method opens Kamcord's share view,
        // which uses these values.
        SetVideoMetadata();

        // The microphone is stopped first so StopSoundPitching records the elapsed time before the
        // video ends.
        if (recordVoice)
            StopMicrophoneLipSyncRecord();

        StopVideoRecord();
    }

    private void OnKamcordDidStopRecording()
    {
        IsRecordingVideo = false;
    }

    private void StopVideoRecord()
    { 
        if (IsDebug)
            DebugController.Log("StopVideoRecord called!");

        Kamcord.StopRecording();

        IsRecordingVideo = false;

        // Undoes the device and character changes made when recording started, in reverse of their
        // setup.
        SetupDeviceForRecording(false);
        SetupCharacterForRecording(false);
        Watermark.Instance.SetWatermarkVisibility(false);

        if (VideoRecordUI.Instance)
            VideoRecordUI.Instance.HideRecordingUi();

        // Unmutes only when this recording muted the sound itself: voice was recorded, sound was
        // not muted beforehand, and it is muted now.
        if (MuteSoundOnRecord && recordVoice && !muteStateBeforeRecord && SoundController.Instance.isMuted)
            SoundController.Instance.UnMute();

        //show native kamcord video review screen
        Kamcord.ShowView();
    }

    private void OnKamcordViewDidDisappear()
    {
        DeviceSettings.Instance.StartAutoSleepTimer();
    }

    private void VideoWillBeginUploading(string videoId, string URL)
    {
        if (IsDebug)
            DebugController.Log("Starting upload of video with id '" + videoId + "' to URL '" + URL + "'");

        // The upload id is kept so RemoveFileFromPath can refuse to delete a file whose path
        // contains it while the upload is running.
        isUploading = true;
        uploadingVideoId = videoId;
    }

    private void OnVideoFinishedUploading(string videoId, bool success)
    {
        if (IsDebug)
            DebugController.Log((success ? "Finished" : "Failed") + " upload of video with id '" + videoId + "'");

        isUploading = false;
        uploadingVideoId = null;

        MessageController.Instance.NewVideoUploadResultMessage("Kamcord", success);
    }

    private void OnVideoSharedTo(string kamcordVideoID, string networkName, bool success)
    {
    }

    private void OnVideoSharedToFacebook(string videoID, bool success)
    {
        MessageController.Instance.NewVideoUploadResultMessage("Facebook", success);
    }

    private void OnVideoSharedToTwitter(string videoID, bool success)
    {
        MessageController.Instance.NewVideoUploadResultMessage("Twitter", success);
    }

    private void OnVideoSharedToYoutube(string videoID, bool success)
    {
        MessageController.Instance.NewVideoUploadResultMessage("YouTube", success);
    }

    /// <summary>
    /// Replaces the Sonic instance with a new one at the current output rate and one channel, then
    /// applies the pitch; the value is also stored for UpdatePitchShiftAfterFilterChange.
    /// </summary>
    public void SetPitchShift(float pitch)
    {
        PitchShiftValue = pitch;
        sonic = new Sonic(sampleRate, 1);
        sonic.setPitch(pitch);
    }

    private void OnVideoThumbnailReadyAtFilePath(string filepath)
    {
        if (IsDebug)
            DebugController.Log(string.Format("LipSync.cs | Thumbnail ready at: {0}", filepath));
    }


    /// <summary>
    /// Deletes path/filename if it exists; a null or empty path does nothing, and so does a path
    /// containing the id of a video still uploading.
    /// </summary>
    private void RemoveFileFromPath(string path, string filename)
    {
        if (!string.IsNullOrEmpty(path))
        {
            if (isUploading && path.Contains(uploadingVideoId))
            {
                if (IsDebug)
                    DebugController.Log("Video of id '" + uploadingVideoId + "' is still uploading, can't delete it!");
                return;
            }

            string completeFilePath = System.IO.Path.Combine(path, filename);
            if (IsDebug)
                DebugController.Log("Checking for existing " + filename + " at '" + completeFilePath + "'");

            if (System.IO.File.Exists(completeFilePath))
            {
                if (IsDebug)
                    DebugController.Log("File ' " + filename + "' exists, deleting!");

                System.IO.File.Delete(completeFilePath);
            }
            else
            {
                if (IsDebug)
                    DebugController.Log("No file ' " + filename + "' found.");
            }
        }
    }

    private string GetVoiceFileName()
    {
        return Application.platform == RuntimePlatform.Android ? "voice.wav" : "voice__2.wav";
    }

    private string GetVideoFileName()
    {
        return Application.platform == RuntimePlatform.Android ? "video.mp4" : "video__2.mp4";
    }

    /// <summary>
    /// Keeps the text up to and including the last slash, e.g. "dir/sub/thumb.jpg" gives
    /// "dir/sub/", the folder that holds the thumbnail.
    /// </summary>
    private string ExtractFullPath(string thumbnailPath)
    {
        int lastIndex = thumbnailPath.LastIndexOf("/", StringComparison.CurrentCulture);
        return thumbnailPath.Remove(lastIndex + "/".Length);
    }

    /// <summary>
    /// Idempotent until initialized is cleared by StopClip or StopMicrophoneLipSyncRecord; the next
    /// call then reallocates the buffers and re-reads LoopClip.
    /// </summary>
    public void Init()
    {
        if (initialized)
            return;

        samples = new float[SAMPLECOUNT];
        spectrum = new float[SAMPLECOUNT];

        source.playOnAwake = false;
        // LoopClip is copied only here, so changing it later has no effect until the next Init
        // after a stop.
        source.loop = LoopClip;
        
        initialized = true;
    }


    /// <summary>
    /// The fromMicrophone argument is not read; both preset and recorded clips are played the same
    /// way.
    /// </summary>
    public void StartClipLipSync(AudioClip clip, bool fromMicrophone)
    {
        Init();
        source.clip = clip;
        source.mute = false;
        
        StartSoundAndPitching(); 
    }

    private void StartSoundAndPitching()
    {
        source.Play();
        // Animator layer 4 is set to full weight while sound plays and back to 0 in
        // StopSoundPitching.
        GetPlayer().GetComponent<Animator>().SetLayerWeight(4, 1);

    }

    private void StopSoundPitching()
    {
        source.Stop();
        GetPlayer().GetComponent<Animator>().SetLayerWeight(4, 0);
        SetAllBlendShapesOff();

        // Elapsed time since startRecordTime, which OnVideoRecordStartTimerEnded sets;
        // StopMicrophoneLipSyncRecord uses it as the length of the trimmed voice clip.
        recordTime = DateTime.Now.Subtract(startRecordTime);
    }

    private bool GetRecordingSourceMuteState()
    {
        // The source stays audible only while voice is recorded, so OnAudioFilterRead gets the
        // microphone data; otherwise it plays muted.
        return !recordVoice;
    }

    //Get sound data with voice filtering and/or pitch shifting
    void OnAudioFilterRead(float[] data, int channels)
    {
        // Unity calls this on the audio thread for each output buffer; without buffers or voice
        // recording the samples pass through untouched.
        if (!initialized)
            return;

        if (!recordVoice)
            return;

        //Deal with voice
        if (PitchVoice)
            PitchShiftSamples(ref data);

        //Send micro Data to Kamcord		
        if (Kamcord.IsRecording())
        {
            // The rate and channel count are set on every buffer before writing, and the frame
            // count is samples per channel, e.g. 2048 interleaved stereo samples give 1024 frames.
            Kamcord.SetAudioSettings(sampleRate, channels);
            Kamcord.WriteAudioData(data, data.Length / channels);
        }

        // Zeroes the buffer after Kamcord has a copy so the player's own voice is not played back
        // through the speaker.
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = 0;
        }
    }

    //Filter to clean unwanted noises for voice
    void CleanVoice(ref float[] data)
    {
        // A 300 Hz high-pass followed by a 3400 Hz low-pass leaves roughly the 300 to 3400 Hz
        // band, where most speech energy lies.
        MyAudioFilter.ButterworthFilter(ref data, MyAudioFilter.FilterMode.HighPass, 300, 1, sampleRate);
        MyAudioFilter.ButterworthFilter(ref data, MyAudioFilter.FilterMode.LowPass, 3400, 1, sampleRate);
    }

    //High speed pitch shifter
    void PitchShiftSamples(ref float[] data)
    {
        // Gain is applied before pitch shifting, so the shifted voice carries the scaled level.
        if (ChangeVolume)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = data[i] * Gain;
            }
        }

        sonic.writeFloatToStream(data, data.Length);
        int newLength = 0;
        // Reads back at most one buffer's worth; when Sonic has fewer ready, e.g. 1500 for a 2048
        // buffer, the first 1500 samples are filled and the other 548 stay zero.
        if (sonic.samplesAvailable() > data.Length)
        {
            newLength = data.Length;
        }
        else
        {
            newLength = sonic.samplesAvailable();
        }
        var temp = new float[newLength];
        sonic.readFloatFromStream(ref temp, newLength);
        // The buffer is cleared first so any tail not filled from Sonic is silence rather than the
        // unshifted input.
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = 0;
        }
        for (int i = 0; i < newLength; i++)
        {
            data[i] = temp[i];
        }
    }

    /// <summary>
    /// Returns the play position in seconds so a caller can resume later with RestartClip(t).
    /// </summary>
    public float PauseClip()
    {
        source.Pause();
        return source.time;
    }

    [ContextMenu("[4] Playing - Stop playing record")]
    public void StopClip()
    {
        // Init runs first so source and buffers are set up even when no playback was started, then
        // initialized is cleared to stop the analysis in Update.
        Init();

        StopSoundPitching();

        initialized = false;
    }

    public void RestartClip(AudioClip clip, float t)
    {
        Init();

        source.clip = clip;
        // Setting time before Play starts playback at t seconds into the given clip.
        source.time = t;
        source.Play();
    }

    public void RestartClip(float t)
    {
        Init();

        source.time = t;
        source.Play();
    }

    public void RestartClip()
    {
        Init();
        source.Stop();
        source.Play();
    }

    [ContextMenu("[1] Record - Start Lip-Sync Recording")]
    public void StartMicrophoneLipSyncRecord()
    {
        Init();
        if (Microphone.devices.Length > 0)
        {
            // A device reporting 0 for both values has no fixed range, so 44100 is used as the
            // recording rate.
            Microphone.GetDeviceCaps(null, out minRecordFreq, out maxRecordFreq);
            if (minRecordFreq == 0 && maxRecordFreq == 0)
                maxRecordFreq = 44100;

            // Records into a looping 61-second clip from the named device; TrimAudioClip later
            // cuts it to the elapsed time.
            source.clip = Microphone.Start("Built-in Microphone", true, 61, maxRecordFreq);
            StartCoroutine(StartMicrophoneLipSyncPlayback());
        }
    }

    private IEnumerator StartMicrophoneLipSyncPlayback()
    {
        // Wait, one frame at a time, until the microphone has delivered its first sample, so
        // playback does not start on an empty clip.
        while (Microphone.GetPosition("Built-in Microphone") <= 0)
        {
            // Stops waiting if the device ends before delivering a sample, leaving playback and
            // IsRecordingMicrophone untouched.
            if (!Microphone.IsRecording("Built-in Microphone"))
                yield break;
            yield return null;
        }

        StartSoundAndPitching();
        // Mute is set after playback starts because StartSoundAndPitching itself does not touch
        // it.
        source.mute = GetRecordingSourceMuteState();

        if (IsDebug)
            DebugController.Log("Microphone started for " + transform.root.gameObject.name);

        // Set last so HasRecordedAudioClip stays false only once capture is really running.
        IsRecordingMicrophone = true;
    }

    public AudioClip GetRecordedClip()
    {
        return recordedClip;
    }

    private void OnDestroy()
    {
        // Releases any microphone still recording when this component is destroyed.
        if (Microphone.IsRecording(null))
            Microphone.End(null);
    }

    [ContextMenu("[2] Record - Stop LipSync Recording")]
    public void StopMicrophoneLipSyncRecord()
    {
        // Without an AudioSource there is nothing to stop or trim; this can happen before Start
        // has run.
        if (source == null)
            return;

        if (Microphone.IsRecording(null))    
            Microphone.End(null);

        // Must run before the trim, because it sets recordTime, the length the clip is cut to.
        StopSoundPitching();

        recordedClip = TrimAudioClip(source.clip, (float)recordTime.TotalSeconds);

        if (IsDebug)
            DebugController.Log("Recording time was " + (float)recordTime.TotalSeconds + "s, clip is now trimmed to " + recordedClip.length + "s");

        // Positive when the trimmed clip is longer than the measured time; within ±0.1 s it is
        // treated as a match.
        var difference = recordedClip.length - (float)recordTime.TotalSeconds;
        if (IsDebug)
        {
            if (Mathf.Abs(difference) < REFVALUE)
                DebugController.Log("Success: Trimmed recorded audio is ok!");
            else
                DebugController.LogWarning("Failure: Trimmed recorded audio has a diff of " + difference + "s to recording time!");
        }

        // Clearing these ends analysis in Update and makes HasRecordedAudioClip true now that
        // recordedClip is set.
        initialized = false;
        IsRecordingMicrophone = false;
    }


    /// <summary>
    /// Copies the first time seconds of a clip into a new mono clip named "Voice" at the same
    /// frequency. samR is samples per second, e.g. 2690100 samples over 61 s gives 44100, and 10.5
    /// s then gives 463050 samples.
    /// </summary>
    private AudioClip TrimAudioClip(AudioClip soundClip, float time)
    {
        float oldTime = soundClip.length;
        float samples = (float)(soundClip.samples);
        float samR = samples/oldTime;

        var clipData = new float[(int)(samR*time)];
        soundClip.GetData(clipData, 0);
        var newClip = AudioClip.Create("Voice", (int)(time*samR), 1, soundClip.frequency, false, false);
        newClip.SetData(clipData, 0);

        return newClip;
    }

    /// <summary>
    /// Like StartMicrophoneLipSyncRecord but with a 999-second looping clip, and it waits for the
    /// first sample in a loop on the calling thread instead of in a coroutine.
    /// </summary>
    public void StartRecording()
    {
        Init();

        if (Microphone.devices.Length > 0)
        {
            Microphone.GetDeviceCaps(null, out minRecordFreq, out maxRecordFreq);
            if (minRecordFreq == 0 && maxRecordFreq == 0) maxRecordFreq = 44100;
            source.clip = Microphone.Start("Built-in Microphone", true, 999, maxRecordFreq);
            while (Microphone.GetPosition("Built-in Microphone") <= 0) { }
            source.Play();
            source.mute = GetRecordingSourceMuteState();

            IsRecordingMicrophone = true;
        }
    }


    [ContextMenu("Play - lip-sync predefined clip")]
    public void TestLipSyncFromPresetClip()
    {
        if (LipSyncClip != null)
        {
            StartClipLipSync(LipSyncClip, false);

            if (DecodeVoice)
            {
                // Uses the distance of the pitch from 1 as the new pitch, e.g. 1.5 becomes 0.5,
                // and resets Gain to 1.
                float pitch = Mathf.Abs(PitchShiftValue - 1.0f);
                SetPitchShift(pitch);
                Gain = 1;
            }
        }
    }

    [ContextMenu("[3] Play - lip-sync recorded clip")]
    public void StartLipSyncFromRecordedClip()
    {
        if (recordedClip != null)
        {
            StartClipLipSync(recordedClip, true);
        }
    }

    /// <summary>
    /// Babbling phoneme changes use their own speed; the first open and every close use
    /// BlendSpeedOpen because CloseMouthWithBlendShapes clears isBabbling.
    /// </summary>
    float GetBlendSpeed()
    {
        return isBabbling ? BlendSpeedBabbling : BlendSpeedOpen;
    }

    void Update()
    {
        // The countdown also runs during the three-second start timer, but
        // OnVideoRecordStartTimerEnded resets it, so the full duration starts when Kamcord starts.
        if(IsRecordingVideo)
        {
            recordingTimeLeft -= Time.deltaTime;
            if (VideoRecordUI.Instance)
                VideoRecordUI.Instance.SetTimer(recordingTimeLeft);
            
            if (recordingTimeLeft <= 0)
            {
                if (IsDebug)
                    DebugController.Log(Time.time + " | Timer ended... Stopping Recording!");

                // Reaching zero stops exactly as the stop button would, then resets the record
                // buttons.
                OnStopVideoRecordButtonClicked();
                VideoRecordUI.Instance.ResetVideoButtons();
            }
        }

        if (!initialized)
            return;

        //Lip sync
        AnalyzeSound();

        // Averages spectrum bins for 200 to 800 Hz and scales by 1000 so the value is comparable
        // with FrequencyLow and FrequencyHigh, by default 2 and 50.
        float freq = HumanFreq(200, 800) * 1000f;

        // Blend factor for the current step, e.g. elapsedTime 0.1 with speed 0.2 gives 0.5 and a
        // smoothed 0.5; past the speed it stays at 1.
        var t = Mathf.SmoothStep(0, 1, elapsedTime / GetBlendSpeed());

        //Set sound infos on GUI
        if (LipSyncGui.Instance != null)
            LipSyncGui.Instance.SetSignalLabels(freq, rmsValue, dbValue, pitchValue);

        //Open mouth when sounds frequency is in human speeking range OR pitching is in human speeking range
        if ((freq > FrequencyLow && freq < FrequencyHigh) || (pitchValue >= 300 && pitchValue < 8000))
            OpenMouthWithBlendShapes(t);
        else
            CloseMouthWithBlendShapes(t);

        elapsedTime += Time.deltaTime;
    }

    /// <summary>
    /// Only shapes that are not idle are updated: their weight is computed from t and their From/To
    /// values by Helpers.FXLinear and written to the renderer.
    /// </summary>
    private void ProcessBlendShapes(float t)
    {
        bool nextBlendShapeRandom = false;

        foreach (var blendShape in BlendShapPhonems)
        {
            if (blendShape.State == LipSync.PhonemBlendShape.BlendShapeState.Idle)
                continue;

            if (GetSkinnedMeshRenderer() != null)
            {
                blendShape.Value = Helpers.FXLinear(t, 0f, 1f, blendShape.FromValue, blendShape.ToValue);
                GetSkinnedMeshRenderer().SetBlendShapeWeight(blendShape.Index, blendShape.Value);

                // A shape that has blended down to 0 goes idle so later frames stop writing it.
                if (blendShape.Value <= 0 && blendShape.State == LipSync.PhonemBlendShape.BlendShapeState.BlendOff)
                    blendShape.SetIdle();


                // Only the current phoneme, on reaching full weight, ends its blend; with babbling
                // enabled this schedules a change to another phoneme after the loop.
                if (blendShape.Value >= 100 && blendShape.State == LipSync.PhonemBlendShape.BlendShapeState.BlendIn && blendShape.Index == currentPhonemeIndex)
                {
                    blendShape.SetIdle();

                    if (EnableBabbling)
                    {
                        nextBlendShapeRandom = true;
                        isBabbling = true;    
                    }
                }
            }
        }

        // The next phoneme is chosen after the loop so the shape states are not changed while they
        // are being iterated.
        if (nextBlendShapeRandom)
            InitNextPhonemeBlending();
    }

    private void InitNextPhonemeBlending()
    {
        // Picks a random entry and, if it is the current phoneme, steps one forward with
        // wrap-around, e.g. with 4 entries a pick of 3 becomes 0, so the same phoneme is not
        // chosen twice in a row.
        var randomIndex = Random.Range(0, BlendShapPhonems.Length);

        if (BlendShapPhonems[randomIndex].Index == currentPhonemeIndex)
            randomIndex = (randomIndex + 1) % BlendShapPhonems.Length;

        var newIndex = BlendShapPhonems[randomIndex].Index;

        // Every other shape blends down from its current weight while the chosen one blends up to
        // 100.
        foreach (var blendShape in BlendShapPhonems)
        {
            if (blendShape.Index != newIndex)
            {
                blendShape.SetBlendOff();
                continue;
            }

            blendShape.SetBlendIn();
            currentPhonemeIndex = newIndex;
        }

        // Restarts the blend factor from 0 so the new phoneme blends over the full babbling speed.
        elapsedTime = 0;
    }

    private void OpenMouthWithBlendShapes(float t)
    {
        // On the closed-to-open change the blend restarts from zero and one random phoneme is
        // picked; while already open the current blends simply continue.
        if (IsOpeningMouth == false)
        {
            IsOpeningMouth = true;
            t = 0;
            elapsedTime = 0;

            var randomIndex = Random.Range(0, BlendShapPhonems.Length);
            // Walks forward with wrap-around past entries marked IsClosed; it needs at least one
            // entry whose IsClosed is false to stop.
            while (BlendShapPhonems[randomIndex].IsClosed)
            {
                randomIndex = (randomIndex + 1) % BlendShapPhonems.Length;
            }

            currentPhonemeIndex = BlendShapPhonems[randomIndex].Index;
            BlendShapPhonems[randomIndex].SetBlendIn();
        }

        ProcessBlendShapes(t);
    }

    private void CloseMouthWithBlendShapes(float t)
    {
        // On the open-to-closed change every shape starts blending to 0 from its current weight,
        // and shapes already at 0 go idle at once.
        if (IsOpeningMouth)
        {
            IsOpeningMouth = false;
            t = 0;
            elapsedTime = 0;
            isBabbling = false;

            foreach (var blendShape in BlendShapPhonems)
            {
                blendShape.SetBlendOff();
            }
        }
        
        ProcessBlendShapes(t);
    }

    /// <summary>
    /// Unlike the close blend, this snaps every weight to 0 immediately and sets each shape idle;
    /// used when playback stops.
    /// </summary>
    private void SetAllBlendShapesOff()
    {
        foreach (var blendShape in BlendShapPhonems)
        {
            blendShape.SetIdle();
            blendShape.Value = 0;

            if (GetSkinnedMeshRenderer() != null)
                GetSkinnedMeshRenderer().SetBlendShapeWeight(blendShape.Index, blendShape.Value);
        }
    }

    private float rmsValue;
    private float dbValue;
    private float pitchValue;

    /// <summary>
    /// Fills samples and spectrum for the current frame and derives three values shown on the GUI:
    /// RMS, decibels and peak pitch.
    /// </summary>
    private void AnalyzeSound()
    {
        if (source == null)
            return;

        source.GetOutputData(samples, 0); // fill array with samples

        // Get RMS value
        var sum = 0f;
        for (int i = 0; i < SAMPLECOUNT; i++)
        {
            sum += samples[i] * samples[i]; // sum squared samples
        }
        // Square root of the mean of squares, e.g. 1024 samples of ±0.01 give an RMS of 0.01.
        rmsValue = Mathf.Sqrt(sum / SAMPLECOUNT); // rms = square root of average

        // Get Decibel from RMS
        dbValue = 20 * Mathf.Log10(rmsValue / REFVALUE); // calculate dB
        if (dbValue < -clamp) dbValue = -clamp; // clamp it to -160 or so dB

        //Get base pitch from the spectrum peak
        source.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris); 
        var maxVal = 0f;
        var maxIndex = 0;
        // The peak is the largest bin above THRESHOLD; ties keep the lower index.
        for (int i = 0; i < SAMPLECOUNT; i++)
        {
            if (spectrum[i] > maxVal && spectrum[i] > THRESHOLD)
            {
                maxVal = spectrum[i];
                maxIndex = i;
            }
        }

        float freqN = maxIndex; // pass the index to a float variable
        // Only interior bins have both neighbours; the offset moves the index toward the larger
        // neighbour, e.g. dL 0.2 and dR 0.6 give +0.5 × (0.36 − 0.04) = +0.16.
        if (maxIndex > 0 && maxIndex < 1023) // interpolate index using neighbours
        {
            var dL = spectrum[maxIndex - 1] / spectrum[maxIndex];
            var dR = spectrum[maxIndex + 1] / spectrum[maxIndex];
            freqN += 0.5f * (dR * dR - dL * dL);
        }

        // Converts the bin index to hertz with the output rate, e.g. index 10 at 48000 Hz gives 10
        // × 48000 / 1024 = 468.75 Hz.
        pitchValue = freqN * sampleRate / SAMPLECOUNT; // convert index to frequency
    }

    private float HumanFreq(float fLow, float fHigh)
    {
        // Returns 0 before Init so the spectrum buffer is not read before it exists.
        if (!initialized)
            return 0;

        // Bin indices come from the fixed 48000 rate: 200 Hz gives floor(8.53) = 8 and 800 Hz
        // gives floor(34.13) = 34, so 27 bins are averaged.
        var n1 = Mathf.FloorToInt(fLow * 1024 * 2 / 48000f);
        var n2 = Mathf.FloorToInt(fHigh * 1024 * 2 / 48000f);

        var sum = 0f;
        for (int i = n1; i <= n2; i++)
        {
            sum += spectrum[i];
        }

        return sum / (n2 - n1 + 1);
    }

    /// <summary>
    /// Restarts playback when IsPlaying is set, then rebuilds Sonic with the stored pitch so the
    /// new setting takes effect.
    /// </summary>
    public void UpdatePitchShiftAfterFilterChange()
    {
        if(IsPlaying)
        {
            StartSoundAndPitching();
        }
        SetPitchShift(PitchShiftValue);
    }

    private void CheckMicrophonePermissionAndStartRecording()
    {
        // The stored flag is set once the OS has been asked; until then the player is first asked
        // by an in-game panel, once per session.
        if (PlayerPrefs.GetInt("AskedOsForMicPermission", 0) == 0)
        {
            if (!didRequestedPermissionThisSession) 
            {
                AskUserForMicrophonePermissionAccessIntention();
                return;
            }

            if (IsDebug)
                DebugController.Log("User was already asked for permission this session and said *NOT YET*, so start record without voice!");

            // The player was already asked this session and did not agree, so video starts without
            // voice and without asking again.
            StartRecordingVideo(false);

            return;
        }

        if (IsDebug)
            DebugController.Log("User *HAS GIVEN* Microphone permission *BEFORE*, checking still present now!");

        // Access was granted once before; a test recording checks it still holds before voice is
        // used.
        StartCoroutine(CheckForMicrophoneAccess(false));
    }

    private void AskUserForMicrophonePermissionAccessIntention()
    {
        didRequestedPermissionThisSession = true;
        GUIController.Instance.OpenEnableMicrophonePanel();
    }

    /// <summary>
    /// Called with the player's answer to the in-game panel: yes leads to a first OS request
    /// through a test recording, no records without voice.
    /// </summary>
    public void UserIsGoingToAllowMicPermission(bool permission)
    {
        if (permission)
            StartCoroutine(CheckForMicrophoneAccess(true));
        else
            StartRecordingVideo(false);

    }

    public void UserDismissedHowToReactivateMicrophoneDialog()
    {
        StartCoroutine(CheckForMicrophonePermissionRestoredAndStartRecording());
    }

    /// <summary>
    /// Decides voice or no voice by test recording. A first request retries once with 2 seconds if
    /// 1 second gave only silence; a later check that fails on iPhone, if the player has not been
    /// asked this session, shows the re-enable panel and waits for the dismiss callback instead of
    /// starting.
    /// </summary>
    private IEnumerator CheckForMicrophoneAccess(bool isFirstOsPermissionRequest)
    {
        if (Microphone.devices.Length > 0)
        {
            if (isFirstOsPermissionRequest)
                PlayerPrefs.SetInt("AskedOsForMicPermission", 1);

            if (IsDebug)
                DebugController.Log("Starting check for Microphone-access...");

            yield return StartCoroutine(StartTestRecording(1));

            if (isFirstOsPermissionRequest && !microphonePermissionGranted)
            {
                if (IsDebug)
                    DebugController.Log("... first initial recording did not worked, try another time!");

                yield return StartCoroutine(StartTestRecording(2));
            }

            if (microphonePermissionGranted)
            {
                if (IsDebug)
                    DebugController.Log("OS Permission for Mic: *IS* granted by user!");

                StartRecordingVideo(true);

                yield break;
            }

            if (isFirstOsPermissionRequest)
            {
                if (IsDebug)
                    DebugController.Log("OS Permission for Mic: *IS NOT* granted by user!");
            }
            else
            {
                if (IsDebug)
                    DebugController.Log("OS Permission for Mic: *IS NO LONGER* granted by user!");

                if (Application.platform == RuntimePlatform.IPhonePlayer && !didRequestedPermissionThisSession)
                {
                    didRequestedPermissionThisSession = true;
                    GUIController.Instance.OpenReenableMicrophonePanel();
                    yield break;
                }
            }
        }

        // Reached with no microphone, after a failed first request, or after a failed later check
        // where no panel is shown.
        StartRecordingVideo(false);
    }

    /// <summary>
    /// Runs after the re-enable help panel is dismissed; one 1-second test decides whether the
    /// video gets voice.
    /// </summary>
    private IEnumerator CheckForMicrophonePermissionRestoredAndStartRecording()
    {
        yield return StartCoroutine(StartTestRecording(1));

        if (microphonePermissionGranted)
        {
            if (IsDebug)
                DebugController.Log("OS Permission for Mic: *HAS BEEN RESTORED* by user!");
            StartRecordingVideo(true);
            yield break;
        }

        StartRecordingVideo(false);
    }

    /// <summary>
    /// Records a non-looping clip of recordingTime seconds, waits for the first sample and then for
    /// the end, and sets microphonePermissionGranted when any sample is non-zero; an all-silent
    /// clip counts as no access.
    /// </summary>
    private IEnumerator StartTestRecording(int recordingTime)
    {
        source.clip = Microphone.Start("Built-in Microphone", false, recordingTime, maxRecordFreq); 
        while (Microphone.GetPosition("Built-in Microphone") <= 0) { yield return null; }
        while (Microphone.IsRecording(null)) { yield return null; }

        var data = new float[source.clip.samples];
        source.clip.GetData(data, 0);

        microphonePermissionGranted = data.Any(sample => sample > 0 || sample < 0);

        if (microphonePermissionGranted)
        {
            if (IsDebug)
                DebugController.Log("*DID* recorded samples: Access to microphone by OS granted!");
            yield break;
        }

        if (IsDebug)
            DebugController.Log("*DID NOT* recorded samples: Access to microphone by OS *NOT* granted!");
    }

    private void StartRecordingVideo(bool withVoiceEnabled)
    {
        if (IsDebug)
            DebugController.Log("Starting Video Recording " + (withVoiceEnabled ? "*WITH*" : "*WITHOUT*") + " voice!");

        // Voice is used only when requested and a microphone exists, so a request without a device
        // still records video without voice.
        recordVoice = withVoiceEnabled && Microphone.devices.Length > 0;

        if(withVoiceEnabled == true && recordVoice == false && IsDebug)
            DebugController.LogWarning("Unable to record voice, because no Microphone is found!");

        // Passes recordVoice so that, with voice on, audio comes from OnAudioFilterRead through
        // WriteAudioData.
        Kamcord.TurnOffAutomaticAudioRecording(recordVoice);
        SetupCharacterForRecording(true);

        GUIController.Instance.HideCompleteGui();

        Kamcord.SetVideoFPS(30);

        // Marks recording now, before the countdown, which resets recordingTimeLeft and notifies
        // listeners; Kamcord itself starts when the countdown ends.
        IsRecordingVideo = true;

        UniversalUiTimer.Instance.StartCounter(3);
    }

    private void OnVideoRecordStartTimerEnded()
    {
        SetupDeviceForRecording(true);

        if (VideoRecordUI.Instance)
            VideoRecordUI.Instance.ShowRecordingUi();

        if (MuteSoundOnRecord && recordVoice)
        {
            // Remembers whether sound was already muted so StopVideoRecord unmutes only what this
            // recording muted.
            muteStateBeforeRecord = SoundController.Instance.isMuted;

            if (!muteStateBeforeRecord)
                SoundController.Instance.Mute();
        }   

        // Start time for recordTime, which later sets the trimmed voice clip length.
        startRecordTime = DateTime.Now;
        recordingTimeLeft = RecordingTimeInSeconds;
        Watermark.Instance.SetWatermarkVisibility(true);
        Kamcord.StartRecording();
    }


    private void SetupDeviceForRecording(bool isRecording)
    {
        string gameHudCameraGoTag = "GUI Camera";
        if (isRecording)
        {
            DeviceSettings.Instance.LowerResolutionForRecording();
            Application.targetFrameRate = 30;
            DeviceSettings.Instance.StopAutoSleepTimer();

            // The camera found by tag gets a KamcordHUDLessCamera while recording, and the stop
            // branch removes that component again.
            videoCaptureCameraGo = GameObject.FindGameObjectWithTag(gameHudCameraGoTag);
            if (videoCaptureCameraGo != null)
                videoCaptureCameraGo.AddComponent<KamcordHUDLessCamera>();
        }
        else
        {
            // Looks the camera up again if no reference was kept, for example when stopping
            // without a matching start.
            if (videoCaptureCameraGo == null)
                videoCaptureCameraGo = GameObject.FindGameObjectWithTag(gameHudCameraGoTag);
            if(videoCaptureCameraGo != null)
                Destroy(videoCaptureCameraGo.GetComponent<KamcordHUDLessCamera>());

            DeviceSettings.Instance.RestoreQualitySettingsAfterVideoRecording();
            Application.targetFrameRate = 60;
        }
    }

    private void SetupCharacterForRecording(bool isRecording)
    {
        // Swipe effects are off only while recording.
        GestureController.Instance.EnableSwipeEffect = !isRecording;

        if (isRecording)
        {
            AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = AllowBehavourAnimations;

            // With look-at disallowed, a running look-at is ended over 1 second before the feature
            // is switched off; the stop branch re-enables both features without regard to their
            // earlier values.
            if(!AllowLookAt)
            {
                if (LookController.Instance.IsInLookAtMode)
                    LookController.Instance.StopLookAtModeNow(1f);

                LookController.Instance.LookAtSettings.EnableLookAt = false;
            }
        }
        else
        {
            AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = true;
            LookController.Instance.LookAtSettings.EnableLookAt = true;
        }
    }

    public void PlayNextRandomHappyAnimation()
    {
        PlayRandomAnimation(ref HappyAnimations, ref lastHappyAnimationType);
    }

    public void PlayNextRandomFunnyAnimation()
    {
        PlayRandomAnimation(ref FunnyAnimations, ref lastFunnyAnimationType);
    }

    public void PlayNextRandomMadAnimation()
    {
        PlayRandomAnimation(ref MadAnimations, ref lastMadAnimationType);
    }

    /// <summary>
    /// Picks a random entry and steps one forward if it equals the last played, then plays it
    /// through the animation controller; missing settings or a state hash of -1 end the call
    /// without playing.
    /// </summary>
    private void PlayRandomAnimation(ref Enums.AnimationType[] aniMoodList, ref Enums.AnimationType lastAnimationType)
    {
        int numAnimation = Random.Range(0, aniMoodList.Length);
        if (aniMoodList[numAnimation] == lastAnimationType)
            numAnimation = (numAnimation + 1) % aniMoodList.Length;

        lastAnimationType = aniMoodList[numAnimation];

        AnimationSettings animationSetting = AnimationController.Instance.GetAnimationSettings(lastAnimationType);
        if (animationSetting == null)
            return;

        int animationHash = animationSetting.GetAnimatorStateHashOfStateMachine("Base Layer");
        if (animationHash == -1)
            return;

        // While an interruptible animation plays, behaviour animations are held off for this one's
        // length plus 0.15 s, and the cellphone animation goes through its own controller method;
        // otherwise the state crossfades over 0.15 s.
        if (AnimationController.Instance.InterruptibleAnimationPlaying())
        {
            AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(animationSetting.GetAnimationLength() + 0.15f);
            if (lastAnimationType == Enums.AnimationType.PlayWithCell)
            {
                AnimationController.Instance.PlayWithCellphone();
                return;
            }
            else
            {
                FrogIk.Instance.Animator.CrossFade(animationHash, 0.15f);//to avoid pops while direct playing.
            }
        }
        else
        {
            AnimationController.Instance.StopCurrentAnimationFx();
            // Nothing interruptible is playing, so current effects are stopped and the state plays
            // at once from its start on layer 0.
            FrogIk.Instance.Animator.Play(animationHash, 0, 0);
        }
    }

    public bool IsVideoRecordingAvailable()
    {
        if (!Kamcord.IsEnabled())
            return false;

        if (!LaunchController.Instance.EnableVideoRecording)
            return false;

        if(IsDebug)
            DebugController.Log("SystemInfo.systemMemorySize = " + SystemInfo.systemMemorySize);

        // Requires at least 750 MB of reported memory, e.g. 512 returns false; a negative reported
        // size skips the check.
        if (SystemInfo.systemMemorySize >= 0 && SystemInfo.systemMemorySize < 750)
            return false;

        return true;
    }

    private void SetVideoMetadata()
    {
        // Falls back to "Froggy" when no name is stored.
        string frogName = PlayerPrefs.GetString("Frogname", "Froggy");
        string currentLevel = LevelController.Instance.GetCurrentLevel().ToString();
        string storeLink = "Android: https://store.example/android / iOS: https://store.example/ios";
        string frogSuitName = Localization.Get(ItemController.Instance.GetCurrentCustomizedSuit().ItemName);
        string frogHatName = Localization.Get(ItemController.Instance.GetCurrentCustomizedHat().ItemName);
        string frogGlassesName = Localization.Get(ItemController.Instance.GetCurrentCustomizedGlasses().ItemName);

        Kamcord.SetVideoTitle(Localization.Get("VideoShare.Metadata.Title"));
        Kamcord.SetLevelAndScore(currentLevel, TaskQuestController.Instance.GetCurrentQuestID());

        Kamcord.SetDeveloperMetadata(Kamcord.MetadataType.Undefined, "Level", currentLevel);
        Kamcord.SetDeveloperMetadata(Kamcord.MetadataType.Custom, "Frog Name", frogName);
        Kamcord.SetDeveloperMetadata(Kamcord.MetadataType.Custom, "Suit Name", frogSuitName);
        Kamcord.SetDeveloperMetadata(Kamcord.MetadataType.Custom, "Hat Name", frogHatName);
        Kamcord.SetDeveloperMetadata(Kamcord.MetadataType.Custom, "Glasses Name", frogGlassesName);

        string defaultFbShareText = Localization.Get("VideoShare.Metadata.Social.Description");
        string twitterDescription = Localization.Get("VideoShare.Metadata.Twitter.Description");
        string defaultTwitterPostText = Localization.Get("VideoShare.Metadata.Twitter.DefaultTweet");

        // The localized texts carry <Frogname> and <StoreLink> placeholders that are filled in
        // here before being handed to Kamcord.
        defaultFbShareText = defaultFbShareText.Replace("<Frogname>", frogName);
        defaultFbShareText = defaultFbShareText.Replace("<StoreLink>", storeLink);
        twitterDescription = twitterDescription.Replace("<StoreLink>", storeLink);
        defaultTwitterPostText = defaultTwitterPostText.Replace("<Frogname>", frogName);

        Kamcord.SetFacebookDescription(defaultFbShareText);
        Kamcord.SetDefaultTweet(defaultTwitterPostText);
        Kamcord.SetTwitterDescription(twitterDescription);
        // The second argument is one comma-separated tag string of a fixed tag, the level and the
        // three item names.
        Kamcord.SetYouTubeSettings(defaultFbShareText, "Hi Frog!,Level " + currentLevel + "," + frogSuitName + "," + frogHatName + "," + frogGlassesName);

        Kamcord.SetDefaultEmailSubject(Localization.Get("VideoShare.Metadata.Email.Subject"));
        string defaultEmailText = Localization.Get("VideoShare.Metadata.Email.Body");
        defaultEmailText = defaultEmailText.Replace("<Frogname>", frogName);
        defaultEmailText = defaultEmailText.Replace("<StoreLink>", storeLink);
        Kamcord.SetDefaultEmailBody(defaultEmailText);
    }

    /// <summary>
    /// One mouth blend shape and its blend state; Index is the blend shape index on the renderer,
    /// and Value is its current weight, from 0 to 100.
    /// </summary>
    [Serializable]
    public class PhonemBlendShape
    {
        public int Index;
        public float FromValue;
        public float ToValue;
        public float Value;
        public BlendShapeState State;
        public string Name = string.Empty;
        public bool IsClosed;

        public enum BlendShapeState
        {
            Idle,
            BlendIn,
            BlendOff,
        }

        /// <summary>
        /// Blends up from wherever the weight is now, so an interrupted close continues smoothly
        /// rather than jumping.
        /// </summary>
        public void SetBlendIn()
        {
            FromValue = Value;
            ToValue = 100;
            State = BlendShapeState.BlendIn;
        }

        public void SetBlendOff()
        {
            // A shape already at 0 goes straight to idle, so ProcessBlendShapes does not write it
            // again.
            if (Value > 0)
            {
                FromValue = Value;
                ToValue = 0;
                State = BlendShapeState.BlendOff;
            }
            else
            {
                State = BlendShapeState.Idle;
            }
        }

        /// <summary>
        /// Clears the targets but keeps Value, so a later SetBlendIn or SetBlendOff starts from the
        /// last written weight.
        /// </summary>
        public void SetIdle()
        {
            FromValue = 0;
            ToValue = 0;
            State = BlendShapeState.Idle;
        }
    }
}
