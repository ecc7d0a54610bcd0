/*
 * Demo GUI that links on-screen sliders, toggles and buttons to the shared LipSync.Instance,
 * writing tuning values into it and showing signal readings that callers push in through
 * SetSignalLabels. The three buttons (record, play recorded, play preset) form a small state
 * machine keyed on LipSync.Instance.IsPlaying and IsRecordingMicrophone. While one button is
 * active, the other two are dimmed to 0.75 alpha with their colliders off, and stopping restores
 * them. Every handler reads LipSync.Instance, so a LipSync must exist first; several handlers
 * dereference it without a null check.
 */
using System;
using UnityEngine;

// Attach to the LipSyncGui GUI GameObject
public class LipSyncGui : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so the last LipSyncGui to start is the one others reach.
    /// </summary>
    public static LipSyncGui Instance;

    public UILabel FrequencyLabel;
    public UILabel BabellingBlendLabel;
    public UILabel OpenBlendLabel;

    /// <summary>
    /// Root objects of the three buttons; their child widgets are faded and their own collider
    /// toggled by SetTransparencyAndColliderForWidget.
    /// </summary>
    public GameObject RecordButton;
    public UILabel RecordButtonLabel;
    public UISprite RecordButtonSprite;

    public GameObject PlayRecordedButton;
    public UILabel PlayRecordedButtonLabel;
    public UISprite PlayRecordedButtonSprite;

    public GameObject PlayPresetButton;
    public UILabel PlayPresetButtonLabel;
    public UISprite PlayPresetButtonSprite;

    public UISlider FrequencySlider;
    public UILabel LowFrequencyLabelCombined;
    public UILabel HighFrequencyLabelCombined;
    public UILabel PitchLabel;
    public UILabel DbSigLabel;
    public UILabel RmsSigLabel;
    public UILabel PitchSigLabel;

    private enum ButtonSpriteColor
    {
        Blue,
        Green,
        Red,
        Purple,
        Lightgrey
    }

    #region Main Thread

    /// <summary>
    /// Unity's Invoke finds Init by its string name, so renaming Init breaks this call without a
    /// compile error. Init runs 0.2 seconds after Start.
    /// </summary>
    private void Start()
    {
        Instance = this;
        Invoke("Init", 0.2f);
    }

    private void Init()
    {
        // Set test values
        OnLowFrequencyChanged(0.02f);
    }

    #endregion

    #region GUI Sliders and Buttons

    // This is just a Demo GUI used to change values realtime on device while testing
    public void SetSignalLabels(float frequency, float rms, float db, float pitch)
    {
        // Each label is optional and skipped when unassigned; FrequencySlider and LipSync.Instance
        // are used without a check.
        if (FrequencyLabel)
        {
            FrequencyLabel.text = "Frequency: " + frequency.ToString("F2");
        }

        // The slider follows the incoming frequency over the range 0 to MaxFrequency, so readings
        // move it without user input.
        FrequencySlider.value = Helpers.FXLinear(frequency, 0, LipSync.Instance.MaxFrequency, 0, 1, true);

        if (DbSigLabel)
        {
            DbSigLabel.text = "Loudness: " + db.ToString("F1") + " db";
        }

        if (RmsSigLabel)
        {
            RmsSigLabel.text = "RMS: " + rms.ToString("F2");
        }

        if (PitchSigLabel)
        {
            PitchSigLabel.text = "Pitch: " + pitch.ToString("F0") + " Hz";
        }
    }

    public void OnBabellingSelected(bool isSelected)
    {
        if (LipSync.Instance)
        {
            LipSync.Instance.EnableBabbling = isSelected;
        }
    }

    public void OnLoopClipChanged(bool isSelected)
    {
        if (LipSync.Instance)
        {
            // The flag on LipSync and the loop setting of its AudioSource (if it has one) are both
            // set, keeping the two in step.
            LipSync.Instance.LoopClip = isSelected;
            if (LipSync.Instance.GetComponent<AudioSource>())
            {
                LipSync.Instance.GetComponent<AudioSource>().loop = isSelected;
            }
        }
    }

    public void OnLowFrequencyChanged(float progress)
    {
        LipSync.Instance.FrequencyLow = Helpers.FXLinear(progress, 0f, 1f, 0f ,LipSync.Instance.MaxFrequency, true);
        LowFrequencyLabelCombined.text = LipSync.Instance.FrequencyLow.ToString("F2");
    }

    public void OnHighFrequencyChanged(float progress)
    {
        // The output range is passed as MaxFrequency down to 0, the reverse of the low-frequency
        // slider.
        LipSync.Instance.FrequencyHigh = Helpers.FXLinear(progress, 0f, 1f, LipSync.Instance.MaxFrequency, 0, true);
        HighFrequencyLabelCombined.text = LipSync.Instance.FrequencyHigh.ToString("F2");
    }

    public void OnPitchShiftChanged(float progress)
    {
        if (LipSync.Instance)
        {
            // The pitch slider's 0 to 1 progress is turned into a shift between 0.5 and 2, and
            // that shift is both shown and applied.
            float min = 0.5f;
            float max = 2f;
            float shift =  Helpers.FXLinear(progress, 0, 1, min, max, true);

            if (PitchLabel)
            {
                PitchLabel.text = "Pitch: " + shift.ToString("F2");
            }

            LipSync.Instance.SetPitchShift(shift);
        }
    }

    public void OnBabblingBlendSpeedChanged(float progress)
    {
        float min = 0;
        float max = 1f;

        LipSync.Instance.BlendSpeedBabbling = Helpers.FXLinear(progress, 0, 1, min, max, true);
        BabellingBlendLabel.text = "Blend: " + LipSync.Instance.BlendSpeedBabbling;
    }

    public void OnOpenBlendSpeedChanged(float progress)
    {
        float min = 0;
        float max = 1f;

        LipSync.Instance.BlendSpeedOpen = Helpers.FXLinear(progress, 0, 1, min, max, true);
        OpenBlendLabel.text = "Blend: " + LipSync.Instance.BlendSpeedOpen;
    }

    public void OnRecordButtonClicked()
    {
        // Recording can't start or stop while a clip is playing; the click is ignored.
        if (LipSync.Instance.IsPlaying)
        {
            return;
        }

        if (LipSync.Instance.IsRecordingMicrophone)
        {
            LipSync.Instance.StopMicrophoneLipSyncRecord();
            RecordButtonLabel.text = "Start Record";

            // After recording, play-recorded is enabled only if a clip now exists; otherwise it
            // stays dimmed and unclickable.
            SetTransparencyAndColliderForWidget(PlayRecordedButton, LipSync.Instance.HasRecordedAudioClip ? 1f : 0.75f);
            SetTransparencyAndColliderForWidget(PlayPresetButton, 1f);
            SetButtonSpriteStyle(RecordButtonSprite, ButtonSpriteColor.Lightgrey);
        }
        else
        {
            LipSync.Instance.StartMicrophoneLipSyncRecord();
            RecordButtonLabel.text = "Stop Record";

            // Dimming to 0.75 also turns off these buttons' colliders, so playback can't start
            // during recording.
            SetTransparencyAndColliderForWidget(PlayRecordedButton, 0.75f);
            SetTransparencyAndColliderForWidget(PlayPresetButton, 0.75f);
            SetButtonSpriteStyle(RecordButtonSprite, ButtonSpriteColor.Red);
        }
    }

    public void OnPlayButtonRecordedClicked()
    {
        // This stop branch runs whenever anything is playing; it does not check which clip started
        // it.
        if (LipSync.Instance.IsPlaying)
        {
            LipSync.Instance.StopClip();
            LipSync.Instance.IsPlaying = false;
            PlayRecordedButtonLabel.text = "Start";

            SetTransparencyAndColliderForWidget(RecordButton, 1f);
            SetButtonSpriteStyle(PlayRecordedButtonSprite, ButtonSpriteColor.Green);
            SetTransparencyAndColliderForWidget(PlayPresetButton, 1f);
        }
        else if (LipSync.Instance.HasRecordedAudioClip)
        {
            LipSync.Instance.StartLipSyncFromRecordedClip();
            // IsPlaying is set here rather than by LipSync, and the other handlers use it to block
            // recording and to choose stop over start.
            LipSync.Instance.IsPlaying = true;
            PlayRecordedButtonLabel.text = "Stop";

            SetTransparencyAndColliderForWidget(RecordButton, 0.75f);
            SetTransparencyAndColliderForWidget(PlayPresetButton, 0.75f);
            SetButtonSpriteStyle(PlayRecordedButtonSprite, ButtonSpriteColor.Blue);
        }
    }

    public void OnPlayButtonPresetClicked()
    {
        if (LipSync.Instance.IsPlaying)
        {
            LipSync.Instance.StopClip();
            LipSync.Instance.IsPlaying = false;
            PlayPresetButtonLabel.text = "Play";

            SetTransparencyAndColliderForWidget(RecordButton, 1f);
            // Restores play-recorded only when a recorded clip exists, the same rule as after a
            // recording stops.
            SetTransparencyAndColliderForWidget(PlayRecordedButton, LipSync.Instance.HasRecordedAudioClip ? 1f : 0.75f);
            SetButtonSpriteStyle(PlayPresetButtonSprite, ButtonSpriteColor.Green);
        }
        else
        {
            LipSync.Instance.TestLipSyncFromPresetClip();
            LipSync.Instance.IsPlaying = true;
            PlayPresetButtonLabel.text = "Stop";

            SetTransparencyAndColliderForWidget(RecordButton, 0.75f);
            SetTransparencyAndColliderForWidget(PlayRecordedButton, 0.75f);
            SetButtonSpriteStyle(PlayPresetButtonSprite, ButtonSpriteColor.Blue);
        }
    }

    public void OnToggleFilterClicked()
    {
        if (LipSync.Instance == null)
        {
            return;
        }
    }
    #endregion

    #region Private functions

    void SetButtonSpriteStyle(UISprite sprite, ButtonSpriteColor colorStyle)
    {
        // A missing sprite is skipped, so the button still works but keeps its old color.
        if (!sprite)
        {
            return;
        }

        switch (colorStyle)
        {
            case ButtonSpriteColor.Blue:
                sprite.spriteName = "buttonBlue";
                break;
            case ButtonSpriteColor.Green:
                sprite.spriteName = "buttonGreen";
                break;
            case ButtonSpriteColor.Red:
                sprite.spriteName = "buttonRed";
                break;
            case ButtonSpriteColor.Purple:
                sprite.spriteName = "buttonPurple";
                break;
            case ButtonSpriteColor.Lightgrey:
                sprite.spriteName = "buttonLightgrey";
                break;
            default:
                // Reached only by a value cast from outside the enum's members.
                throw new ArgumentOutOfRangeException("colorStyle");
        }
    }

    /// <summary>
    /// Fades every UIWidget under go and, unless changeCollider is false, switches go's own
    /// collider on when targetAlpha is at least 1 and off below 1. For example, 0.75 sets all child
    /// widgets to 0.75 and disables the collider; 1 enables it again.
    /// </summary>
    private void SetTransparencyAndColliderForWidget(GameObject go, float targetAlpha, bool changeCollider = true)
    {
        foreach(var w in go.GetComponentsInChildren<UIWidget>())
        {
            // At full alpha, sprites whose name contains "filled04" keep whatever alpha they
            // already have; below full alpha, every widget is faded.
            if(targetAlpha >= 1f)
            {
                if (w.GetComponent<UISprite>() != null)
                {
                    if (!w.GetComponent<UISprite>().spriteName.Contains("filled04"))
                    {
                        w.alpha = targetAlpha;
                    }
                }
                else
                {
                    w.alpha = targetAlpha;
                }
            }
            else
            {
                w.alpha = targetAlpha;
            }
        }

        // Only the collider on go itself changes; colliders on children are left alone.
        if (changeCollider && go.GetComponent<Collider>() != null)
        {
            if (targetAlpha < 1f)
            {
                go.GetComponent<Collider>().enabled = false;
            }
            else
            {
                go.GetComponent<Collider>().enabled = true;
            }
        }
    }
    #endregion
}
