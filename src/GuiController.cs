/*
 * Runs the game's NGUI overlay from one controller. It shows and hides the top and bottom anchor
 * bars by setting their alpha and handing the animations to MenuAnimationHandler. It switches
 * individual top-bar buttons on and off from quest, evolution and tutorial state, and it opens
 * panels from prefabs under Resources. Full-screen panels and smaller feedback panels are tracked
 * in two lists; IsAnyPanelOpen reads both, and several show methods refuse to run while either
 * holds an entry. A timed button lock is raised through the static LockButton event and released
 * from FixedUpdate, which also handles the Escape key once LaunchController has raised InitAwake.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIController : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the most recently awoken instance. Other controllers reach this one through
    /// it, so it stays null until some GUIController has run Awake.
    /// </summary>
    public static GUIController Instance;
    public GameObject DarkBackground;
    public UISprite DarkOverlay;    // fullscreen panel to fade in and out (used for SplashScreen)
    public UIWidget AnchorTop;
    public UIWidget AnchorBottom;       // Complete anchor with all the buttons at the bottom
    public GameObject AnchorScreenShot;
    public GameObject AnchorCenter;
    public GameObject AnchorFullScreenPanels;   // Panels with full screen size and content (such as customization, preferences, etc...)
    public GameObject AnchorBoostModeMiniGame;  // Panel with background for boost mode mini game (mini-games are still "frog games")
    public GameObject PanelLevelButton;
    public GameObject LevelImage;
    public GameObject PanelCoinButton;
    public GameObject CoinImage;
    public GameObject PanelKarmaButton;
    public GameObject KarmaImage;
    public GameObject FreeCreditsButton;
    public GameObject PanelTaskQuestButton;
    /// <summary>
    /// Two sprites for the quest icon, one per atlas. SetActualTaskQuestIconDependingOnAtlas keeps
    /// exactly one of them active.
    /// </summary>
    public UISprite TaskQuestIconGameAtlas;
    public UISprite TaskQuestIconItemAtlas;
    public GameObject PanelTaskQuestToolTippNew;
    public GameObject PanelTaskQuestToolTippContinue;
    public GameObject PanelTaskQuestToolTippDone;
    public GameObject FxTaskQuestNewShine;
    public GameObject PanelEvolutionButton;
    public GameObject PanelFreeTaskButton;
    public GameObject PanelScreenshotButton;
    public GameObject PanelPromoButton;
    public GameObject PanelLocalPromoButton;
    public GameObject PanelAchievementsButton;
    public GameObject CheatButton;      // DEBUG

    /// <summary>
    /// A scene object that OpenMiniGameWheelOfFortune passes straight in as the prefab, instead of
    /// loading one from Resources.
    /// </summary>
    public GameObject PanelMiniGameWheelOfFortune;

    // Custom
    public GameObject PanelSkipToy;
    /// <summary>
    /// PanelSkipToy and PanelCancelToy are passed directly to CreateFeedbackPanel as prefabs by the
    /// toy skip and break openers.
    /// </summary>
    public GameObject PanelCancelToy;

    // Start Tracking
    public bool StartTaskQuestSeen;

    // Weather instance
    public WeatherNotificationGUI WeatherNotificationInstance;
    public UILabel LabelScreenshotFrogName;

    // Feedback Panels
    public List<GameObject> FeedbackPanelStack = new List<GameObject>();

    // Fullscreen Panels
    public List<GameObject> FullscreenPanelStack = new List<GameObject>();

    /// <summary>
    /// Static events shared by every instance. When LockButton has no subscribers, LockButtons and
    /// LockButtonsManual do nothing at all, not even record the lock, and the unlock methods
    /// likewise skip silently.
    /// </summary>
    public static event OnGuiButtonLockHandler LockButton;
    public static event OnGuiButtonUnlockHandler UnlockButton;
    /// <summary>
    /// OnFullscreenPanelShown is raised with true on every successful full-screen open, and with
    /// false only when a close leaves FullscreenPanelStack empty. OnFeedbackPanelShown is raised on
    /// every feedback open and on every feedback close, telling whether feedback panels remain.
    /// </summary>
    public static event OnFullscreenPanelShownAction OnFullscreenPanelShown;
    public static event OnFeedbackPanelShownAction OnFeedbackPanelShown;

    public delegate void OnFullscreenPanelShownAction(bool isShown);
    public delegate void OnFeedbackPanelShownAction(bool isShown);
    public delegate void OnGuiButtonLockHandler();
    public delegate void OnGuiButtonUnlockHandler();

    /// <summary>
    /// Set by HideCompleteGuiForLevelUpAnimation and ShowTopInfoPanelWithoutButtons, and cleared
    /// only by CloseLevelUpGuiPanel. While it is set, ShowTopInfoPanel and SetTaskQuestToolTipp
    /// return early.
    /// </summary>
    private bool prepareGuiForLevelUp;

    private bool wheelOfFortuneIsActive;

    /// <summary>
    /// Becomes true in InitAwake; until then FixedUpdate ignores the Escape key.
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// lastTapTime is the wall-clock time (DateTime.Now) at which the last timed lock started, so
    /// the lock length is not scaled by Time.timeScale. buttonsLocked tells FixedUpdate that it
    /// must release that lock once waitForAmountOfSeconds has passed.
    /// </summary>
    private DateTime lastTapTime;
    private bool buttonsLocked;
    /// <summary>
    /// Length in seconds of the current timed lock; each LockButtons call overwrites it.
    /// </summary>
    private float waitForAmountOfSeconds = 0.5f;

    /// <summary>
    /// shopCategory and dashboardView are written by the shop and dashboard openers just before
    /// they create the shared prefab. GetIabCategoryToOpen and GetDashboardViewToOpen return them,
    /// and each keeps its last value until another open overwrites it.
    /// </summary>
    private Enums.IABCategory shopCategory;
    private Enums.DashboardView dashboardView;

    /// <summary>
    /// Handle of the running transparent-overlay fade. Each new fade and QuitApplication stops it
    /// first, so those coroutines never drive DarkOverlay.alpha at the same time.
    /// </summary>
    private TaskManagerTask fadeTransparentOverlayTask;

    public Enums.IABCategory GetIabCategoryToOpen() {
        return shopCategory;
    }

    public Enums.DashboardView GetDashboardViewToOpen() {
        return dashboardView;
    }

    /* locks all GUI Buttons for a certain time
     * @waitForSeconds defines for how much seconds the buttons should be locked
     */
    public void LockButtons(float waitForThisAmountOfSeconds = 0.5f) {
        // Nothing happens without a LockButton subscriber. Otherwise the lock starts now and
        // FixedUpdate releases it: LockButtons(1.0f) called at time T unlocks on the first
        // FixedUpdate after T + 1000 ms. A second call before then restarts the timer with its own
        // length instead of adding to the first.
        if (LockButton != null) {
            waitForAmountOfSeconds = waitForThisAmountOfSeconds;
            LockButton();
            buttonsLocked = true;
            lastTapTime = System.DateTime.Now;
        }
    }

    /// <summary>
    /// Raises UnlockButton without touching buttonsLocked; FixedUpdate clears the flag itself after
    /// calling this.
    /// </summary>
    private void UnlockButtons() {
        if (UnlockButton != null) {
            UnlockButton();
        }
    }

    /// <summary>
    /// Locks without a timer. buttonsLocked is cleared, so FixedUpdate never releases this lock and
    /// a call to UnlockButtonsManual is needed. Clearing the flag also cancels any pending timed
    /// unlock.
    /// </summary>
    public void LockButtonsManual() {
        if (LockButton != null) {
            LockButton();
            buttonsLocked = false;
        }
    }

    public void UnlockButtonsManual() {
        if (UnlockButton != null) {
            UnlockButton();
        }
    }

    /* locks an unlocks all Buttons */
    private void FixedUpdate() {
        // Elapsed wall-clock time is compared in milliseconds, once per physics step. With the
        // default 0.5 s, the buttons unlock on the first step after more than 500 ms have passed.
        if (buttonsLocked) {
            TimeSpan calcLockTime = System.DateTime.Now.Subtract(lastTapTime);
            if (calcLockTime.TotalMilliseconds > (waitForAmountOfSeconds * 1000)) {
                UnlockButtons();
                buttonsLocked = false;
            }
        }

        // ESC-KEY
        if (isInitialized && Input.GetKeyDown(KeyCode.Escape)) {
            if (FirstThreeMinutesController.Instance.IsInTutorial()) { return; }        // No ESC-KEY in tutorial
            if (!IsAnyPanelOpen() && !LipSync.Instance.IsRecordingVideo) {
                if(MiniGameController.Instance.PlayingMiniGame) {
                    MiniGameController.Instance.PauseMinigame();
                } else {
                    if(ToyController.Instance.PlayingWithToySession) {
                        ToyUi.Instance.ToyGameUi.SetActive(false);
                    }
                    if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed) {
                        OpenAppExitPanel();
                    } else {
                        MenuAnimationHandler.Instance.CloseMenu(false, true);
                    }                   
                }
            }
        }
    }

    /// <summary>
    /// Subscribes to LaunchController.InitAwake so that the rest of the setup waits for the launch
    /// sequence.
    /// </summary>
    private void Awake() {
        LaunchController.InitAwake += InitAwake;
        Instance = this;     
    }

    /// <summary>
    /// The cheat button shows only when debug is enabled and the build id does not contain
    /// "Hi_Frog"; every other combination hides it. The promo check runs 0.5 s later through
    /// Invoke, which finds CheckForItemPromotion by its string name, so renaming that method
    /// silently stops the call.
    /// </summary>
    private void InitAwake() {
        isInitialized = true;
        if (LaunchController.Instance.IsDebugEnabled && !LaunchController.Instance.BuildId.Contains("Hi_Frog")) {
            CheatButton.SetActive(true);
        } else {
            CheatButton.SetActive(false);
        }
        Invoke("CheckForItemPromotion", 0.5f);
    }

    /// <summary>
    /// Sets each promo button to the result of its Can... check, so calling this again also hides
    /// buttons whose promotion has ended.
    /// </summary>
    private void CheckForItemPromotion() {
        if (CanShowPromoButton()) {
            PanelPromoButton.SetActive(true);
        }
        else {
            PanelPromoButton.SetActive(false);
        }
        if (CanShowLocalPromoButton()) {
            PanelLocalPromoButton.SetActive(true);
        } else {
            PanelLocalPromoButton.SetActive(false);
        }
    }

    /// <summary>
    /// Loads from Resources/Prefabs/GUI. A missing prefab, or an asset that is not a GameObject,
    /// yields null.
    /// </summary>
    private GameObject GetPrefabFromResources(string prefabName) {
        return Resources.Load("Prefabs/GUI/" + prefabName) as GameObject;
    }

    /// <summary>
    /// All five conditions must hold: an active item promotion, and no video recording, time
    /// breaker, tutorial or visible weather notification. CanShowLocalPromoButton applies the same
    /// four blockers to the local promotion.
    /// </summary>
    public bool CanShowPromoButton() {
        if (PromotionController.Instance.HasActiveItemPromotion() && !LipSync.Instance.IsRecordingVideo && !TimebreakerController.Instance.IsInTimebreaker &&
            !FirstThreeMinutesController.Instance.IsInTutorial() && !WeatherNotificationInstance.IsWeatherNotificationPanelActive) {
            return true;
        }
        return false;
    }

    public bool CanShowLocalPromoButton() {
        if (PromotionController.Instance.HasActiveLocalPromotion() && !LipSync.Instance.IsRecordingVideo && !TimebreakerController.Instance.IsInTimebreaker &&
            !FirstThreeMinutesController.Instance.IsInTutorial() && !WeatherNotificationInstance.IsWeatherNotificationPanelActive) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gate for panels that open without a player action, such as the first-time offer. It needs
    /// every blocking mode off, no random event, the menu closed and both panel stacks empty.
    /// </summary>
    public bool CanShowFullScreenPanel() {
        if (!TimebreakerController.Instance.GetIsInTimebreaker() && !FirstThreeMinutesController.Instance.IsInTutorial() && !MiniGameController.Instance.PlayingMiniGame &&
            !LipSync.Instance.IsRecordingVideo && RandomEventsController.Instance.currentRandomEvent == RandomEventsController.RandomEvent.None && !BonusBoostController.Instance.IsInBonusOrChallengeMode() &&
            MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !IsAnyPanelOpen()) {
                return true;
        }
        return false;
    }

    /// <summary>
    /// Restores the alpha of both anchor bars before starting the show animations, and refreshes
    /// the promo buttons so they match the current promotion state.
    /// </summary>
    public void ShowCompleteGui() {
        if (LipSync.Instance.IsRecordingVideo) { return; }
        if (IsAnyPanelOpen() || DarkBackground.activeSelf || MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed) { return; } // do not show GUI if other GUI is visible!!!

        CheckForItemPromotion();
        this.AnchorTop.alpha = 1;
        this.AnchorBottom.alpha = 1;
        MenuAnimationHandler.Instance.StartShowTopButtons();
        MenuAnimationHandler.Instance.StartShowLowerTopButtons();
        MenuAnimationHandler.Instance.StartShowBottomButtons();
    }

    /// <summary>
    /// With instant true, the button groups are snapped invisible through zero-duration coroutines
    /// and AnchorBottom alpha is set to 0. AnchorTop alpha is left as it is in both branches, and
    /// the animated branch leaves alpha to MenuAnimationHandler.
    /// </summary>
    public void HideCompleteGui(bool instant = false) {
        if (instant) {
            StartCoroutine(MenuAnimationHandler.Instance.SetTopButtonsToInvisible(0.0f));
            MenuAnimationHandler.Instance.SetLowerTopButtonsToInvisible();
            StartCoroutine(MenuAnimationHandler.Instance.SetBottomButtonsToInvisible(0.0f));
            this.AnchorBottom.alpha = 0;
        } else {
            MenuAnimationHandler.Instance.StartHideTopButtons();
            MenuAnimationHandler.Instance.StartHideLowerTopButtons();
            MenuAnimationHandler.Instance.StartHideBottomButtons();
        }
    }

    /// <summary>
    /// Hides the bottom bar, and the customization buttons when hideButtons is true, then locks
    /// buttons for buttonLockTime seconds. The coroutine defers the lock to the end of the frame,
    /// so the lock does not block input for the rest of this frame.
    /// </summary>
    public void HideCompleteGuiForBuyCustomizationAnimation(float buttonLockTime, bool hideButtons = true) {
        if (hideButtons) {
            CustomizationGuiController.Instance.HideCustomizationFrogButtons(true, false);
        }
        this.AnchorBottom.alpha = 0;
        StartCoroutine(LockButtonsForCustomizationAnimation(buttonLockTime));
    }

    private IEnumerator LockButtonsForCustomizationAnimation(float buttonLockTime) {
        yield return new WaitForEndOfFrame();
        LockButtons(buttonLockTime);
    }

    /// <summary>
    /// Unlocks at once, even if the timed lock has not expired. buttonsLocked stays set, so
    /// FixedUpdate raises UnlockButton again when that timer ends. buttonsWhereHidden decides
    /// whether the customization buttons come back.
    /// </summary>
    public void ShowCompleteGuiAfterBuyCustomizationAnimation(bool buttonsWhereHidden) {
        this.AnchorTop.alpha = 1;
        this.AnchorBottom.alpha = 1;
        UnlockButtons();
        if (buttonsWhereHidden) {
            CustomizationGuiController.Instance.ShowCustomizationFrogButtons();
        }
    }

    /// <summary>
    /// Returns early while a mini game, toy session, lifted frog, visible message, wheel of
    /// fortune, open panel, dark background, video recording or level-up preparation is active.
    /// Only when none of these applies are the top buttons animated in.
    /// </summary>
    public void ShowTopInfoPanel() {
        if (AnimationController.Instance.IsPlayingMinigames || ToyController.Instance.PlayingWithToySession || MenuCamera.Instance.FrogIsLiftedUp ||
            MessageAnimationController.Instance.IsVisible || WheelOfFortuneIsActive || IsAnyPanelOpen() || DarkBackground.activeSelf || LipSync.Instance.IsRecordingVideo ||
            IsGuiPreparedForLevelUp()) {
                return;
        }
        MenuAnimationHandler.Instance.StartShowTopButtons();
    }

    public void HideTopInfoPanel() {
        MenuAnimationHandler.Instance.StartHideTopButtons();
    }

    /// <summary>
    /// Outside the tutorial, the achievements and screenshot buttons follow their PlayerPrefs
    /// flags; a missing key counts as 0, which hides them. The quest slot is chosen only while the
    /// top bar is visible, in priority order: evolution button while evolving, quest button when a
    /// quest is active, otherwise the free task button. During an evolution, for example, the
    /// evolution button turns on while the quest and free-task buttons keep their previous state.
    /// The lower top row is then reset and animated in, except at three tutorial checkpoints.
    /// </summary>
    public void ShowAnchorTopButtons() {
        if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
            PanelAchievementsButton.SetActive(PlayerPrefs.GetInt("ShowAchievementButton", 0) == 1);
            SetScreenshotVideoButton();
        }
        if (AnchorTop.alpha > 0) {
            if (LevelController.Instance.InEvolution()) {
                PanelEvolutionButton.SetActive(true);
            } else if (TaskQuestController.Instance.HasActiveQuest()) {
                PanelFreeTaskButton.SetActive(false);
                PanelTaskQuestButton.SetActive(true);
                SetActualTaskQuestIconDependingOnAtlas();
            } else {
                PanelTaskQuestButton.SetActive(false);
                PanelFreeTaskButton.SetActive(true);
                TaskQuestController.Instance.SetFreeTaskLabel();
            }
        }
        if (FirstThreeMinutesController.Instance.CurrentCheckPoint != FirstThreeMinutesController.FirstThreeMinutesCheckpoint.AskHome &&
            FirstThreeMinutesController.Instance.CurrentCheckPoint != FirstThreeMinutesController.FirstThreeMinutesCheckpoint.FeedingTutorial && 
            FirstThreeMinutesController.Instance.CurrentCheckPoint != FirstThreeMinutesController.FirstThreeMinutesCheckpoint.QuestNameChosen) {
                // Inside the tutorial, the quest button is forced on here whatever was chosen
                // above.
                if (FirstThreeMinutesController.Instance.IsInTutorial()) {
                    this.PanelTaskQuestButton.SetActive(true);
                }
                MenuAnimationHandler.Instance.SetLowerTopButtonsToInvisible();
                MenuAnimationHandler.Instance.StartShowLowerTopButtons();
        }
    }

    /// <summary>
    /// Leaves the tooltips untouched if any overlay mode is active, the menu or a panel is open, or
    /// the quest button is inactive or scaled below 0.5 on x.
    /// </summary>
    public void SetTaskQuestToolTipp() {
        if (AnimationController.Instance.IsPlayingMinigames || FirstThreeMinutesController.Instance.IsInTutorial() || MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed || 
            !PanelTaskQuestButton.activeInHierarchy || PanelTaskQuestButton.transform.localScale.x < 0.5f || ToyController.Instance.PlayingWithToySession || 
            MenuCamera.Instance.FrogIsLiftedUp || WheelOfFortuneIsActive || IsAnyPanelOpen() || DarkBackground.activeSelf || IsGuiPreparedForLevelUp()) {
                return;
        }

        // Only the tooltip matching the quest state is eligible, and it shows, together with the
        // shine, only while StartTaskQuestSeen is false; state None turns everything off. A
        // Continue quest with StartTaskQuestSeen false, for example, shows only the Continue
        // tooltip and starts the shine. With no active quest nothing changes and the finger hint
        // coroutine does not start.
        if (TaskQuestController.Instance.HasActiveQuest()) {
            switch (TaskQuestController.Instance.GetCurrentQuestState()) {
                case TaskQuestController.CurrentQuestState.New:
                    PanelTaskQuestToolTippNew.SetActive(!StartTaskQuestSeen);
                    PanelTaskQuestToolTippContinue.SetActive(false);
                    PanelTaskQuestToolTippDone.SetActive(false);
                    SetTaskQuestShineFx(!StartTaskQuestSeen);
                    break;
                case TaskQuestController.CurrentQuestState.Continue:
                    PanelTaskQuestToolTippNew.SetActive(false);
                    PanelTaskQuestToolTippContinue.SetActive(!StartTaskQuestSeen);
                    PanelTaskQuestToolTippDone.SetActive(false);
                    SetTaskQuestShineFx(!StartTaskQuestSeen);
                    break;
                case TaskQuestController.CurrentQuestState.Done:
                    PanelTaskQuestToolTippNew.SetActive(false);
                    PanelTaskQuestToolTippContinue.SetActive(false);
                    PanelTaskQuestToolTippDone.SetActive(!StartTaskQuestSeen);
                    SetTaskQuestShineFx(!StartTaskQuestSeen);
                    break;
                case TaskQuestController.CurrentQuestState.None:
                    PanelTaskQuestToolTippNew.SetActive(false);
                    PanelTaskQuestToolTippContinue.SetActive(false);
                    PanelTaskQuestToolTippDone.SetActive(false);
                    SetTaskQuestShineFx(false);
                    break;
            }
            StartCoroutine(MenuAnimationHandler.Instance.ShowFingerOnTaskQuestForFirstQuest());
        }
    }

    /// <summary>
    /// Does nothing when the effect object is missing. Turning the effect on activates it and
    /// starts its ParticleSystem only if it is not already playing, so repeated calls do not
    /// restart the particles.
    /// </summary>
    public void SetTaskQuestShineFx(bool setOn) {
        if (FxTaskQuestNewShine == null) { return; }
        FxTaskQuestNewShine.SetActive(setOn);
        if (!setOn) { return; }
        ParticleSystem ps = FxTaskQuestNewShine.GetComponent<ParticleSystem>();
        if (ps != null && !ps.isPlaying) {
            ps.Play();
        }
    }

    public void HideAnchorTopButtons() {
        MenuAnimationHandler.Instance.StartHideLowerTopButtons();
    }

    /// <summary>
    /// Hides all three quest tooltips but leaves the shine effect as it is.
    /// </summary>
    public void HideToolTipps() {
        PanelTaskQuestToolTippNew.SetActive(false);
        PanelTaskQuestToolTippContinue.SetActive(false);
        PanelTaskQuestToolTippDone.SetActive(false);
    }

    /// <summary>
    /// Uses the game atlas sprite when that atlas holds a sprite with the quest's icon name.
    /// Otherwise the name goes to the item atlas sprite without checking that it exists there, and
    /// the other sprite is hidden. The resize to 46 px wide, keeping the aspect ratio, is applied
    /// to the game atlas sprite in both cases.
    /// </summary>
    public void SetActualTaskQuestIconDependingOnAtlas() {
        string iconName = TaskQuestController.Instance.GetCurrentQuest().GetQuestIconName();
        if (TaskQuestIconGameAtlas.atlas.GetSprite(iconName) != null) {
            TaskQuestIconGameAtlas.spriteName = iconName;
            TaskQuestIconGameAtlas.gameObject.SetActive(true);
            TaskQuestIconItemAtlas.gameObject.SetActive(false);
        } else {
            TaskQuestIconItemAtlas.spriteName = iconName;
            TaskQuestIconItemAtlas.gameObject.SetActive(true);
            TaskQuestIconGameAtlas.gameObject.SetActive(false);
        }
        UIHelper.ResizeSpriteWhileKeepingAspectRatio(TaskQuestIconGameAtlas, 46, UIWidget.AspectRatioSource.BasedOnWidth);
    }

    /// <summary>
    /// Hides the menu buttons and the bottom bar and shows the mini-game backdrop.
    /// ShowCompleteGuiAfterBoostModeMiniGame reverses this by setting both bar alphas to 1 and
    /// hiding the backdrop.
    /// </summary>
    public void HideCompleteGuiForBoostModeMiniGame() {
        MenuAnimationHandler.Instance.HideAllMenuButtonsForFullscreenPanel();
        this.AnchorBottom.alpha = 0;
        this.AnchorBoostModeMiniGame.SetActive(true);
    }

    public void ShowCompleteGuiAfterBoostModeMiniGame() {
        this.AnchorTop.alpha = 1;
        this.AnchorBottom.alpha = 1;
        HideBoostModeMiniGameGui();
    }

    public void HideBoostModeMiniGameGui() {
        AnchorBoostModeMiniGame.SetActive(false);
    }

    /// <summary>
    /// Sets only the top bar alpha to 0; the rest is left to HideAllMenuButtonsForFullscreenPanel.
    /// ShowCompleteGuiAfterScreenShot restores both alphas and deactivates AnchorScreenShot.
    /// </summary>
    public void HideCompleteGuiForScreenShot() {
        this.AnchorTop.alpha = 0;
        MenuAnimationHandler.Instance.HideAllMenuButtonsForFullscreenPanel();
    }

    public void ShowCompleteGuiAfterScreenShot() {
        this.AnchorTop.alpha = 1;
        this.AnchorBottom.alpha = 1;
        AnchorScreenShot.SetActive(false);
    }

    /// <summary>
    /// Does nothing during a time breaker. Otherwise both bars get alpha 1 and the top buttons
    /// animate in. With the menu closed, the bottom buttons are first snapped invisible, so they
    /// stay hidden when fromTaskToGoButton skips their show animation. Before the AskHome tutorial
    /// checkpoint, the food, hygiene and fun buttons are dimmed to 0.5.
    /// </summary>
    public void ShowNormalGameScreenAfterFullScreen(bool fromTaskToGoButton = false) {
        if (!TimebreakerController.Instance.GetIsInTimebreaker()) {
            AnchorTop.alpha = 1;
            MenuAnimationHandler.Instance.StartShowTopButtons();

            if (fromTaskToGoButton) { HideAnchorTopButtons(); }
            AnchorBottom.alpha = 1;
            if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed) {
                StartCoroutine(MenuAnimationHandler.Instance.SetBottomButtonsToInvisible(0.0f));
                if (FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint < FirstThreeMinutesController.FirstThreeMinutesCheckpoint.AskHome) {
                    UIHelper.Instance.SetTransparencyAndColliderForWidget(FirstThreeMinutesGuiController.Instance.FoodButton, 0.5f, true);
                    UIHelper.Instance.SetTransparencyAndColliderForWidget(FirstThreeMinutesGuiController.Instance.HygineButton, 0.5f, true);
                    UIHelper.Instance.SetTransparencyAndColliderForWidget(FirstThreeMinutesGuiController.Instance.FunButton, 0.5f, true);
                }
                if(!fromTaskToGoButton) { 
                    MenuAnimationHandler.Instance.StartShowBottomButtons();
                }
            }
        }
    }

    /// <summary>
    /// The screenshot button and the multimedia open button follow the ShowScreenshotButton
    /// PlayerPrefs flag. While a recording is running (the stop button is active), the open sprite
    /// is hidden and the stop button's collider is enabled again. In either case the start,
    /// screenshot and close buttons of the expanded media menu are hidden.
    /// </summary>
    private void SetScreenshotVideoButton() {
        PanelScreenshotButton.SetActive(PlayerPrefs.GetInt("ShowScreenshotButton", 0) == 1);
        if (ScreenshotVideoGUIController.Instance.StopRecordButton.activeSelf) {
            ScreenshotVideoGUIController.Instance.MultimediaMenuOpenSprite.SetActive(false);
            ScreenshotVideoGUIController.Instance.StopRecordButton.collider.enabled = true;
        } else {
            ScreenshotVideoGUIController.Instance.MultimediaMenuOpenButton.SetActive(PlayerPrefs.GetInt("ShowScreenshotButton", 0) == 1);
            ScreenshotVideoGUIController.Instance.MultimediaMenuOpenSprite.SetActive(true);
        }
        ScreenshotVideoGUIController.Instance.StartRecordButton.SetActive(false);
        ScreenshotVideoGUIController.Instance.ScreenshotButton.SetActive(false);
        ScreenshotVideoGUIController.Instance.ScreenshotVideoCloseButton.SetActive(false);
    }

    /// <summary>
    /// Forces MenuState to Closed without animating the menu, and sets the level-up flag that
    /// blocks ShowTopInfoPanel and the tooltips until CloseLevelUpGuiPanel clears it.
    /// </summary>
    public void HideCompleteGuiForLevelUpAnimation() {
        MenuAnimationHandler.Instance.SetLowerTopButtonsToInvisible();
        MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.Closed;
        AnchorBottom.alpha = 0;
        prepareGuiForLevelUp = true;
    }

    /// <summary>
    /// A coroutine that must be started through StartCoroutine. It sets the level-up flag and
    /// refills vitality during a time breaker. For the free task system it closes an open menu
    /// instantly and sets the bottom bar alpha to 0 through an Invoke 0.5 s later. After waiting
    /// 0.5 s it shows the top bar but hides every quest, evolution, screenshot and tooltip element.
    /// </summary>
    public IEnumerator ShowTopInfoPanelWithoutButtons(bool freeTaskSystem = false) {
        prepareGuiForLevelUp = true;
        if (TimebreakerController.Instance.IsInTimebreaker) {
            TimebreakerController.Instance.RecoverVitalityForLevelUp();
        }
        if (freeTaskSystem && MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed) {
            MenuAnimationHandler.Instance.CloseMenuInstantly(true);
            Invoke("HideAnchorBottomAfterMenuCloseForLevelUp", 0.5f);
        }        
        yield return new WaitForSeconds(0.5f);
        this.AnchorTop.alpha = 1;
        StartCoroutine(MenuAnimationHandler.Instance.SetTopButtonsToInvisible(0.0f));
        MenuAnimationHandler.Instance.StartShowTopButtons();
        this.PanelTaskQuestButton.SetActive(false);
        this.PanelFreeTaskButton.SetActive(false);
        this.PanelEvolutionButton.SetActive(false);
        this.PanelTaskQuestToolTippNew.SetActive(false);
        this.PanelTaskQuestToolTippContinue.SetActive(false);
        this.PanelTaskQuestToolTippDone.SetActive(false);
        this.PanelScreenshotButton.SetActive(false);        
        HideToolTipps();
    }

    private void HideAnchorBottomAfterMenuCloseForLevelUp() {
        AnchorBottom.alpha = 0;
    }

    // FullScreenPanels
    private bool CheckStackForPanel(List<GameObject> stack, GameObject panel) {
        foreach (GameObject panelInStack in stack) {
            if (panelInStack.name.Contains(panel.name)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null with no side effects when a panel with a matching name is already stacked.
    /// Otherwise it hides any visible message, adds the panel under AnchorFullScreenPanels, and
    /// turns off gestures, the stage GUI, tooltips, menu buttons and the bottom bar. It then pushes
    /// the panel, activates it and, if asked, turns on the dark background.
    /// </summary>
    private GameObject CreateFullScreenPanel(GameObject prefab, bool showDarkBackground = true) {
        if (CheckStackForPanel(FullscreenPanelStack, prefab)) { return null; }

        // close every open message to avoid GUI leaks
        if (MessageAnimationController.Instance.IsVisible) {
            MessageAnimationController.Instance.StartAnimationToHideMessage();
        }

        GameObject panel = NGUIHelpers.AddFullscreenAtOwnPosition(AnchorFullScreenPanels, prefab);
        AnimationController.Instance.SetGestureAvailable(false);
        StageGui.Instance.ActivateStageGui(false);
        this.HideToolTipps();
        MenuAnimationHandler.Instance.HideAllMenuButtonsForFullscreenPanel();

        AnchorBottom.alpha = 0;

        FullscreenPanelStack.Add(panel);
        panel.SetActive(true);

        if (showDarkBackground) {
            DarkBackground.SetActive(true);
        }

        // Raised on every successful open, even when another full-screen panel is already below
        // this one.
        if (OnFullscreenPanelShown != null) { OnFullscreenPanelShown(true); }
        
        return panel;        
    }

    public void CloseFullScreenPanel(GameObject panel, bool showGUI = true, bool movePanelToBottom = false, bool fromTaskToGoButton = false, bool hideDarkBackground = true) {
        RemoveFullscreenPanel(panel, showGUI, movePanelToBottom, fromTaskToGoButton, hideDarkBackground);
    }

    /// <summary>
    /// Ignores panels that are not stacked. Panels whose name contains Shop, MinutesName,
    /// FreeCredits, SponsorPayOfferwall, GameOver or Dashboard are hidden through TweenShopWindow,
    /// and all others through TweenDialogWindow, so every stacked panel needs the matching
    /// component. Only the first matching entry is removed. Frog interactions come back outside the
    /// tutorial and time breaker even if other panels stay open, and hideDarkBackground applies
    /// whatever remains stacked.
    /// </summary>
    private void RemoveFullscreenPanel(GameObject panel, bool showGUI = true, bool movePanelToBottom = false, bool fromTaskToGoButton = false, bool hideDarkBackground = true) {
        if (FullscreenPanelStack.Contains(panel)) {
            for (int index = 0; index < FullscreenPanelStack.Count; index++) {
                if (FullscreenPanelStack[index].Equals(panel)) {
                    if(panel.name.Contains("Shop") || panel.name.Contains("MinutesName") || panel.name.Contains("FreeCredits") || panel.name.Contains("SponsorPayOfferwall") || panel.name.Contains("GameOver") || panel.name.Contains("Dashboard")) {
                        FullscreenPanelStack[index].GetComponent<TweenShopWindow>().HideShopPanels(showGUI);
                    } else {
                        FullscreenPanelStack[index].GetComponent<TweenDialogWindow>().HideAndRemoveDialogWindow(showGUI, movePanelToBottom, fromTaskToGoButton);
                    }
                    RemoveFromFullscreenPanelStack(index);
                    break;
                }
            }
            if (!FirstThreeMinutesController.Instance.IsInTutorial() && !TimebreakerController.Instance.IsInTimebreaker) {
                AnimationController.Instance.SetFrogInteractions(true);
            }
            if (hideDarkBackground) {
                DarkBackground.SetActive(false);
            }
            // Fires only when this close empties the stack; closing one of two stacked panels
            // raises nothing.
            if (FullscreenPanelStack.Count == 0 && OnFullscreenPanelShown != null) { OnFullscreenPanelShown(false); }
        }
    }

    /// <summary>
    /// For panels that already exist in the scene: an active panel is treated as already shown and
    /// skipped. It hides the same elements as CreateFullScreenPanel, but it does not close messages
    /// and does not raise OnFullscreenPanelShown.
    /// </summary>
    private void AddFullscreenPanelToStack(GameObject panel, bool showDarkBackground = true) {
        if (panel.activeSelf) { return; }
        
        AnimationController.Instance.SetGestureAvailable(false);
        StageGui.Instance.ActivateStageGui(false);
        this.HideToolTipps();
        MenuAnimationHandler.Instance.HideAllMenuButtonsForFullscreenPanel();

        AnchorBottom.alpha = 0;

        FullscreenPanelStack.Add(panel);
        panel.SetActive(true);

        if (showDarkBackground) {
            DarkBackground.SetActive(true);
        }
    }

    /// <summary>
    /// Used for the screenshot composing panel and the tutorial name panel. A panel with
    /// TweenDialogWindow is hidden through it, with optional animation; a panel without one is
    /// destroyed. Gestures come back only when showGUI is true, and frog interactions are not
    /// touched here.
    /// </summary>
    private void RemoveFullscreenPanelFromStack(GameObject panel, bool showGUI = true, bool movePanelToBottom = false, bool fromTaskToGoButton = false, bool hideDarkBackground = true, bool isAnimated = true) {
        if (FullscreenPanelStack.Contains(panel)) {
            for (int index = 0; index < FullscreenPanelStack.Count; index++) {
                if (FullscreenPanelStack[index] == panel) {
                    TweenDialogWindow twd = FullscreenPanelStack[index].GetComponent<TweenDialogWindow>();
                    if (twd) {
                        twd.HideDialogWindow(showGUI, movePanelToBottom, fromTaskToGoButton, isAnimated);
                    }else {
                        Destroy(panel);
                    }
                    RemoveFromFullscreenPanelStack(index);
                }
            }
            if(showGUI) {
                AnimationController.Instance.SetGestureAvailable(true);
            }
            if (hideDarkBackground) {
                DarkBackground.SetActive(false);
            }
            if (FullscreenPanelStack.Count == 0 && OnFullscreenPanelShown != null) { OnFullscreenPanelShown(false); }
        }
    }

    public void OpenAppExitPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Exit"), true);
    }

    /// <summary>
    /// Logs a warning instead of removing when the stack is empty. Callers pass an index found in
    /// the current list.
    /// </summary>
    private void RemoveFromFullscreenPanelStack(int index) {
        if (FullscreenPanelStack.Count > 0) {
            FullscreenPanelStack.RemoveAt(index);
        } else {
            DebugController.LogWarning("Fullscreen panel stack is empty");
        }
    }

    public void OpenEnableMicrophonePanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_EnableMicrophone"), true);
    }

    public void OpenReenableMicrophonePanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_ReenableMicrophone"), true);
    }


    public void OpenSkipEvolutionPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_SkipEvolution"), true);
    }

    public void OpenStartTaskQuestPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_TaskQuestStart"), true);
    }

    /// <summary>
    /// The dark background follows showGUI the other way round: closing with showGUI true keeps
    /// DarkBackground on, and closing with showGUI false hides it.
    /// </summary>
    public void CloseStartTaskQuestPanel(GameObject panel, bool showGUI, bool movePanelToBottom = false) {
        if (showGUI) {
            RemoveFullscreenPanel(panel, showGUI, movePanelToBottom, false, false); 
        } else {
            RemoveFullscreenPanel(panel, showGUI, movePanelToBottom, false, true);
        }
    }

    public void OpenTaskQuestPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_TaskQuest"), true);
    }

    /// <summary>
    /// The reverse of CloseStartTaskQuestPanel: showGUI true hides the dark background, which is
    /// the default, and false keeps it on.
    /// </summary>
    public void CloseTaskQuestPanel(GameObject panel, bool showGUI = true, bool movePanelToBottom = false, bool fromTaskToGoButton = false) {
        if (showGUI) {
            RemoveFullscreenPanel(panel, showGUI, movePanelToBottom, fromTaskToGoButton);
        }
        else {
            RemoveFullscreenPanel(panel, showGUI, movePanelToBottom, fromTaskToGoButton, false);
        }
    }

    public void OpenEndTaskQuestPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_TaskQuestEnd"), true);
    }

    /// <summary>
    /// Always hides the dark background. In the tutorial at the IconTourTaskQuest checkpoint the
    /// top buttons are shown again. Outside the tutorial with showGUI false, the top bar returns
    /// without quest buttons through ShowTopInfoPanelWithoutButtons, which also sets the level-up
    /// flag.
    /// </summary>
    public void CloseEndTaskQuestPanel(GameObject panel, bool showGUI, bool movePanelToBottom = false) {
        RemoveFullscreenPanel(panel, showGUI, movePanelToBottom, false, true);
        if(FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint == FirstThreeMinutesController.FirstThreeMinutesCheckpoint.IconTourTaskQuest) {
            MenuAnimationHandler.Instance.StartShowTopButtons();
        }
        if (!FirstThreeMinutesController.Instance.IsInTutorial() && showGUI == false) {
            StartCoroutine(ShowTopInfoPanelWithoutButtons());
        }
    }

    public void OpenLocalOfferPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_LocalOffer"), true);
    }

    public void OpenAchievementPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Achievements"), true);
    }

    public void OpenCrownCompletedPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_CrownCompleted"), true);
    }

    public void OpenFreeCreditsPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_FreeCredits"), true);
    }

    public void OpenFreeCreditsInviteFriendsPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_InviteFriends"), true);
    }

    public void OpenSponsorPayOfferwallPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_SponsorPayOfferwall"), true);
    }

    /// <summary>
    /// The social and road-map views share the Panel_Dashboard_V2 prefab; dashboardView is written
    /// first, and GetDashboardViewToOpen returns it afterwards. Dashboard panels open without the
    /// dark background.
    /// </summary>
    public void OpenDashboardSocialGUI() {
        dashboardView = Enums.DashboardView.Social;
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Dashboard_V2"), false);        
    }

    /// <summary>
    /// The banner coroutine is started by its string name, so it must keep the name ShowAdBanner
    /// and can only be stopped by that name.
    /// </summary>
    public void OpenStageManagerPanel() {
        dashboardView = Enums.DashboardView.RoadMap;
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Dashboard_V2"), false);
        StartCoroutine("ShowAdBanner");

    }    

    /// <summary>
    /// Restores both bar alphas after closing. With goToStage, the top and lower top buttons are
    /// then snapped invisible.
    /// </summary>
    public void CloseStageManagerPanel(GameObject panel, bool showGUI = true, bool goToStage = false) {
        RemoveFullscreenPanel(panel, showGUI, false, false);
        AnchorTop.alpha = 1;
        AnchorBottom.alpha = 1;
        if (goToStage) {
            StartCoroutine(MenuAnimationHandler.Instance.SetTopButtonsToInvisible(0.0f));
            MenuAnimationHandler.Instance.SetLowerTopButtonsToInvisible();
        }
    }

    /// <summary>
    /// After one second, hides the bottom banner, and shows the top banner only if the ad settings
    /// enable it for the dashboard.
    /// </summary>
    private IEnumerator ShowAdBanner() {
        yield return new WaitForSeconds(1.0f);
        GoogleMobileAdsController.Instance.BannerViewBottom.Hide();
        if (LaunchController.Instance.Ads.ShowDashboardTopBanner) {
            GoogleMobileAdsController.Instance.BannerViewTop.Show();
        }
    }
    
    /// <summary>
    /// The three shop openers reuse Panel_Shop and differ only in shopCategory; the coin and karma
    /// openers also hide the bottom banner first. While a shop is stacked, another open is rejected
    /// by the name check, but shopCategory has already been overwritten by then.
    /// </summary>
    public void OpenSpecialPackageShop() {
        shopCategory = Enums.IABCategory.Special;
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Shop"), true);
    }

    public void OpenCoinManagerPanel() {
        GoogleMobileAdsController.Instance.BannerViewBottom.Hide();
        shopCategory = Enums.IABCategory.Coinpack;
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Shop"), true);
    }

    public void OpenKarmaManagerPanel() {
        GoogleMobileAdsController.Instance.BannerViewBottom.Hide();
        shopCategory = Enums.IABCategory.Diamondpack;
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Shop"), true);
    }

    public void OpenFacebookScreenShotPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_FacebookScreenShot"), true);
        AnchorScreenShot.SetActive(false);
    }

    public void OpenScreenshotSharePanel() {
        AnchorScreenShot.SetActive(false);
        CreateFullScreenPanel(GetPrefabFromResources("Panel_ScreenshotShare"), true);
    }

    public void OpenScreenshotComposingPanel(bool showDarkBackground = true) {
        AnchorScreenShot.SetActive(false);
        CreateFullScreenPanel(GetPrefabFromResources("Panel_ScreenshotComposing"), showDarkBackground);
    }

    /// <summary>
    /// Goes through RemoveFullscreenPanelFromStack, so the panel is hidden by TweenDialogWindow or
    /// destroyed, and frog interactions are not turned back on here.
    /// </summary>
    public void CloseScreenshotComposingPanel(GameObject panel) {
        RemoveFullscreenPanelFromStack(panel);
    }

    /// <summary>
    /// Sets both bar alphas to 1 before removing the panel, and passes showGUI true to the panel's
    /// hide component.
    /// </summary>
    public void CloseScreenShotPanel(GameObject panel) {
        AnchorTop.alpha = 1;
        AnchorBottom.alpha = 1;
        RemoveFullscreenPanel(panel, true, false, false);
    }

    public void OpenFacebookLoginPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_FacebookLogin"), true);
    }

    /// <summary>
    /// Opens only while no full-screen panel is stacked. That also makes CreateFullScreenPanel
    /// return a panel rather than null before its DashBoard component is used to start the level-up
    /// animation. Feedback panels do not block it.
    /// </summary>
    public void OpenRoadMapPanel() {
        if (FullscreenPanelStack.Count != 0) { return; }
        dashboardView = Enums.DashboardView.RoadMap;
        GameObject panel = CreateFullScreenPanel(GetPrefabFromResources("Panel_Dashboard_V2"), false);
        DashBoard dashBoard = panel.GetComponent<DashBoard>();
        dashBoard.PlayLevelUpAnimation();
    }

    public void OpenLevelUpGuiPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_LevelUp"), true);
    }

    /// <summary>
    /// Clears the level-up flag first. Outside the tutorial, goToInventory true closes with showGUI
    /// true and fromTaskToGoButton true; otherwise showGUI is passed through. In the tutorial, up
    /// to the AskHome checkpoint, the level, coin, karma and free-credits buttons are re-enabled
    /// and shown before the panel closes.
    /// </summary>
    public void CloseLevelUpGuiPanel(GameObject panel, bool goToInventory = false, bool showGUI = true) {
        prepareGuiForLevelUp = false;
        if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
            if (goToInventory) {
                RemoveFullscreenPanel(panel, goToInventory, false, true);
            } else {
                RemoveFullscreenPanel(panel, showGUI,false, false, true);
            }
        } else {
            if (FirstThreeMinutesController.Instance.CurrentCheckPoint <= FirstThreeMinutesController.FirstThreeMinutesCheckpoint.AskHome) {
                PanelLevelButton.SetActive(true);
                PanelCoinButton.SetActive(true);
                PanelKarmaButton.SetActive(true);
                FreeCreditsButton.SetActive(true);
                MenuAnimationHandler.Instance.StartShowTopButtons();
            }
            RemoveFullscreenPanel(panel, showGUI, false, false, true);
        }

        // first time offer
        if (LevelController.Instance.GetCurrentLevel() == 5 && IABController.Instance.IsOwningPackage("hifrog.special.freshman") == false) {
            Invoke("CreateFirstTimeUserPromo", 2.0f);
            Analytics.LogEvent("FirstTimeUserOffer", "Show");
        }
    }

    /// <summary>
    /// Creates the local promotion every time, but opens its panel only if CanShowFullScreenPanel
    /// passes at that moment.
    /// </summary>
    private void CreateFirstTimeUserPromo() {
        PromotionController.Instance.CreateLocalPromotion(GameEventType.Promo_Local_Freshman);
        // First time offer
        if (CanShowFullScreenPanel()) {
            OpenLocalOfferPanel();
        }
    }

    public void OpenCompensationPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Compensation"), true);
    }

    public void CloseCompensationPanel(GameObject panel) {
        RemoveFullscreenPanel(panel, false, false, false, true);
    }

    public void OpenChangeLogPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_ChangeLog"), true);
    }

    public void OpenPromoPanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_Promo"), true);
    }

    public void OpenFirstThreeMinutesNamePanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_FirstThreeMinutesName"), false);
    }

    public void CloseFirstThreeMinutesNamePanel(GameObject panel) {
        RemoveFullscreenPanelFromStack(panel);
    }

    // App Rating
    public void OpenAskForReview() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_AppRating"), true);
    }

    // Version Control
    public void OpenForceUpdate() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_ForceUpdate"), true);
    }

    public void OpenShowUpdate() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_ShowUpdate"), true);
    }

    public void OpenMinigamePause() {
        MiniGameGui.Instance.CloseMiniGamePlayGui();
        CreateFullScreenPanel(GetPrefabFromResources("Minigame_Pause"), true);
    }

    public void CloseMinigamePause(GameObject panel) {
        RemoveFullscreenPanel(panel, false, false, false, true);
    }

    public void OpenMinigameGameOver() {
        MiniGameGui.Instance.CloseMiniGamePlayGui();
        CreateFullScreenPanel(GetPrefabFromResources("Minigame_GameOver"), false);
    }

    public void CloseMinigameGameOver(GameObject panel, bool showGUI) {
        RemoveFullscreenPanel(panel, showGUI, false, false, true);
    }

    public void OpenMiniGameWheelOfFortune() {
        CreateFullScreenPanel(PanelMiniGameWheelOfFortune, true);
    }

    public void CloseMiniGameWheelOfFortune(GameObject panel) {
        RemoveFullscreenPanel(panel, false, false, false, true);
    }

    // Level-Panel

    public void OpenNeedUpgradePanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_NeedUpgrade"), true);
    }
    
    public void OpenSkipNeedUpgradePanel() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_SkipNeedUpgrade"), true);
    }

    /// <summary>
    /// A coroutine that forces MenuState to Closed and shows both bars, then refreshes the quest
    /// slot after 0.5 s. The refresh runs only if the quest button was already active, so a free
    /// task button showing at that point is left as it is.
    /// </summary>
    public IEnumerator ShowMenuAndCheckTaskQuestSpriteAfterPlayingToy() {
        MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.Closed;
        AnchorTop.alpha = 1;
        MenuAnimationHandler.Instance.StartShowTopButtons();
        AnchorBottom.alpha = 1;
        MenuAnimationHandler.Instance.StartShowBottomButtons();
        yield return new WaitForSeconds(0.5f);      
        
        if (!FirstThreeMinutesController.Instance.IsInTutorial() && PanelTaskQuestButton.activeSelf) {
            if (TaskQuestController.Instance.HasActiveQuest()) {
                PanelFreeTaskButton.SetActive(false);
                PanelTaskQuestButton.SetActive(true);
                SetActualTaskQuestIconDependingOnAtlas();
            } else {
                PanelTaskQuestButton.SetActive(false);
                PanelFreeTaskButton.SetActive(true);
                TaskQuestController.Instance.SetFreeTaskLabel();
            }
        }        
    }

    public void OpenBoostModeStart() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_BoostModusStart"), true);
    }

    public void CloseBoostModeStart(GameObject panel) {
        RemoveFullscreenPanel(panel, false, false, false, true);
    }


    // FeedbackPanels
    private void CreateFeedbackPanel(GameObject prefab) {
        // Uses the same name-based duplicate check as full-screen panels. A feedback panel always
        // turns on DarkBackground, hides the speech bubble and turns off frog interactions, but it
        // leaves the anchor bars and menu buttons as they are. The created panel is not returned
        // to the caller.
        if (CheckStackForPanel(FeedbackPanelStack, prefab)) { return; }

        GameObject panel = NGUIHelpers.AddFeedbackAtOwnPosition(AnchorFullScreenPanels, prefab);
        BubbleFeedbackAnimationController.Instance.HideBubble();
        AnimationController.Instance.SetFrogInteractions(false);

        FeedbackPanelStack.Add(panel);
        panel.SetActive(true);

        DarkBackground.SetActive(true);

        if (OnFeedbackPanelShown != null) { OnFeedbackPanelShown(true); }
    }

    /// <summary>
    /// Each stacked panel needs a TweenPopupWindow, which scales it out and removes it. When the
    /// panel was stacked, DarkBackground is turned off even if other feedback or full-screen panels
    /// remain. With reenableGestures false, frog interactions stay off.
    /// </summary>
    private void RemoveFeedbackPanel(GameObject panel, bool reenableGestures = true) {
        if (FeedbackPanelStack.Contains(panel)) {
            for (int stackIndex = 0; stackIndex < FeedbackPanelStack.Count; stackIndex++) {
                if (FeedbackPanelStack[stackIndex] == panel) {                    
                    FeedbackPanelStack[stackIndex].GetComponent<TweenPopupWindow>().ScaleDialogToInvisibleAndRemove();
                    RemoveFromFeedbackPanelStack(stackIndex);                    
                }
            }
            if (reenableGestures && !FirstThreeMinutesController.Instance.IsInTutorial() && !TimebreakerController.Instance.IsInTimebreaker) {
                AnimationController.Instance.SetFrogInteractions(true);
            }
            DarkBackground.SetActive(false);
        }
        // Raised on every call, even for a panel that was not stacked. The argument is true while
        // feedback panels remain; closing one of two, for example, reports true.
        if (OnFeedbackPanelShown != null) { if (FeedbackPanelStack.Count > 0) { OnFeedbackPanelShown(true); } else { OnFeedbackPanelShown(false); } }
    }

    private void RemoveFromFeedbackPanelStack(int index) {
        if (FeedbackPanelStack.Count > 0) {
            FeedbackPanelStack.RemoveAt(index);
        } else {
            DebugController.LogWarning("Feedback panel stack is empty");
        }
    }

    public void CloseFeedbackPanel(GameObject feedbackPanel, bool reenableGestures = true) {
        RemoveFeedbackPanel(feedbackPanel, reenableGestures);
    }

    public void OpenReenablePotionPotion() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_ReenablePotion"));
    }

    public void OpenSecondChancePanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_SecondChance"));
    }

    public void OpenAskSkipTaskPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_TaskSkip"));
    }

    public void OpenNameInputPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_FrogName"));
    }

    /// <summary>
    /// In the tutorial, the screenshot and quest buttons are hidden again after closing. During a
    /// time breaker, the bars are restored through ClosePanelAndGoBackToTimebreakerGui.
    /// </summary>
    public void CloseNameInputPanel(GameObject panel) {
        RemoveFeedbackPanel(panel);
        if (FirstThreeMinutesController.Instance.IsInTutorial()) {
            this.PanelScreenshotButton.SetActive(false);
            this.PanelTaskQuestButton.SetActive(false);
        }
        if (TimebreakerController.Instance.IsInTimebreaker) {
            ClosePanelAndGoBackToTimebreakerGui();
        }
    }

    public void OpenNotEnoughCoinsPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_NotEnoughCoins"));
    }

    public void OpenFirstThreeMinutesTimebreaker() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_FirstThreeMinutesTimebreaker"));
    }

    public void OpenFirstThreeMinutesTimebreakerKarma() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_FirstThreeMinutesTimebreakerKarma"));
    }

    public void OpenNotEnoughKarmaPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_NotEnoughKarma"));
    }

    /// <summary>
    /// During a toy session, the toy play panel reopens unless goToKarmaManager is true.
    /// </summary>
    public void CloseNotEnoughKarmaPanel(GameObject panel, bool goToKarmaManager) {
        RemoveFeedbackPanel(panel, true);
        if (ToyController.Instance.PlayingWithToySession && !goToKarmaManager) {
            ToyGUIController.Instance.OpenToyPlayPanel();
        }
    }

    // custom
    public void OpenSkipToyPanel() {
        CreateFeedbackPanel(PanelSkipToy);
    }

    // custom
    public void OpenBreakToyPanel() {
        CreateFeedbackPanel(PanelCancelToy);
    }


    public void OpenNotConnectedFeedbackPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_FacebookNotConnected"));
    }

    public void OpenFreeTaskWaitingPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_DailyTaskWaiting"));
    }

    /// <summary>
    /// Switches to the time-breaker camera only when the sleep state is Exhausted; other states
    /// leave the camera as it is.
    /// </summary>
    public void OpenTimebreakerPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_Timebreaker"));

        if (SleepController.Instance.GetCurrentSleepState() == SleepController.SleepState.Exhausted) {
            MenuCamera.Instance.SetCameraMode(MenuCamera.CameraMode.Timebreaker);
        }
    }
    
    /// <summary>
    /// Locks buttons for 1 s and fills the quest slot with the same priority as
    /// ShowAnchorTopButtons. It does not need a visible top bar, and it turns the evolution button
    /// off explicitly in the other two branches.
    /// </summary>
    public void SetGuiForEvolution() {
        LockButtons(1.0f);
        if (LevelController.Instance.InEvolution()) {
            PanelEvolutionButton.SetActive(true);
            PanelFreeTaskButton.SetActive(false);
            PanelTaskQuestButton.SetActive(false);
        } else if (TaskQuestController.Instance.HasActiveQuest()) {
            PanelEvolutionButton.SetActive(false);
            PanelFreeTaskButton.SetActive(false);
            PanelTaskQuestButton.SetActive(true);
            SetActualTaskQuestIconDependingOnAtlas();
        } else {
            PanelEvolutionButton.SetActive(false);
            PanelTaskQuestButton.SetActive(false);
            PanelFreeTaskButton.SetActive(true);
            TaskQuestController.Instance.SetFreeTaskLabel();
        }
    }
        
    /// <summary>
    /// Hides every extra on the top bar. The two LockButtons calls do not add up: the second
    /// overwrites the length and restarts the timer, so the lock runs 0.5 s from here. When the
    /// frog is awake, SetGuiForTimeBreakerAfterInvoke runs 0.5 s later and locks again for 0.5 s,
    /// which keeps the buttons locked about 1 s, possibly with a brief unlock in between. When
    /// sleeping, the bottom buttons hide and the time-breaker UI is shown at once.
    /// </summary>
    public void SetGuiForTimeBreaker() {
        LockButtons(1.0f);
        PanelTaskQuestButton.SetActive(false);
        PanelFreeTaskButton.SetActive(false);
        PanelTaskQuestToolTippDone.SetActive(false);
        PanelTaskQuestToolTippNew.SetActive(false);
        PanelTaskQuestToolTippContinue.SetActive(false);
        PanelScreenshotButton.SetActive(false);
        PanelPromoButton.SetActive(false);
        PanelAchievementsButton.SetActive(false);
        PanelEvolutionButton.SetActive(false);

        LockButtons(0.5f);
        if (!SleepController.Instance.IsSleeping) {
            Invoke("SetGuiForTimeBreakerAfterInvoke", 0.5f);
        } else {
            MenuAnimationHandler.Instance.StartHideBottomButtons();
            TimebreakerUI.Instance.ShowTimebreakerUI(0.5f);
        }
    }

    /// <summary>
    /// Runs through Invoke by name. It locks again, hides the lower top row and deactivates the
    /// bottom buttons for the time breaker.
    /// </summary>
    private void SetGuiForTimeBreakerAfterInvoke() {
        LockButtons(0.5f);
        MenuAnimationHandler.Instance.StartHideLowerTopButtons();
        MenuAnimationHandler.Instance.DeactivateBottomButtonsForTimebreaker();
    }

    /// <summary>
    /// Sets MenuState to TimebreakerOpen directly, without an animation, then hides the bottom
    /// buttons.
    /// </summary>
    private void CloseNeedPanelsForTimeBreaker() {
        MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.TimebreakerOpen;
        MenuAnimationHandler.Instance.StartHideBottomButtons();
    }

    /// <summary>
    /// Sets both bar alphas to 1 and animates in the top and bottom buttons; CloseNameInputPanel
    /// uses it during a time breaker.
    /// </summary>
    public void ClosePanelAndGoBackToTimebreakerGui() {
        this.AnchorTop.alpha = 1;
        this.AnchorBottom.alpha = 1;
        MenuAnimationHandler.Instance.StartShowTopButtons();
        MenuAnimationHandler.Instance.StartShowBottomButtons();
    }

    // End TimeBreaker Mode
    public void ResetGuiAfterTimeBreaker() {
        // Outside the tutorial, closes the time-breaker UI and shows the bottom buttons; inside
        // it, the bottom buttons are shown through the tutorial variant. The camera returns to
        // game mode in both cases.
        if (!FirstThreeMinutesController.Instance.IsInTutorial()) {
            TimebreakerUI.Instance.CloseTimebreakerUI();            
            MenuAnimationHandler.Instance.StartShowBottomButtons();           
        } else {
            MenuAnimationHandler.Instance.StartShowBottomButtonsAfterTimebreakerInTutorial(false);
        }
        MenuCamera.Instance.SetCameraMode(MenuCamera.CameraMode.Game);
    }

    public void OpenTimebreakerVideoSkipPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_TimebreakerVideoSkip"));        
    }

    public void OpenIabFeedbackGui() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_IABFeedback"));
    }

    /// <summary>
    /// Locks buttons for the same delay the panel waits, so nothing can be tapped before it
    /// appears. With the default of 0, the lock lasts only until the next FixedUpdate that sees any
    /// elapsed time. The delayed open finds its method by string name.
    /// </summary>
    public void OpenEnableGpsPanel(float delay = 0) {
        LockButtons(delay);
        Invoke("OpenEnableGpsPanelDelayed", delay);
    }

    private void OpenEnableGpsPanelDelayed() {
        CreateFullScreenPanel(GetPrefabFromResources("Panel_EnableGPS"), true);
    }

    public void OpenPotionFeedbackPanel() {
        CreateFeedbackPanel(GetPrefabFromResources("Panel_OverridePotion"));
    }

    public void OpenMaxLevelFeedbackPanel() {
        // Unlike the other feedback panels, this one also sets the bottom bar alpha to 0, and
        // closing it through CloseFeedbackPanel does not restore that alpha.
        CreateFeedbackPanel(GetPrefabFromResources("Panel_MaxLevel"));
        AnchorBottom.alpha = 0;
    }

    // Quit Game (SplashScreen/BotComScreens)

    /* fadeout with dark panel */
    public void QuitApplication() {
        // Stops any running transparent-overlay fade so that only one coroutine drives
        // DarkOverlay.alpha, then fades to black and quits.
        if (fadeTransparentOverlayTask != null && fadeTransparentOverlayTask.Running) {
            fadeTransparentOverlayTask.Stop();
        }
        StartCoroutine(FadeInDarkOverlayAndExitApp());        
    }

    /// <summary>
    /// Each step moves alpha a quarter of the way to 0, once every 0.033 s. From 1, alpha falls
    /// below 0.005 after 19 steps (0.75^19 ≈ 0.004), about 0.63 s, and then the overlay is
    /// deactivated. This fade is not tracked by fadeTransparentOverlayTask.
    /// </summary>
    private IEnumerator FadeOutDarkOverlay() {
        while (DarkOverlay != null && DarkOverlay.alpha > 0.005f) {
            DarkOverlay.alpha = Mathf.Lerp(DarkOverlay.alpha, 0.0f, (0.25f));
            yield return new WaitForSeconds(0.033f);
        }
        if(DarkOverlay != null) {
            DarkOverlay.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// From alpha 0, alpha passes 0.995 after 19 steps, about 0.63 s, and then Application.Quit is
    /// called. With no DarkOverlay the loop is skipped and the app quits at once. Application.Quit
    /// has no effect inside the editor.
    /// </summary>
    private IEnumerator FadeInDarkOverlayAndExitApp() {
        if (DarkOverlay != null) {
            DarkOverlay.gameObject.SetActive(true);
        }
        while (DarkOverlay != null && DarkOverlay.alpha <= 0.995f) {
            DarkOverlay.alpha = Mathf.Lerp(DarkOverlay.alpha, 1.0f, (0.25f));
            yield return new WaitForSeconds(0.033f);
        }
        Application.Quit();        
    }

    /// <summary>
    /// Replaces any running fade with a new TaskManagerTask; the handle is kept so that the next
    /// fade or QuitApplication can stop it.
    /// </summary>
    public void FadeInTransparentOverlay(float transparency) {
        if (fadeTransparentOverlayTask != null && fadeTransparentOverlayTask.Running) {
            fadeTransparentOverlayTask.Stop();
        }
        fadeTransparentOverlayTask = new TaskManagerTask(ExecuteFadeInTransparentOverlay(transparency));
    }

    public void FadeOutTransparentOverlay() {
        if (fadeTransparentOverlayTask != null && fadeTransparentOverlayTask.Running) {
            fadeTransparentOverlayTask.Stop();
        }
        fadeTransparentOverlayTask = new TaskManagerTask(ExecuteFadeOutTransparentOverlay());
    }

    /// <summary>
    /// Lerps toward 1.0, not toward transparency, and stops on the first step that passes it, so
    /// alpha ends above the target. For transparency 0.5 starting from 0, the steps give 0.25,
    /// 0.4375 and 0.578, and the fade stops at about 0.58. If alpha already exceeds transparency,
    /// the overlay is only activated.
    /// </summary>
    private IEnumerator ExecuteFadeInTransparentOverlay(float transparency) {
        if (DarkOverlay != null) {
            DarkOverlay.gameObject.SetActive(true);
        }
        while (DarkOverlay != null && DarkOverlay.alpha <= transparency) {
            DarkOverlay.alpha = Mathf.Lerp(DarkOverlay.alpha, 1.0f, (0.25f));
            yield return new WaitForSeconds(0.033f);
        }
    }

    /// <summary>
    /// Activates the overlay before the loop, then deactivates it once alpha drops to 0.005 or
    /// below, the same stopping point as FadeOutDarkOverlay.
    /// </summary>
    private IEnumerator ExecuteFadeOutTransparentOverlay() {
        if (DarkOverlay != null) {
            DarkOverlay.gameObject.SetActive(true);
        }
        while (DarkOverlay != null && DarkOverlay.alpha > 0.005f) {
            DarkOverlay.alpha = Mathf.Lerp(DarkOverlay.alpha, 0.0f, (0.25f));
            yield return new WaitForSeconds(0.033f);
        }
        if (DarkOverlay != null) {
            DarkOverlay.gameObject.SetActive(false);
        }
    }

    #region GUI Helper
    public bool BottomButtonsAreAvailable() {
        // Any nonzero alpha counts as available, including values in the middle of a fade.
        return AnchorBottom.alpha > 0;
    }

    public bool IsGuiPreparedForLevelUp() {
        return prepareGuiForLevelUp;
    }

    public bool IsAnyPanelOpen() {
        // A panel counts as open from its creation until its close call removes it from the list,
        // not until its hide animation ends.
        return (FeedbackPanelStack.Count > 0 || FullscreenPanelStack.Count > 0);
    }

    /// <summary>
    /// Returns the oldest full-screen panel (index 0, the first pushed), otherwise the oldest
    /// feedback panel, or null when both stacks are empty.
    /// </summary>
    public GameObject GetFirstFullScreenPanelFromStack() {
        if (FullscreenPanelStack.Count > 0) {
            return FullscreenPanelStack[0];
        }
        if (FeedbackPanelStack.Count > 0) {
            return FeedbackPanelStack[0];
        }
        return null;
    }

    public bool IsDraging {
        get; set;
    }

    /// <summary>
    /// Checks only the oldest full-screen panel for a component of panelView's runtime type.
    /// Feedback panels and full-screen panels stacked later are not considered.
    /// </summary>
    public bool IsPanelCurrentlyActive(GUIPanelView panelView) {
        if (FullscreenPanelStack.Count > 0 && FullscreenPanelStack[0].GetComponent(panelView.GetType()) != null) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only during a timed lock; LockButtonsManual leaves it false.
    /// </summary>
    public bool ButtonsAreLocked() {
        return buttonsLocked;
    }

    /// <summary>
    /// Read by ShowTopInfoPanel and SetTaskQuestToolTipp, which do nothing while it is true.
    /// </summary>
    public bool WheelOfFortuneIsActive {
        get { return wheelOfFortuneIsActive; }
        set { wheelOfFortuneIsActive = value; }
    }
    #endregion
}
