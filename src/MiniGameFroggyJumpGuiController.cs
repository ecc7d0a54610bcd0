/*
 * Drives the jump minigame's in-game HUD from events raised by MiniGameFroggyJumpController.
 * Play-state changes switch the play UI, pause button and height meter on or off. Wasp-mode events
 * start or stop a pulsing full-screen warning, and tutorial-step events fade control buttons and
 * place an animated finger. While the state is Play, Update reads the Player-tagged transform
 * found at Init and refreshes the meter every frame. Init must arrive before Play, and before
 * ActivateTouchButtons is called outside the tutorial, because both read frogTransform; several
 * methods index GuiElementsToHide directly, so it needs at least seven entries.
 */
using UnityEngine;

public class MiniGameFroggyJumpGuiController : MonoBehaviour
{
    public static MiniGameFroggyJumpGuiController Instance = null;

    public GameObject PlayUi = null;
    public GameObject PanelTouchButtons = null;
    /// <summary>
    /// Control-button elements addressed by fixed index in ActivateTouchButtons and the tutorial
    /// methods; the parents of entries 0, 2 and 4 carry their own UIWidget, and the parents of 2
    /// and 4 have colliders, so reordering this array changes which button each call affects.
    /// </summary>
    public GameObject[] GuiElementsToHide = null;
    public GameObject ChangeControlButton = null;
    public GameObject ChangeControlAccelerometer = null;
    public UISprite MeterFillSprite = null;
    public UILabel MeterLabel = null;
    public UISprite WaspWarningSprite = null;
    /// <summary>
    /// Pivot that ShowAccelerometerTutorial swings back and forth and HideAccelerometerTutorial
    /// stops and hides.
    /// </summary>
    public GameObject TutorialMobileRotationPoint = null;
    
    /// <summary>
    /// Assigned on each Init from the object tagged Player; stays null until the first Init.
    /// </summary>
    private Transform frogTransform = null;
    /// <summary>
    /// True only while the state is Play; gates the per-frame meter update.
    /// </summary>
    private bool checkFrogHeight = false;
    /// <summary>
    /// Index of the current meter band, each heightForNextLevel metres tall; reset to 0 on Init and
    /// otherwise only increased.
    /// </summary>
    private int meterLevel = 0;
    /// <summary>
    /// Set when the height first passes 25 so the buttons fade to 0.2 alpha only once per run;
    /// cleared on Init.
    /// </summary>
    private bool guiElementsAreHidden = false;
    /// <summary>
    /// Last state received; ActivateTouchButtons uses it to tell the tutorial apart from every
    /// other state.
    /// </summary>
    private MiniGameFroggyJumpController.PlayState currentPlayState = MiniGameFroggyJumpController.PlayState.Init;
    private float timeForTweening = 1f;
    private float heightForNextLevel = 100f;
    /// <summary>
    /// Offset added to the frog's y position to get the displayed height, so a frog at y = 0 reads
    /// 10m.
    /// </summary>
    private float startHeight = 10f;


    #region monoBehaviour

    private void Awake()
    {
        // A later Awake on another copy overwrites this reference.
        Instance = this;

        // These handlers are added here and removed in OnDestroy, so the controller's static
        // events do not keep a reference to this component after it is destroyed.
        MiniGameFroggyJumpController.OnChangePlayState += SetGuiDependingOnPlayState;
        MiniGameFroggyJumpController.OnWaspFollowingMode += SetWaspWarningSprite;
        MiniGameFroggyJumpController.OnFingerTutorial += ShowFingerOnControlButtonsAndShowTutorialGui;
    }

    private void Update()
    {
        if(checkFrogHeight)
        {
            SetMeter();
        }
    }

    private void OnDestroy()
    {
        MiniGameFroggyJumpController.OnChangePlayState -= SetGuiDependingOnPlayState;
        MiniGameFroggyJumpController.OnWaspFollowingMode -= SetWaspWarningSprite;
        MiniGameFroggyJumpController.OnFingerTutorial -= ShowFingerOnControlButtonsAndShowTutorialGui;
    }

    #endregion

