/*
 * Runs the timed toy-play panel. StartPlayingWithToy opens the panel, takes the start time from
 * ToyController and sets the duration, fun bars and clock; after that, Update counts down from
 * that start time each frame, turns the clock hands, wobbles the clock in the last seconds and
 * switches to the finish panel with a one-off end animation. StopPlayingWithToy ends the countdown
 * and throws the earned fun into the scene as mini balls, then closes the panel and starts
 * GUIController's menu coroutine. Boolean flags shared between Update and the clock coroutines
 * keep each animation from starting twice and end their self-restarting loops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToyGUIController : MonoBehaviour {
    public static ToyGUIController Instance;

    public GameObject PanelToygamePlay;
    public GameObject PanelToygameFunIndicator;

    public GameObject ButtonClose;
    public GameObject ButtonSkip;
    public GameObject ButtonOk;
    public GameObject PanelFinish;

    public UILabel FinishFunValueLabel;

    public GameObject PanelTime;
    public UISprite Background;
    public UISprite BackgroundTexture;

    public UILabel TimeLabel;
    public GameObject Clock;
    public Transform ClockCounterBig;
    public Transform ClockCounterSmall;
    /// <summary>
    /// Set once the end animation has started; Update checks it so the finish panel and end
    /// animation fire only on the first frame the timer reaches zero. SetToyValues and
    /// UpdateStartTime clear it.
    /// </summary>
    bool setClockToEndAnimation = false;
    bool clockInEndAnimation = false;
    /// <summary>
    /// Keeps the PunshClock shake loop running; cleared when the panel closes.
    /// </summary>
    bool clockInRotation = false;
    /// <summary>
    /// True while WobbleClock keeps restarting itself; Update clears it outside the last six
    /// seconds, which ends the loop.
    /// </summary>
    bool lastFiveSecondsAnimation = false;

    public UISprite FunFillSprite;
    public UISprite FunFillTargetSprite;
    public UILabel SkipAmountLabel;
    public GameObject CategoryBackground;

    bool startPlaying = false;
    System.DateTime startTime;

    float playTimer = 0;

    Item actualToyItem;

    float durationInMinutes;
    float funPerMinute;
    int currentMinutes;
    float maxFun;
    float minFun;
    float currentFun;

    int maxFunPoints;
    int currentFunPoints;

    bool userSkippedToyAnimation;

    public GameObject HappyBallMiniPrefab;

    int funBallCounter = 0;
    int funBallCount = 0;
    int funBallValueRemaining = 0;


    Vector3 rotationAmount = new Vector3(0f, 0f, 15f);
    float timeForPunshTween = 1f;

    Vector3 scaleAmount = new Vector3(1.1f,1.1f,1f);
    float timeForScaleTween = 0.5f;

    float punshScale = 1.1f;
    float timeForPunshTweening = 0.1f;

    int funBallValue = 10;
    System.Collections.ArrayList funBalls;

    #region Mono

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (startPlaying)
        {
            // Elapsed whole seconds since startTime, taken from the wall clock rather than from
            // frame time, so time that passes while the app is paused still counts.
            int currentSeconds = (int)System.DateTime.Now.Subtract(startTime).TotalSeconds;

            // Integer division, so currentMinutes and the currentFun derived from it only step
            // once per full minute.
            currentMinutes = currentSeconds/60;

            float timer = Helpers.FXLinear((durationInMinutes - (currentSeconds / 60f)), 0, durationInMinutes, 0, 1, false);
            
            if (timer <= 0)
            {
                TimeLabel.text = "0 m";
                // setClockToEndAnimation stays false only until the end sequence first runs, so
                // the block below executes once per countdown.
                if(!setClockToEndAnimation)
                    clockInEndAnimation = true;
                if(clockInEndAnimation)
                {
                    ShowFinishPanel();
                    clockInEndAnimation = false;
                    setClockToEndAnimation = true;
                    clockInRotation = true;
                    StartEndClockAnimation();
                    lastFiveSecondsAnimation = false;
                }
            }
            else
            {
                TimeLabel.text = Helpers.GetTimeStringFromSeconds(((int)(durationInMinutes * 60f)) - currentSeconds);

                // Remaining seconds from 0 to 6 start the wobble; for a 2-minute toy, that is from
                // 114 seconds elapsed onwards.
                if ((durationInMinutes * 60f) - (currentSeconds) >= 0f && (durationInMinutes * 60f) - (currentSeconds) <= 6f)
                {
                    StartLastFiveSecondsAnimation();
                }
                else
                {
                    lastFiveSecondsAnimation = false;
                }
                ClockCounterBig.Rotate(0f, 0f, - Time.deltaTime * 480f);
                ClockCounterSmall.Rotate(0f, 0f, - Time.deltaTime * 48f);
            }

            // Passed through Helpers.FXLinear with the elapsed whole minutes, the
            // 0..durationInMinutes range and the minFun..maxFun target range.
            currentFun = Helpers.FXLinear(currentMinutes, 0, durationInMinutes, minFun, maxFun, false);

            if (PanelFinish.activeSelf)
            {
                // Generated fun as a percentage of the fun maximum, cut to an int and clamped to
                // 0..100; 30 out of 150 shows +20.
                FinishFunValueLabel.text = "+" + (Mathf.Clamp(((int)(ToyController.Instance.GetGeneratedFun() / NeedController.Instance.GetFunMax() * 100f)), 0, 100));
            }
        }
    }

    #endregion

    public void StartPlayingWithToy(Item item)
    {
        OpenToyPlayPanel();
        startTime = ToyController.Instance.GetStartPlayTime();
        SetToyValues(item);
        startPlaying = true;
    }

    public void UpdateStartTime(System.DateTime time)
    {
        startTime = time;
        // TotalMinutes is truncated to whole minutes here, whereas Update works in seconds.
        currentMinutes = (int)System.DateTime.Now.Subtract(startTime).TotalMinutes;
        // Cleared so Update can run the end sequence again for the new start time.
        setClockToEndAnimation = false;
        
        float counter = Helpers.FXLinear((durationInMinutes - currentMinutes), 0, durationInMinutes, 0, 1, false);
        if (counter <= 0)
        {
            ShowFinishPanel();
        }
        else
        {
            ShowTimePanel();
        }
    }

    private void ShowTimePanel()
    {
        PanelTime.SetActive(true);
        ButtonSkip.SetActive(true);
        PanelFinish.SetActive(false);
        ButtonOk.SetActive(false);

        // In the tutorial, the close button is hidden and the skip button is drawn at half opacity
        // through UIHelper.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            ButtonClose.SetActive(false);
            UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonSkip, 0.5f);
        }
        else
        {
            ButtonClose.SetActive(true);
            UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonSkip, 1.0f);
        }
    }

    private void ShowFinishPanel()
    {
        PanelFinish.SetActive(true);
        FinishFunValueLabel.text = "+" + (Mathf.Clamp(((int)(ToyController.Instance.GetGeneratedFun() / NeedController.Instance.GetFunMax() * 100f)), 0, 100));
        ButtonOk.SetActive(true);
        ButtonClose.SetActive(false);
        ButtonSkip.SetActive(false);
        PanelTime.SetActive(false);

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            FingerAnimationController.Instance.StartFingerAnimationAtGameObject(ButtonOk);
        }
    }

    private void SetToyValues(Item item)
    {
        actualToyItem = item;
        lastFiveSecondsAnimation = false;

        Clock.transform.localScale = Vector3.one;        
        setClockToEndAnimation = false;
        clockInEndAnimation = false;
        clockInRotation = false;
        // Stops any clock tween left from a previous session and resets rotation and scale, so the
        // new countdown starts from a neutral clock.
        iTween.Stop(Clock);
        Clock.transform.localEulerAngles = Vector3.zero;

        ShowTimePanel();

        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            // Tutorial sessions last 0.1 minutes, that is 6 seconds, which already falls inside
            // the last-six-seconds wobble window.
            durationInMinutes = 0.1f;
        }
        else
        {
            durationInMinutes = item.ToyItem.DurationInMinutes;
        }
        funPerMinute = item.ToyItem.FunPerMinute;
        // minFun and maxFun are fill fractions for the current and target fun bars.
        minFun = NeedController.Instance.GetFunPercentage() / 100f;
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            maxFun = 1f;
        }
        else
        {
            // The *100/100 cancels out, leaving the fun after the full duration as a fraction of
            // the maximum; fun 40, 5 minutes at 10 per minute and a maximum of 200 give
            // (40+50)/200 = 0.45.
            maxFun = (NeedController.Instance.GetFun() + (durationInMinutes * funPerMinute)) / NeedController.Instance.GetFunMax() * 100 / 100f;
        }

        FunFillSprite.fillAmount = minFun;
        FunFillTargetSprite.fillAmount = maxFun;

        // Used as the ball total when the session is skipped.
        maxFunPoints = item.ToyItem.Fun;

        SkipAmountLabel.text = "" + item.ToyItem.SkipValue;

        SetClockForStart();

        currentFun = NeedController.Instance.GetFunPercentage();
    }

    public void StopPlayingWithToy(bool skip)
    {
        startPlaying = false;

        // startPlaying is cleared first, so Update stops counting down before the balls are
        // spawned and the panel closes.
        ThrowFunPointsIntoScene(skip);
    }

    public void ThrowFunPointsIntoScene(bool skip)
    {
        float fullness = 0f;
        // The ball total is the fun ToyController generated or, on a skip, the toy's full fun
        // value; fullness expresses that total as a percentage of the fun maximum.
        if (!skip)
        {
            funBallCount = (int)ToyController.Instance.GetGeneratedFun();
            fullness = ToyController.Instance.GetGeneratedFun() / NeedController.Instance.GetFunMax() * 100f;
        }
        else
        {
            funBallCount = Instance.GetMaxFunPoints();
            fullness = Instance.GetMaxFunPoints() / NeedController.Instance.GetFunMax() * 100f;
        }

        // Caps the total at the fun maximum: a total of 250 against a maximum of 200 gives
        // fullness 125, an overload of 25 worth 50 points, and 250 - 50 = 200.
        if (fullness > 100f)
        {
            float overload = fullness - 100f;
            funBallCount = Mathf.Clamp(Mathf.CeilToInt(funBallCount - ((overload * NeedController.Instance.GetFunMax() / 100f))), 0, (int)NeedController.Instance.GetFunMax());
        }

        funBallCounter = 0;
        funBallValueRemaining = 0;

        // Each ball carries 10, 50 or 100 points depending on the total, and the leftover goes
        // into one extra ball; 237 points become four balls of 50 and one of 37.
        if (funBallCount < 100)
        {
            funBallValue = 10;
        }
        else if (funBallCount < 500)
        {
            funBallValue = 50;
        }
        else
        {
            funBallValue = 100;
        }

        funBallValueRemaining = funBallCount % funBallValue;
        funBallCount = funBallCount / funBallValue;

        funBalls = new System.Collections.ArrayList();
        int counter = 0;

        for (counter = 0; counter < funBallCount; counter++)
        {
            GameObject go = Instantiate(HappyBallMiniPrefab, new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(1.3f, 1.6f), UnityEngine.Random.Range(-5.5f, -5f)), HappyBallMiniPrefab.transform.rotation) as GameObject;
            go.name = "mini_" + 0;
            funBalls.Add(go);
            // funBallCounter % 2 makes the second argument alternate between 0 and 1 from one ball
            // to the next.
            go.GetComponent<HappyBallMiniHandler>().ThrowHappyMiniBallsIntoScene(funBallValue, funBallCounter % 2, false);
            funBallCounter++;
        }

        if (funBallValueRemaining > 0)
        {
            GameObject go = Instantiate(HappyBallMiniPrefab, new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), UnityEngine.Random.Range(1.3f, 1.6f), UnityEngine.Random.Range(-5.5f, -5f)), HappyBallMiniPrefab.transform.rotation) as GameObject;
            go.name = "mini_" + 0;
            funBalls.Add(go);
            go.GetComponent<HappyBallMiniHandler>().ThrowHappyMiniBallsIntoScene(funBallValueRemaining, funBallCounter % 2, false);
            funBallCounter++;
        }
        // Closing follows straight away; nothing here waits for the balls.
        DestroyMiniBall();
    }

    public void DecreaseFunBallCounter(string name)
    {
    }

    void DestroyMiniBall()
    {
        CloseToyPanelAndShowMenu();
    }

    private void CloseToyPanelAndShowMenu()
    {
        // Clearing clockInRotation stops the PunshClock chain at its next check.
        clockInRotation = false;
        CloseToyPlayPanel();
        StartCoroutine(GUIController.Instance.ShowMenuAndCheckTaskQuestSpriteAfterPlayingToy());
    }

    #region ClockAnimations

    private void SetClockForStart()
    {
        ClockCounterBig.localEulerAngles = Vector3.zero;
        // The small hand starts a quarter turn away from the big one.
        ClockCounterSmall.localEulerAngles = new Vector3(0, 0, 90);
    }

    private void StartLastFiveSecondsAnimation()
    {
        if(!lastFiveSecondsAnimation)
        {
            lastFiveSecondsAnimation = true;
            StartCoroutine(WobbleClock());
        }
    }

    private IEnumerator WobbleClock()
    {
        // The flag is only checked when each run starts, so a cycle that has begun completes its
        // scale-up and starts its scale-down before the loop can end; the ending run then resets
        // the scale to one.
        if(lastFiveSecondsAnimation)
        {
            yield return new WaitForSeconds(timeForScaleTween);
                iTween.ScaleTo(Clock, iTween.Hash(
                "scale", scaleAmount,
                "isLocal", true,
                "easetype", iTween.EaseType.easeInOutSine,
                "looptype", iTween.LoopType.none,
                "time", timeForScaleTween
                ));
            yield return new WaitForSeconds(timeForScaleTween);
                iTween.ScaleTo(Clock, iTween.Hash(
                "scale", Vector3.one,
                "isLocal", true,
                "easetype", iTween.EaseType.easeInOutSine,
                "looptype", iTween.LoopType.none,
                "time", timeForScaleTween
                ));
            StartCoroutine(WobbleClock());
        }
        else
        {
            Clock.transform.localScale = Vector3.one;
        }
    }

    private void StartEndClockAnimation()
    {
                     // iTween.RotateBy takes whole turns, so the big hand spins four turns and the
                     // small hand two, backwards, over one second with an overshooting ease.
                     iTween.RotateBy(ClockCounterBig.gameObject, iTween.Hash(
                "z",-4f,
                "isLocal", true,
                "easetype", iTween.EaseType.easeOutBack,
                "looptype", iTween.LoopType.none,
                "time", timeForPunshTween
                ));
            iTween.RotateBy(ClockCounterSmall.gameObject, iTween.Hash(
                "z",-2f,
                "isLocal", true,
                "easetype", iTween.EaseType.easeOutBack,
                "looptype", iTween.LoopType.none,
                "time", timeForPunshTween
                ));
        StartCoroutine(PunshClock(true));
    }

    private IEnumerator PunshClock(bool start = false)
    {
        // Shakes the clock first after the one-second spin and then every two seconds, restarting
        // itself as long as clockInRotation stays true.
        if(clockInRotation)
        {
            if(start)
                yield return new WaitForSeconds(timeForPunshTween);
            else
                yield return new WaitForSeconds(2f);
            iTween.ShakeRotation(Clock, iTween.Hash(
            "amount", rotationAmount,
            "isLocal", true,
            "easetype", iTween.EaseType.easeInOutBack,
            "looptype", iTween.LoopType.none,
            "time", timeForPunshTween
            ));
            StartCoroutine(PunshClock(false));
        }
    }

    #endregion


    public void SetFunIcon()
    {
        // Shows the fun fill one point above the current percentage, then punches the category
        // background.
        currentFun = NeedController.Instance.GetFunPercentage() + 1;
        FunFillSprite.fillAmount = currentFun / 100f;
        PunshBackground();
    }   

    #region Getter/Setter

    public bool StartPlaying
    {
        get { return startPlaying; }
        set { startPlaying = value; }
    }

    public int GetCurrentFunPoints()
    {
        // Reads the generated fun from ToyController on each call instead of keeping it here.
        return (int)ToyController.Instance.GetGeneratedFun();
    }

    public int GetMaxFunPoints()
    {
        return maxFunPoints;
    }  

    public void PunshBackground()
    {        
        iTween.PunchScale(CategoryBackground, iTween.Hash(
        "x", punshScale,
        "looptype", iTween.LoopType.none,
        "easetype", iTween.EaseType.linear,
        "time", timeForPunshTweening
        ));
    }

    public Item ActualToyItem
    {
        get { return actualToyItem; }
    }

    public bool UserSkippedToyAnimation
    {
        get { return userSkippedToyAnimation; }
        set { userSkippedToyAnimation = value; }
    }

    #endregion

    public void OpenToyPlayPanel()
    {
        // Hides the menu buttons through MenuAnimationHandler before showing both panels.
        MenuAnimationHandler.Instance.HideAllMenuButtonsForFullscreenPanel();

        PanelToygamePlay.SetActive(true);
        PanelToygameFunIndicator.SetActive(true);
    }

    public void CloseToyPlayPanel()
    {
        PanelToygamePlay.SetActive(false);
        PanelToygameFunIndicator.SetActive(false);
    }
}
