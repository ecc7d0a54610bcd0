/*
 * Shows a countdown indicator during an illness challenge and, optionally, a protected or
 * not-protected indicator, reacting to challenge events from IllnessController and to menu events
 * from MenuAnimationHandler. On enable it subscribes and, if a challenge is already running and
 * the character is not ill, catches up with the time left. A challenge start begins the countdown;
 * a challenge stop ends it and may spawn the illness tween prefab from Resources. Each show grows
 * its indicator after a 1 s delay, and each hide shrinks it and invokes a deactivation one second
 * later, so shows and hides cancel each other's pending Invoke calls by method name. The countdown
 * runs as a TaskManagerTask coroutine, or as a five-second iTween value tween during the tutorial.
 */
using System.Collections;
using UnityEngine;

public class WeatherClothProtectionTimerGUI : MonoBehaviour
{
    public GameObject Indicator;
    public GameObject ProtectedIndicator;
    public GameObject NotProtectedIndicator;
    public UILabel TimeLabel;
    /// <summary>
    /// When true, the indicator follows the customization pre-inventory opening and closing; when
    /// false, it follows the main menu instead, because each handler returns early on the other
    /// setting.
    /// </summary>
    public bool FlagIsConnectedToPreInventory;
    /// <summary>
    /// When false, a challenge already running on enable shows the not-protected indicator instead
    /// of starting the countdown.
    /// </summary>
    public bool IsTimerShown = true;
    public bool ShowProtectedState;
    /// <summary>
    /// Allows OnIlllnessChallengeStopped to spawn the illness tween prefab when a challenge fails.
    /// </summary>
    public bool SpawnIllnessToHygieneAnimation;
    public bool IsHideShowAnimated = true;

    /// <summary>
    /// Handle of the running countdown coroutine; it is stopped before a new one starts and in
    /// StopTimer.
    /// </summary>
    TaskManagerTask timer;

    void Awake()
    {
        // Starts hidden; HideIndicator also schedules the deactivation one second later.
        HideIndicator();
    }
    
    private void OnEnable()
    {
        IllnessController.OnIllnessChallengeStarted += OnIlllnessChallengeStarted;
        IllnessController.OnIllnessChallengeStopped += OnIlllnessChallengeStopped;
        IllnessController.OnIllnessChallengeDelayed += OnIlllnessChallengeDelayed;
        MenuAnimationHandler.OnMenuOpenClosed += OnMenuOpenClosed;
        MenuAnimationHandler.OnCustomizationPreInventoryOpenClosed += OnCustomizationPreInventoryOpenClosed;

        // directly show in case challenge is already running (would start tween and hide it again)
        if (IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsInChallenge && !IllnessController.Instance.IsIll)
        {
            if (IsTimerShown)
            {
                // The time left assumes a 90 s challenge: if it started 30 s ago, InitTimer gets
                // 60. If more than 90 s have passed the value is negative, and StartTimer shows it
                // once and then hides the indicator.
                InitTimer(90 - (int)System.DateTime.Now.Subtract(IllnessController.Instance.IllnessChallengeStarted).TotalSeconds);
            }
            else
            {
                ShowNotProtectedIndicator(true);
            }

            if(ShowProtectedState)
            {
                HideProtectedIndicator();
            }
        }
        else if(ShowProtectedState)
        {
            // With no challenge running, the indicator shows whether the current protection type
            // is covered.
            if(IllnessController.IsProtectedAgainstWeatherType(IllnessController.Instance.CurrentIllnessChallengeProtectionType))
            {
                ShowProtectedIndicator(true);
            }
            else
            {
                ShowNotProtectedIndicator(true);
            }
        }
    }

    private void OnDisable()
    {
        IllnessController.OnIllnessChallengeStarted -= OnIlllnessChallengeStarted;
        IllnessController.OnIllnessChallengeStopped -= OnIlllnessChallengeStopped;
        IllnessController.OnIllnessChallengeDelayed -= OnIlllnessChallengeDelayed;
        MenuAnimationHandler.OnMenuOpenClosed -= OnMenuOpenClosed;
        MenuAnimationHandler.OnCustomizationPreInventoryOpenClosed -= OnCustomizationPreInventoryOpenClosed;

        StopTimer();
    }

    /// <summary>
    /// A delayed challenge switches to the not-protected state without starting a countdown.
    /// </summary>
    void OnIlllnessChallengeDelayed(EffectType protectionType)
    {
        if (ShowProtectedState)
        {
            HideProtectedIndicator();
            ShowNotProtectedIndicator(true);
        }
    }

    void OnIlllnessChallengeStarted(EffectType protectionType, int durationInSeconds)
    {
        InitTimer(durationInSeconds);

        if (ShowProtectedState)
        {
            HideProtectedIndicator();
            ShowNotProtectedIndicator(true);
        }
    }