    private void SetGuiDependingOnPlayState(MiniGameFroggyJumpController.PlayState playState)
    {
        currentPlayState = playState;
        switch (playState)
        {
            case MiniGameFroggyJumpController.PlayState.Init:
                // The frog is looked up again on every Init, and the meter band and one-time fade
                // flag are reset, so a new run starts with the meter back at its lowest band and
                // opaque buttons.
                frogTransform = GameObject.FindGameObjectWithTag("Player").transform;
                meterLevel = 0;
                SetTransparencyOfControlButtons(1f);
                guiElementsAreHidden = false;
                StopWaspWarning();
                break;
            case MiniGameFroggyJumpController.PlayState.Tutorial:
                PlayUi.SetActive(true);
                // The tutorial starts with every control button transparent and the meter hidden;
                // tutorial-step events later set each button's alpha.
                SetTransparencyOfControlButtons(0f);
                MeterFillSprite.transform.parent.GetComponent<UIWidget>().alpha = 0f;
                MiniGameGui.Instance.MiniGamePauseButton.SetActive(false);
                checkFrogHeight = false;
                break;
            case MiniGameFroggyJumpController.PlayState.Play:
                PlayUi.SetActive(true);
                MeterFillSprite.transform.parent.GetComponent<UIWidget>().alpha = 1f;
                MiniGameGui.Instance.MiniGamePauseButton.SetActive(true);
                checkFrogHeight = true;
                break;
            case MiniGameFroggyJumpController.PlayState.Pause:
            // All non-playing states share one exit path: the play UI is hidden, the meter stops
            // updating, and any running wasp pulse is cancelled and cleared.
            case MiniGameFroggyJumpController.PlayState.Miss:
            case MiniGameFroggyJumpController.PlayState.SecondChance:
            case MiniGameFroggyJumpController.PlayState.Stop:
            case MiniGameFroggyJumpController.PlayState.Exit:
                PlayUi.SetActive(false);
                MiniGameGui.Instance.MiniGamePauseButton.SetActive(false);
                checkFrogHeight = false;
                StopWaspWarning();
                break;
        }
    }

    private void SetTransparencyOfControlButtons(float targetValue)
    {
        // Each element is made active only while its widget alpha is written, then its own active
        // state is restored, so a hidden button gets the new alpha without becoming visible now.
        for (int i = 0; i < GuiElementsToHide.Length; i++)
        {
            bool activeState = false;
            activeState = GuiElementsToHide[i].activeSelf;
            GuiElementsToHide[i].SetActive(true);
            GuiElementsToHide[i].GetComponent<UIWidget>().alpha = targetValue;
            GuiElementsToHide[i].SetActive(activeState);
        }
    }

    public void ActivateTouchButtons(bool acceleratorIsActive)
    {
        // Touch buttons are shown only when the accelerometer is off; the two swap buttons below
        // show which control scheme is active.
        PanelTouchButtons.SetActive(!acceleratorIsActive);

        // Outside the tutorial the buttons follow the same 25 rule as SetMeter: at frog y = 20 the
        // height is 30, so every listed button gets 0.2 alpha; at y = 10 the height is 20 and they
        // stay at 1. Element 0 is not touched here.
        if (currentPlayState != MiniGameFroggyJumpController.PlayState.Tutorial)
        {
            float height = (frogTransform.position.y + startHeight);
            GuiElementsToHide[2].GetComponent<UIWidget>().alpha = height > 25 ? 0.2f : 1.0f;
            GuiElementsToHide[4].GetComponent<UIWidget>().alpha = height > 25 ? 0.2f : 1.0f;
            GuiElementsToHide[1].GetComponent<UIWidget>().alpha = height > 25 ? 0.2f : 1.0f;
            GuiElementsToHide[3].GetComponent<UIWidget>().alpha = height > 25 ? 0.2f : 1.0f;
            GuiElementsToHide[5].GetComponent<UIWidget>().alpha = height > 25 ? 0.2f : 1.0f;
            GuiElementsToHide[6].GetComponent<UIWidget>().alpha = height > 25 ? 0.2f : 1.0f;
        }
        else
        {
            // In the tutorial every listed button and the parents of elements 0, 2 and 4 are
            // forced fully opaque, undoing the zero alpha set when the Tutorial state began.
            GuiElementsToHide[0].transform.parent.GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[2].transform.parent.GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[4].transform.parent.GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[2].GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[4].GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[1].GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[3].GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[5].GetComponent<UIWidget>().alpha = 1f;
            GuiElementsToHide[6].GetComponent<UIWidget>().alpha = 1f;
        }

        if(acceleratorIsActive)
        {
            ChangeControlButton.SetActive(false);
            ChangeControlAccelerometer.SetActive(true);
        }
        else
        {
            ChangeControlButton.SetActive(true);
            ChangeControlAccelerometer.SetActive(false);
            // Re-enables the parent colliders of elements 2 and 4 whenever touch control is
            // chosen; the accelerometer branch leaves those colliders as they are.
            GuiElementsToHide[2].transform.parent.collider.enabled = true;
            GuiElementsToHide[4].transform.parent.collider.enabled = true;
        }
    }

    public void ShowAccelerometerTutorial()
    {
        TutorialMobileRotationPoint.SetActive(true);
        // Starts at +30 degrees and tweens to -30, so the ping-pong swings the pivot between the
        // two angles, one leg every timeForTweening seconds, until HideAccelerometerTutorial stops
        // it.
        TutorialMobileRotationPoint.transform.localEulerAngles = new Vector3(0, 0, 30);
        iTween.RotateTo(TutorialMobileRotationPoint, iTween.Hash("z", -30f, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong, "time", timeForTweening));
    }

    public void HideAccelerometerTutorial()
    {
        // Stopping first ends the endless ping-pong loop started by ShowAccelerometerTutorial.
        iTween.Stop(TutorialMobileRotationPoint);
        TutorialMobileRotationPoint.SetActive(false);
    }

