/*
 * Counts the 10-second challenge down on the physics step: the charge component's start event
 * resets the count and hides the intro label, FixedUpdate subtracts the fixed time step and shows
 * whole seconds, and at zero the stop event is raised, which the charge component handles as game
 * over. ResetTimeLabel stops label tweens and restores full opacity, and also runs on enable and
 * disable.
 */
using UnityEngine;

public class BonusBoostModeMiniGameTime : MonoBehaviour {

    public delegate void BonusBoostMiniGameStopAction();
    public static event BonusBoostMiniGameStopAction OnBonusBoostMiniGameStop;

    private const int miniGameTotalSeconds = 10;    

    public UILabel TimeLabel;
    public UILabel IntroLabel;

    private Vector3 labelStartScale = Vector3.one * 0.001f;
    private Vector3 labelEndScale = Vector3.one * 1.5f;
    private float timeForTweening = 1.0f;
    private bool tweenIsBlocked = false;
    private float currentSeconds;
    private bool miniGameIsRunning = false;

    #region Monobehaviour Callbacks

    private void OnEnable()
    {
        BonusBoostModeMiniGameCharge.OnBonusBoostMiniGameStartTimer += InitAndStartTimer;
        TimeLabel.text = string.Empty;
        ResetTimeLabel();
    }

    private void OnDisable()
    {
        BonusBoostModeMiniGameCharge.OnBonusBoostMiniGameStartTimer -= InitAndStartTimer;
        ResetTimeLabel();
    }

    private void FixedUpdate()
    {
        if (miniGameIsRunning)
        {
            CheckTimeAndSetTimeLabel();
        }
    }

    #endregion

    private void InitAndStartTimer ()
    {
        currentSeconds = miniGameTotalSeconds;
        TimeLabel.text = "10s";
        IntroLabel.gameObject.SetActive(false);
        miniGameIsRunning = true;
    }

    private void CheckTimeAndSetTimeLabel ()
    {
        currentSeconds -= Time.fixedDeltaTime;

        if (currentSeconds > 0)
        {
            // Casting truncates toward zero, so 9.98 seconds left shows 9s and the final second
            // shows 0s.
            int tempSeconds = (int) currentSeconds;
            TimeLabel.text = tempSeconds + "s";
        }
        else
        {
            ResetTimeLabel();
            // Raised before the running flag clears; the charge component answers it by running
            // GameOver.
            OnBonusBoostMiniGameStop();
            miniGameIsRunning = false;
            TimeLabel.text = "0s";
        }
    }

    /// <summary>
    /// The flag blocks overlapping tweens until ResetTimeLabel clears it on completion. The fade
    /// starts 0.1 seconds in and lasts 0.7 seconds, so the label is transparent before the
    /// one-second scale ends.
    /// </summary>
    private void ScaleUpAndFadeOutTimeLabel ()
    {
        if (!tweenIsBlocked)
        {
            tweenIsBlocked = true;
            iTween.ScaleTo(TimeLabel.gameObject, iTween.Hash("scale", labelEndScale, "time", timeForTweening, "oncomplete", "ResetTimeLabel", "oncompletetarget", gameObject));
            iTween.ValueTo(TimeLabel.gameObject, iTween.Hash("delay", 0.1f, "from", 1f, "to", 0.0f, "time", timeForTweening - 0.3f, "onupdate", "FadeOutTimeLabel", "onupdatetarget", gameObject));
        }
    }

    private void FadeOutTimeLabel (float value)
    {
        Color tempColor = TimeLabel.color;
        TimeLabel.color = new Color(tempColor.r, tempColor.g, tempColor.b, value);
    }

    private void ResetTimeLabel ()
    {
        tweenIsBlocked = false;
        iTween.Stop(TimeLabel.gameObject);
        TimeLabel.color = new Color(TimeLabel.color.r, TimeLabel.color.g, TimeLabel.color.b, 1.0f);
    }
}