    void OnIlllnessChallengeStopped(bool successful, bool replacedByNewChallenge)
    {
        // The countdown ends on every stop, whether the challenge succeeded or failed.
        StopTimer();

        // not challenged included for level up animation
        // if nope we get interfering menu backtos when ilness challenge is stopped / successful
        if (!IllnessController.Instance.IsIll && !successful && SpawnIllnessToHygieneAnimation && !replacedByNewChallenge && MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !GUIController.Instance.IsGuiPreparedForLevelUp() && !GUIController.Instance.IsAnyPanelOpen() && !GUIController.Instance.WheelOfFortuneIsActive && !AnimationController.Instance.IsPlayingMinigames && !TimebreakerController.Instance.IsInTimebreaker)
        {
            // Reached only for a failed challenge that was not replaced, while the character is
            // not ill and no menu, panel, level-up, wheel, minigame or timebreaker is active.
            GameObject icon = NGUITools.AddChild(GUIController.Instance.AnchorFullScreenPanels, Resources.Load("Prefabs/GUI/IllnessTweenAnimationPrefab") as GameObject);
            // The prefab starts 45 units left of the right edge and 40 above the bottom edge; for
            // a 1024x768 UI this is (467, -344).
            icon.transform.localPosition = new Vector3(UIHelper.Instance.GetWidth() / 2f - 45.0f, -(UIHelper.Instance.GetHeight() / 2f) + 40.0f, 0);
        }

        if (ShowProtectedState)
        {
            ShowProtectedIndicator(true);
        }
    }

    public void StopTimer()
    {
        if(timer != null)
        {
            timer.Stop();
        }

        HideIndicator();
    }

    public void InitTimer(int duration)
    {
        // bugfix: don't display timer again in case challenge was already triggered in this session
        // (e.g. when showcycle is paused)
        if (IllnessController.Instance.IllnessChallengeWasAlreadyTriggeredInThisSession)
        {
            return;
        }

        // Called before the countdown starts; ShowIndicator has its own guards (challenge
        // inactive, ill, before the tutorial's end, already triggered) that can still keep it
        // hidden.
        ShowIndicator();

        // Only one countdown coroutine may run, so any earlier one is stopped.
        if (timer != null)
        {
            timer.Stop();
        }
        
        if(!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            System.DateTime timerStarted = System.DateTime.Now;
            // The start time is taken here and passed in, so the coroutine measures elapsed clock
            // time instead of counting frames.
            timer = new TaskManagerTask(StartTimer(timerStarted, duration), true);
        }
        else
        {
            // In the tutorial, the label runs from 90 down to 0 in 5 s with easeInQuint through
            // UpdateTimer, and duration is not used.
            iTween.ValueTo(gameObject, iTween.Hash("from", 90.0f, "to", 0f, "time", 5.0f, "easetype", iTween.EaseType.easeInQuint, "onupdate", "UpdateTimer", "onupdatetarget", gameObject));
        }
    }

    void UpdateTimer(float value)
    {
        // The cast truncates, so 89.7 shows as 89.
        TimeLabel.text = Helpers.GetTimeStringFromSeconds((int)value,true);
    }

    IEnumerator StartTimer(System.DateTime starTime, int duration)
    {
        while (true)
        {
            // Recomputed from the clock on every pass, so a late resume jumps ahead instead of
            // drifting; with a duration of 60 and 61.2 s elapsed, (int)61.2 is 61 and timeLeft is
            // -1, which ends the loop.
            int timeLeft = duration - (int)System.DateTime.Now.Subtract(starTime).TotalSeconds;
            
            TimeLabel.text = Helpers.GetTimeStringFromSeconds(timeLeft, true);

            if (timeLeft <= 0)
            {
                HideIndicator();
                break;
            }

            // The label updates once per second.
            yield return new WaitForSeconds(1.0f);
        }
    }

    void OnCustomizationPreInventoryOpenClosed(bool isOpened)
    {
        if (!FlagIsConnectedToPreInventory)
            return;

        if (!isOpened)
        {
            HideIndicator();
        }
        else
        {
            ShowIndicator();
        }
    }

    void OnMenuOpenClosed(bool isOpened)
    {
        // Ignored when the indicator is tied to the pre-inventory.
        if (FlagIsConnectedToPreInventory)
            return;

        if (isOpened)
        {
            HideIndicator();
        }
        else
        {
            // No auto-hide here, so the indicator stays up after the menu closes until something
            // hides it.
            ShowIndicator(false);
        }
    }