    private void SetMeter()
    {
        // Each band spans heightForNextLevel metres: at level 0 the fill range passed is 10 to
        // 110, and once height exceeds 100 the level becomes 1 and the range becomes 110 to 210.
        // The label truncates to whole metres, so 37.9 shows as 37m.
        float height = (frogTransform.position.y + startHeight);
        MeterFillSprite.fillAmount = Helpers.FXLinear(height, startHeight + (meterLevel * heightForNextLevel), startHeight + heightForNextLevel + (meterLevel * heightForNextLevel), 0, 1);
        MeterLabel.text = (int)height + "m";

        // Only one level is added per frame, so a large jump in height catches up over several
        // frames.
        if (height > (meterLevel + 1) * heightForNextLevel)
        {
            meterLevel++;
        }

        // Fires once per run, when the displayed height passes 25, which is frog y above 15.
        if(!guiElementsAreHidden && height > 25f)
        {
            guiElementsAreHidden = true;
            SetTransparencyOfControlButtons(0.2f);
        }
    }

    private void SetWaspWarningSprite(bool activateSprite)
    {
        if (activateSprite)
        {
            // Sizes the overlay to the screen dimensions from UIHelper before starting the pulse.
            WaspWarningSprite.width = (int)UIHelper.Instance.GetWidth();
            WaspWarningSprite.height = (int)UIHelper.Instance.GetHeight();
            WaspWarningSprite.fillAmount = 0f;
            // The tween lives on the sprite's object but calls SetAlphaOfWaspWarningSprite on this
            // object by name each update, pulsing alpha between 0 and 0.2 over one second each way
            // until StopWaspWarning stops it.
            iTween.ValueTo(WaspWarningSprite.gameObject, iTween.Hash("from", 0f, "to", 0.2f, "onupdate", "SetAlphaOfWaspWarningSprite", "onupdatetarget", gameObject, "looptype", iTween.LoopType.pingPong, "time", 1f));
        }
        else
        {
            StopWaspWarning();
        }    
    }

    private void SetAlphaOfWaspWarningSprite(float alpha)
    {
        // Keeps the sprite's RGB values and replaces only alpha.
        Color wspWarningColor = WaspWarningSprite.color;
        WaspWarningSprite.color = new Color(wspWarningColor.r, wspWarningColor.g, wspWarningColor.b, alpha);
    }

    private void StopWaspWarning()
    {
        // Stops the pulse on the sprite's object, then forces alpha to 0 so the overlay is not
        // left at a partial value.
        iTween.Stop(WaspWarningSprite.gameObject);

        Color wspWarningColor = WaspWarningSprite.color;
        WaspWarningSprite.color = new Color(wspWarningColor.r, wspWarningColor.g, wspWarningColor.b, 0);
    }

    #region tutorial methods

    /// <summary>
    /// Steps alternate emphasis: step 1 dims the parent of element 0 and shows elements 2 and 4
    /// fully, step 2 reverses that, and steps 3 and 4 dim and then restore element 0's parent. Any
    /// other step number changes nothing.
    /// </summary>
    private void SetButtonTransparencyForTutorial(int tutorialStep)
    {
        switch(tutorialStep)
        {
            case 1:
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[0].transform.parent.gameObject, 0.5f, true);
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[2].transform.parent.gameObject, 1.0f, true);
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[4].transform.parent.gameObject, 1.0f, true);
                MeterFillSprite.transform.parent.GetComponent<UIWidget>().alpha = 0f;
                break;
            case 2:
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[0].transform.parent.gameObject, 1.0f, true);
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[2].transform.parent.gameObject, 0.5f, true);
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[4].transform.parent.gameObject, 0.5f, true);
                break;
            case 3:
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[0].transform.parent.gameObject, 0.5f, true);
                break;
            case 4:
                UIHelper.Instance.SetTransparencyAndColliderForWidget(GuiElementsToHide[0].transform.parent.gameObject, 1.0f, true);
                break;
        }   
    }

    /// <summary>
    /// Handles the controller's tutorial-step event. Steps 1 and 2 also start the finger animation
    /// on element 2 and element 0 respectively, the button left fully opaque at that step; steps 3
    /// and 4 only adjust transparency.
    /// </summary>
    private void ShowFingerOnControlButtonsAndShowTutorialGui(int tutorialStep)
    {
        switch(tutorialStep)
        {
            case 1:
                SetButtonTransparencyForTutorial(1);
                FingerAnimationController.Instance.StartFingerAnimationAtGameObject(GuiElementsToHide[2], false, false, false, false);
                break;
            case 2:
                SetButtonTransparencyForTutorial(2);
                FingerAnimationController.Instance.StartFingerAnimationAtGameObject(GuiElementsToHide[0], false, false, false, false);
                break;
            case 3:
                SetButtonTransparencyForTutorial(3);
                break;
            case 4:
                SetButtonTransparencyForTutorial(4);
                break;
        }
    }

    #endregion

}
