/*
 * Drives the video recording overlay. It shows or hides the recording anchors, counts down the
 * timer label, fades the microphone icon between grey and red when lip sync reports the mouth
 * opening or closing, and pulses the record light's alpha with a sine wave while the microphone
 * records. The emotion buttons trigger a random lip-sync animation and start the pulse on one
 * VideoRecordButton; currentTweenButton tracks that button so it is stopped when another emotion
 * is chosen, when the animation controller goes idle, when recording stops, or when this object is
 * disabled. Event handlers are attached in OnEnable and removed in OnDisable.
 */
using System;
using System.Linq;
using UnityEngine;

public class VideoRecordUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this object's first frame.
    /// </summary>
    public static VideoRecordUI Instance;

    public delegate void VideoButtonRecordStopClicked();

    /// <summary>
    /// Raised from ActionStopVideoRecord, but only if something has subscribed.
    /// </summary>
    public static event VideoButtonRecordStopClicked OnStopVideoRecordButtonClicked;

    public UILabel TimerLabel;
    public UISprite RecordLight;
    public UISprite Micro;
    public VideoRecordButton[] AnimationButtons;

    public GameObject AnchorTopRecording;
    public GameObject AnchorBottomRecording;


    public UITexture Watermark;

    /// microphone color off
    private static readonly Color32 MicroOffColor = new Color32(127, 127, 127, 255);

    /// microphone color on
    private static readonly Color32 MicroOnColor = new Color32(227, 0, 0, 255);


    /// <summary>
    /// Wave settings for EvalWave: an amplitude of 1 and a base of 0 give values from -1 to 1, and
    /// a Frequency of 0.5 gives one cycle every 2 s.
    /// </summary>
    private float amplitude = 1f;
    private float bases = 0.0f;
    public float Frequency = 0.5f;
    //wave offset, makes it possible to set the start of the wave to somewhere between 0 and 1
    private float phase = 0f;
    private VideoRecordButton currentTweenButton;

    /// <summary>
    /// Multiplied by frame time in Update; at 10, a blend from 0 to 1 finishes in about 0.1 s.
    /// </summary>
    public float MicroBlendSpeed = 10.0f;

    Color32 microFromColor = MicroOffColor;
    Color32 microToColor = MicroOnColor;
    /// <summary>
    /// Blend progress from 0 to 1; starting at 1 means no fade runs until the mouth state first
    /// changes.
    /// </summary>
    float tColorBlend = 1;

    private Vector3 recordLightStartScale;

    private void OnEnable()
    {
        Kamcord.kamcordDidStartRecording += OnKamcordDidStartRecording;
        Kamcord.kamcordDidStopRecording += OnKamcordDidStopRecording;
        LipSync.OnMouthOpenStateChanged += OnMouthOpenStateChanged;

        AnimationController.OnIdleStateEntered += OnIdleStateEntered;
    }

    private void OnDisable()
    {
        Kamcord.kamcordDidStartRecording -= OnKamcordDidStartRecording;
        Kamcord.kamcordDidStopRecording -= OnKamcordDidStopRecording;
        LipSync.OnMouthOpenStateChanged -= OnMouthOpenStateChanged;

        AnimationController.OnIdleStateEntered -= OnIdleStateEntered;

        ResetCurrentButtonAnimation();
    }

    void Start()
    {
        Instance = this;
        // Stored so that HideRecordingUi can put the record light back to this scale after
        // stopping its tweens.
        recordLightStartScale = RecordLight.transform.localScale;
    }

    void OnKamcordDidStartRecording()
    {
    }

    void OnKamcordDidStopRecording()
    {
    }

    public void SetWatermarkVisibility(bool isVisible)
    {
        if (this.Watermark)
            this.Watermark.gameObject.SetActive(isVisible);
    }

    void OnMouthOpenStateChanged(bool isOpen)
    {
        if (Micro != null)
        {
            microFromColor = (Color32)Micro.color;                          // start from where we are
            microToColor = isOpen ? MicroOnColor : MicroOffColor;           // end at correct color
            tColorBlend = 0.0f;
        }
    }

    [ContextMenu("ShowRecordingUi")]
    public void ShowRecordingUi()
    {
        if (this.AnchorTopRecording)
            this.AnchorTopRecording.SetActive(true);
        if (this.AnchorBottomRecording)
            this.AnchorBottomRecording.SetActive(true);
    }

    [ContextMenu("HideRecordingUi")]
    public void HideRecordingUi()
    {
        iTween.Stop(RecordLight.gameObject);
        RecordLight.transform.localScale = recordLightStartScale;

        if (this.AnchorTopRecording)
            this.AnchorTopRecording.SetActive(false);
        if (this.AnchorBottomRecording)
            this.AnchorBottomRecording.SetActive(false);

        // Brings back the full game GUI once the recording anchors are hidden.
        SetDefaultUi(true);
    }

    void SetDefaultUi(bool on)
    {
        if (on)
            GUIController.Instance.ShowCompleteGui();
        else
            GUIController.Instance.HideCompleteGui(false);
    }

    public void ButtonAnimationHappyClicked()
    {
        LipSync.Instance.PlayNextRandomHappyAnimation();

        StartAnimationButtonTween("Happy");
    }

    public void ButtonAnimationFunnyClicked()
    {
        LipSync.Instance.PlayNextRandomFunnyAnimation();

        StartAnimationButtonTween("Funny");
    }

    public void ButtonAnimationMadClicked()
    {
        LipSync.Instance.PlayNextRandomMadAnimation();

        StartAnimationButtonTween("Mad");
    }

    public void SetTimer(float secondsLeft)
    {
        // Rounded up, so 4.2 seconds shows as 5, and the label reads 1 until the last second has
        // fully passed.
        secondsLeft = Mathf.Ceil(secondsLeft);

        if (TimerLabel == null)
        {
            return;
        }

        TimerLabel.text = string.Empty + secondsLeft;
    }

    private void Update()
    {
        // custom fading
        if (tColorBlend < 1.0f)                 // fading in/out is not completed yet
        {
            // On the last step t passes 1; Color32.Lerp clamps t, so the final colour is exactly
            // the target.
            tColorBlend += Time.deltaTime * MicroBlendSpeed;       // blend one step/tick forward
            if (Micro)                                              // change into new color
                Micro.color = Color32.Lerp(microFromColor, microToColor, tColorBlend);
        }

        if (LipSync.Instance != null && LipSync.Instance.IsRecordingMicrophone && RecordLight != null)
        {
            Color currentColor = RecordLight.color;
            // The wave value in -1..1 is passed with the ranges -1..1 and 0..1 to produce an
            // alpha.
            currentColor.a = Helpers.FXLinear(EvalWave(), -1f, 1f, 0f, 1f, true);
            RecordLight.color = currentColor;
        }
    }

    float EvalWave()
    {
        // For Time.time 3.5, phase 0 and Frequency 0.5: x = 1.75, its fractional part is 0.75, and
        // sin(1.5π) = -1, the bottom of the wave.
        float x = (Time.time + phase) * Frequency;
        x = x - Mathf.Floor(x); //normalized value (0..1)

        float y = Mathf.Sin(x * 2 * Mathf.PI); //sinus 		
        return (y * amplitude) + bases;
    }

    public void ActionStopVideoRecord()
    {
        ResetVideoButtons();

        // Invoking an event with no subscribers would throw, hence the null check.
        if (OnStopVideoRecordButtonClicked != null)
        {
            OnStopVideoRecordButtonClicked.Invoke();
        }

        TimerLabel.text = string.Empty;

        ResetCurrentButtonAnimation();
    }

    public void ResetVideoButtons()
    {
        ScreenshotVideoGUIController.Instance.MultimediaMenuOpenSprite.SetActive(true);
        ScreenshotVideoGUIController.Instance.MultimediaMenuOpenButton.collider.enabled = true;
        ScreenshotVideoGUIController.Instance.StopRecordButton.SetActive(false);
    }

    VideoRecordButton GetAnimationButton(string name)
    {
        // Uses string.Equals, an ordinal, case-sensitive match; returns null when no button has
        // that name.
        return AnimationButtons.FirstOrDefault(button => button.Name.Equals(name));
    }

    void StartAnimationButtonTween(string name)
    {
        // Clicking the emotion that is already pulsing leaves its tween running instead of
        // restarting it; the caller has still triggered the lip-sync animation.
        if (currentTweenButton != null && currentTweenButton.Name.Equals(name))
        {
            return;
        }

        // The previous button is stopped first, so only one button pulses at a time.
        ResetCurrentButtonAnimation();

        currentTweenButton = GetAnimationButton(name);

        if (currentTweenButton != null)
        {
            currentTweenButton.StartButtonAnimation(true);
        }
    }

    void OnIdleStateEntered()
    {
        ResetCurrentButtonAnimation();
    }

    void ResetCurrentButtonAnimation()
    {
        if (currentTweenButton != null)
        {
            currentTweenButton.StopButtonAnimation();

            // Clearing the field lets a later click on the same emotion start its pulse again.
            currentTweenButton = null;
        }
    }

}