    void ShowIndicator(bool autoHide = false)
    {
        // Shown only while a challenge is active, after the tutorial, not yet triggered this
        // session, and while the character is not ill.
        if (IllnessController.Instance.ActualIllnessChallenge == IllnessController.IllnessChallenge.IsNotActive || IllnessController.Instance.IsIll || !IllnessController.Instance.IllnessChallengeAfterTutorial || IllnessController.Instance.IllnessChallengeWasAlreadyTriggeredInThisSession)
        {
            return;
        }

        // Cancels a deactivation pending from an earlier hide, which would otherwise switch the
        // indicator off 1 s after this show.
        CancelInvoke("DeactivateIndicator");
        CancelInvoke("HideIndicator");

        Indicator.SetActive(true);
        if(IsHideShowAnimated)
        {
            // Starts from a thousandth of full size; iTween.Stop clears any running shrink so the
            // two tweens don't compete.
            Indicator.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

            iTween.Stop(Indicator);
            iTween.ScaleTo(Indicator, iTween.Hash("delay", 1.0f, "scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
        }
        else
        {
            Indicator.transform.localScale = Vector3.one;
        }
        

        if (autoHide)
        {
            // With autoHide, the indicator hides itself again after 5 s.
            Invoke("HideIndicator", 5f);
        }
    }

    void HideIndicator()
    {
        CancelInvoke("HideIndicator");
        CancelInvoke("ShowIndicator");

        if(IsHideShowAnimated && Indicator!=null)
        {
            // Reset to full scale so the shrink always starts from 1, even if a grow was still
            // under way.
            Indicator.transform.localScale = Vector3.one;
            
            iTween.Stop(Indicator);
            iTween.ScaleTo(Indicator, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "isLocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.5f));
        }
        else
        {
            Indicator.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }

        // One second is longer than the 0.5 s shrink, so the object is deactivated only after the
        // tween has finished.
        Invoke("DeactivateIndicator", 1);
    }

    void DeactivateIndicator()
    {
        if (Indicator != null)
        {
            Indicator.SetActive(false);
        }
    }

    /// <summary>
    /// Works like ShowIndicator for the protected icon, but first hides the not-protected one and
    /// auto-hides after 3 s instead of 5 s.
    /// </summary>
    void ShowProtectedIndicator(bool autoHide = false)
    {
        CancelInvoke("DeactivateProtectedIndicator");
        CancelInvoke("HideProtectedIndicator");

        // Each protection indicator hides the other on show, so only one of the two is growing at
        // a time.
        HideNotProtectedIndicator();

        ProtectedIndicator.SetActive(true);
        if (IsHideShowAnimated)
        {
            ProtectedIndicator.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

            iTween.Stop(ProtectedIndicator);
            iTween.ScaleTo(ProtectedIndicator, iTween.Hash("delay", 1.0f, "scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
        }
        else
        {
            ProtectedIndicator.transform.localScale = Vector3.one;
        }


        if (autoHide)
        {
            Invoke("HideProtectedIndicator", 3f);
        }
    }

    void HideProtectedIndicator()
    {
        CancelInvoke("HideProtectedIndicator");
        CancelInvoke("ShowProtectedIndicator");

        if (IsHideShowAnimated)
        {
            ProtectedIndicator.transform.localScale = Vector3.one;

            iTween.Stop(ProtectedIndicator);
            iTween.ScaleTo(ProtectedIndicator, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "isLocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.5f));
        }
        else
        {
            ProtectedIndicator.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }

        Invoke("DeactivateProtectedIndicator", 1);
    }

    void DeactivateProtectedIndicator()
    {
        // Deactivates only when ShowProtectedState is true; otherwise the icon is just shrunk and
        // stays active.
        if(ShowProtectedState)
        {
            ProtectedIndicator.SetActive(false);
        }
    }

    void ShowNotProtectedIndicator(bool autoHide=false)
    {
        CancelInvoke("DeactivateNotProtectedIndicator");
        CancelInvoke("HideNotProtectedIndicator");

        // Same exclusion in reverse: showing not-protected hides the protected icon.
        HideProtectedIndicator();

        NotProtectedIndicator.SetActive(true);
        if (IsHideShowAnimated)
        {
            NotProtectedIndicator.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

            iTween.Stop(NotProtectedIndicator);
            iTween.ScaleTo(NotProtectedIndicator, iTween.Hash("delay", 1.0f, "scale", Vector3.one, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
        }
        else
        {
            NotProtectedIndicator.transform.localScale = Vector3.one;
        }


        if (autoHide)
        {
            Invoke("HideNotProtectedIndicator", 3f);
        }
    }

    void HideNotProtectedIndicator()
    {
        CancelInvoke("HideNotProtectedIndicator");
        CancelInvoke("ShowNotProtectedIndicator");

        if (IsHideShowAnimated)
        {
            NotProtectedIndicator.transform.localScale = Vector3.one;

            iTween.Stop(NotProtectedIndicator);
            iTween.ScaleTo(NotProtectedIndicator, iTween.Hash("scale", new Vector3(0.001f, 0.001f, 0.001f), "isLocal", true, "easetype", iTween.EaseType.easeInBack, "time", 0.5f));
        }
        else
        {
            NotProtectedIndicator.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
        }

        Invoke("DeactivateNotProtectedIndicator", 1);
    }

    void DeactivateNotProtectedIndicator()
    {
        // Same ShowProtectedState condition as DeactivateProtectedIndicator.
        if (ShowProtectedState)
        {
            NotProtectedIndicator.SetActive(false);
        }
    }
}
