/*
 * Drives the toy minigame overlay. Init works out how much fun is missing to reach 100, spreads
 * randomly timed drops over a window that grows with that gap, and shows the overlay. Update then
 * eases the bar and label toward the current fun and spawns one fun ball per due drop time while a
 * toy session is playing. NeedController's fun events refresh the bar and, once fun is full, swap
 * the close button for OK and throw any fun still missing. Abort, OK and resuming the app all stop
 * the session and restore the menu and game camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToyUi : MonoBehaviour {

    private const float LerpSpeed = 0.75f;
    private const float MaxPlayTimeInSeconds = 40f;
    /// <summary>
    /// A full gap of 100 fun is spread over 40 seconds, with a drop planned for about every 2.5
    /// seconds.
    /// </summary>
    private const float ThrowFunEveryXsecounds = 2.5f;

    public static ToyUi Instance;

    public GameObject ToyGameUi;
    public GameObject ButtonClose;
    public GameObject ButtonOk;
    
    public GameObject FunIndicatorGo;
    public UISprite IndicatorFill;
    public UILabel FunLabel;
    
    public GameObject HappyBallMiniPrefab;

    private float funNeeded = 0f;
    private float funDropped = 0f;
    private int funPerDrop = 0;
    private int funBallCounter = 0;
    
    /// <summary>
    /// Target fill fraction set by OnFunChanged; funDisplayed is the eased value shown in the
    /// label.
    /// </summary>
    private float funPercentage;
    private float funDisplayed;

    private List<float> funDropTimes = new List<float>();

    #region Mono
    
    void Awake()
    {
        Instance = this;
        NeedController.OnFunChanged += OnFunChanged;
    }

    void OnDestroy()
    {
        NeedController.OnFunChanged -= OnFunChanged;
    }
    
    public void Init()
    {
        funBallCounter = 0;
        // funDropped is reset before OnFunChanged runs, so no wobble fires for the initial value.
        funDropped = 0;
        funDropTimes.Clear();

        float fun = NeedController.Instance.GetFun();
        OnFunChanged(Mathf.RoundToInt(fun));
        IndicatorFill.fillAmount = fun/100f;
        funDisplayed = fun;
        UpdatedFunLabel(fun);

        MenuAnimationHandler.Instance.StartHideTopButtons();
        MenuAnimationHandler.Instance.StartHideBottomButtons();

        funNeeded = 100f - NeedController.Instance.GetFun();

        // With fun 60, the gap is 40, the window is 16 seconds, each drop is ceil(40/16*2.5) = 7
        // points, and the number of drops is ceil(16/2.5) = 7.
        float maxThrowTime = funNeeded * (MaxPlayTimeInSeconds / 100f);
        funPerDrop = Mathf.CeilToInt((funNeeded / maxThrowTime) * ThrowFunEveryXsecounds);

        if (funPerDrop < 1) funPerDrop = 1;
        
        ToyGameUi.SetActive(true);
        
        int dropLoops = Mathf.CeilToInt(maxThrowTime / ThrowFunEveryXsecounds);
        
        float time = Time.time;
        for (int i = 0; i < dropLoops; i++ )
        {
            // Drop times fall between 2 seconds after Init and the end of the window; sorting them
            // lets Update check only the first entry.
            funDropTimes.Add(Random.Range(time + 2f, time + maxThrowTime));
        }

        funDropTimes.Sort();
    }

    void Update()
    {
        if (ToyController.Instance == null || !ToyController.Instance.PlayingWithToySession)
            return;

        if (IndicatorFill != null)
        {
            // Lerping by deltaTime * 0.75 each frame closes only part of the gap, so the bar and
            // label approach the target gradually rather than jumping to it.
            IndicatorFill.fillAmount = Mathf.Lerp(IndicatorFill.fillAmount, funPercentage, Time.deltaTime * LerpSpeed);
        }

        funDisplayed = Mathf.Lerp(funDisplayed, NeedController.Instance.GetFun(), Time.deltaTime * LerpSpeed);
        UpdatedFunLabel(funDisplayed);

        // At most one drop is handled per frame, and only while ToyController reports the toy as
        // playing.
        if (funDropTimes.Count > 0 && Time.time >= funDropTimes[0] && ToyController.Instance.IsPlayingWithToy)
        {
            funDropTimes.RemoveAt(0);
            DropFunIntoScene();
        }
    }

    void UpdatedFunLabel(float fun)
    {
        if (FunLabel != null)
        {
            FunLabel.text = (int)Mathf.Ceil(fun) + "% " + Localization.Get("ItemCategory.Fun");
        }
    }
    
    void DropFunIntoScene()
    {
        ThrowFunPointIntoScene(funPerDrop);
    }

    void ThrowFunPointIntoScene(int funAmount)
    {
        GameObject go = Instantiate(HappyBallMiniPrefab, new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(1.3f, 1.6f), Random.Range(-5.5f, -5f)), HappyBallMiniPrefab.transform.rotation) as GameObject;
        go.name = "mini_" + 0;
        go.transform.parent = WaterfallHills.Instance.WorldGuiSpawnPanel.transform;
        go.GetComponent<HappyBallMiniHandler>().ThrowHappyMiniBallsIntoScene(funAmount, funBallCounter % 2, false);
        funBallCounter++;
        // funDropped adds the requested amount, which OnFunChanged compares against funNeeded.
        funDropped += funAmount;
    }
    #endregion

    private void OnFunChanged(int fun)
    {
        funPercentage = fun / 100f;
        if (IndicatorFill != null)
        {
            // The sprite suffix is 2 while fun is below full and 5 at 100 or more.
            IndicatorFill.spriteName = "barNeeds_filled0" + (funPercentage < 1 ? "2" : "5"); 
        }

        if (FunLabel != null)
        {
            FunLabel.text = (int)Mathf.Ceil(fun) + "% " + Localization.Get("ItemCategory.Fun");
        }

        if (funDropped > 0)
        {
            WobbleFunIndicator();
        }

        if (funPercentage < 1)
        {
            SetUi(false);
        }
        else
        {
            SetUi(true);
            // Throws the remainder in one ball; with 40 needed and 35 dropped, this is a ball of
            // 5.
            if (funDropped < funNeeded)
            {
                int funLeftToAdd = (int)Mathf.Ceil(funNeeded - funDropped);
                if (funLeftToAdd > 0)
                {
                    ThrowFunPointIntoScene(funLeftToAdd);
                }
            }
        }
    }

    private void WobbleFunIndicator()
    {
        if (FunIndicatorGo != null)
        {
            iTween.PunchScale(FunIndicatorGo, iTween.Hash(
            "x", 1.1f,
            "looptype", iTween.LoopType.none,
            "easetype", iTween.EaseType.linear,
            "time", 0.1f
            ));
        }
    }
    private void SetUi(bool isFunFull)
    {
        if (ButtonClose != null) ButtonClose.SetActive(!isFunFull);
        if (ButtonOk != null) ButtonOk.SetActive(isFunFull);
    }

    public void ActionAbortPressed()
    {
        ExitPlayingWithToy();
    }

    public void ActionOkPressed()
    {
        ExitPlayingWithToy();
    }

    private void ExitPlayingWithToy()
    {
        ToyController.Instance.StopPlayingWithToySession();
        CloseView();
    }

    private void CloseView()
    {
        ToyGameUi.SetActive(false);
        MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.Closed;
        MenuAnimationHandler.Instance.StartShowTopButtons();
        MenuAnimationHandler.Instance.StartShowBottomButtons();

        MenuCamera.Instance.SetCameraMode(MenuCamera.CameraMode.Game);        
    }

    public void OnApplicationPause(bool pause)
    {
        // pause false means the app has resumed; an open overlay is then closed and the session
        // stopped.
        if(pause == false && ToyGameUi.activeInHierarchy)
        {
            ExitPlayingWithToy();
        }
    }
}
