/*
 * Runs a boost-mode charge challenge: a coroutine waits until no tutorial, panel, other mini game
 * or menu animation is active, hides the GUI, starts the frog's superboost animation and moves the
 * camera into place. A fill bar then reports fill amounts, which are mapped to six steps; each
 * step change zooms the camera field of view, spawns or restarts particle effects and lets Update
 * blend the animator's superboost index toward the step. The first tap that is not a miss starts
 * the separate timer through a static event. The game ends either when that timer stops or when
 * the top step is reached. GameOver then plays a victory dance, and 2.5 seconds later grants bonus
 * boost time scaled by the step reached and restores camera, GUI and frog interactions.
 */
using UnityEngine;
using System.Collections;

public class BonusBoostModeMiniGameCharge : MonoBehaviour {

    // Events

    public delegate void BonusBoostMiniGameChargedStepReachedAction(int step, bool isIncreased);
    /// <summary>
    /// Raised on each change of step, before the effects are applied, with whether the step went
    /// up.
    /// </summary>
    public static event BonusBoostMiniGameChargedStepReachedAction OnBonusBoostMiniGameChargedStepReached;

    public delegate void BonusBoostMiniGameStartTimerAction();
    /// <summary>
    /// Raised once per challenge on the first tap that is not a miss; the timer component
    /// subscribes to it and begins counting down.
    /// </summary>
    public static event BonusBoostMiniGameStartTimerAction OnBonusBoostMiniGameStartTimer;

    // Members

    public static BonusBoostModeMiniGameCharge Instance = null;

    /*
     * Sound
     */
    public string AudioChallengeStart = "KingFrogBoostModeChallengeStart01";
    public string AudioBonusBoostWith5Minutes = "KingFrogBoostModeTimebreaker01";

    /// <summary>
    /// Speed factor for the animator blend in Update; multiplied by frame time it gives the
    /// fraction moved per frame, e.g. 2.5 at 60 frames per second is about 0.04.
    /// </summary>
    [Range(0.0f, 5.0f)]
    public float BlendSpeed = 2.5f;
    /// <summary>
    /// Guards GameOver so the end sequence runs once per challenge, even if both the timer stop and
    /// the top step trigger it.
    /// </summary>
    private bool isGameOver = false;
    private bool showTutorial = false;
    /// <summary>
    /// Last step derived from the fill amount, 0 to 5; read by Update, the bonus grant and the end
    /// sound.
    /// </summary>
    private int currentStep = 0;
    /// <summary>
    /// Kept for ExitMiniGame, which marks the tutorial as seen only above half fill.
    /// </summary>
    private float currentFillAmount;
    /// <summary>
    /// True between the first tap that is not a miss and game over; gates the animator blend and
    /// keeps later taps from raising the start event again.
    /// </summary>
    private bool isStarted;

    // Effect GO's
    private GameObject chargeEffectJump;
    private GameObject chargeEffectStep;
    private GameObject chargeEffect1;
    private GameObject chargeEffect2;
    private GameObject chargeEffect3;
    private GameObject chargeEffect4;
    /// <summary>
    /// One slot per effect instance: 0 to 4 for the step effects and 5 for the jump effect at the
    /// top step; slots are reused while the object still exists.
    /// </summary>
    private GameObject[] runningEffects;

    #region cam tweening

    private Camera mainCamera;
    /// <summary>
    /// Receives the same field of view as the main camera in ChangeView, so both stay in sync.
    /// </summary>
    private Camera backgroundCamera;

    #endregion
    #region Monobehaviour Callbacks

    private void Awake()
    {
        Instance = this;
        chargeEffect1 = Resources.Load("Prefabs/BoostMode/BoostmodeChallengeAnimation_01_fx") as GameObject;
        chargeEffect2 = Resources.Load("Prefabs/BoostMode/BoostmodeChallengeAnimation_02_fx") as GameObject;
        chargeEffect3 = Resources.Load("Prefabs/BoostMode/BoostmodeChallengeAnimation_03_fx") as GameObject;
        chargeEffect4 = Resources.Load("Prefabs/BoostMode/BoostmodeChallengeAnimation_04_fx") as GameObject;
        chargeEffectJump = Resources.Load("Prefabs/BoostMode/BoostmodeChallengeAnimation_Jump_fx") as GameObject;
        chargeEffectStep = Resources.Load("Prefabs/BoostMode/BoostmodeChallengeAnimation_NextStep_fx") as GameObject;
        // Six slots match the six effect indexes used in ApplyStep; DisableAllButOneEffects uses 6
        // as an index that matches none of them.
        runningEffects = new GameObject[6];

        mainCamera = Camera.main;
        // Expects an object tagged BackgroundCamera to exist when this component wakes.
        backgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
    }

    /// <summary>
    /// Lets the intro be started from the component's inspector context menu as well as from code.
    /// </summary>
    [ContextMenu("StartGame")]
    public void StartIntro()
    {
        StartCoroutine(InitBonusBoostMiniGame());
    }

    private void OnEnable ()
    {
        // Each subscription is paired with a removal in OnDisable, so a disabled component no
        // longer reacts to the fill bar, taps or the timer stop.
        BonusBoostMiniGameChargeFillBar.OnBonusBoostMiniGameChargeFillAmountChanged += OnBonusBoostMiniGameChargeFillAmountChanged;
        BonusBoostMiniGameChargeTapTrigger.OnBonusBoostMiniGameTapTriggeredHit += StartTimer;
        BonusBoostModeMiniGameTime.OnBonusBoostMiniGameStop += GameOver;
    }

    private void OnDisable ()
    {
        BonusBoostMiniGameChargeFillBar.OnBonusBoostMiniGameChargeFillAmountChanged -= OnBonusBoostMiniGameChargeFillAmountChanged;
        BonusBoostMiniGameChargeTapTrigger.OnBonusBoostMiniGameTapTriggeredHit -= StartTimer;
        BonusBoostModeMiniGameTime.OnBonusBoostMiniGameStop -= GameOver;
    }

    /// <summary>
    /// Maps a fill amount to a step by fixed thresholds: below 0.3 is step 0, from 0.3, 0.55, 0.75
    /// and 0.9 steps 1 to 4 begin, and above 0.99 is step 5; e.g. 0.6 gives step 2. Any amount no
    /// branch matches keeps the initial 0.
    /// </summary>
    private void OnBonusBoostMiniGameChargeFillAmountChanged(float fillAmount)
    {
        currentFillAmount = fillAmount;
        int step = 0;
        if (fillAmount >= 0.0f && fillAmount < 0.3f)
        {
            step = 0;
        }
        else if (fillAmount >= 0.3f && fillAmount < 0.55f)
        {
            step = 1;
        }
        else if (fillAmount >= 0.55f && fillAmount < 0.75f)
        {
            step = 2;
        }
        else if (fillAmount >= 0.75f && fillAmount < 0.90f)
        {
            step = 3;
        }
        else if (fillAmount >= 0.90f && fillAmount < 0.99f)
        {
            step = 4;
        }
        else if (fillAmount > 0.99f) //100%
        {
            step = 5;
        }
        // Nothing happens while the amount stays in the same band, so events, effects and camera
        // tweens fire only on band changes.
        if (step != currentStep)
        {
            bool increased = currentStep < step;
            currentStep = step;
            if (OnBonusBoostMiniGameChargedStepReached != null)
                OnBonusBoostMiniGameChargedStepReached(currentStep, increased);
            ApplyStep(currentStep, increased);

            // Reaching the top band ends the game at once without waiting for the timer.
            if (step == 5)
            {
                this.GameOver();
            }
        }
    }

    /// <summary>
    /// Lets a step effect fade out: looping is switched off so running particles finish, and after
    /// 3.5 seconds the object is destroyed unless RestartEffect has switched looping back on in the
    /// meantime, which happens when the player returns to that step.
    /// </summary>
    IEnumerator DisableEffect(GameObject effect)
    {
        if (effect != null)
        {
            ParticleSystem[] sys = effect.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < sys.Length; i++)
            {
                sys[i].loop = false;
            }

            yield return new WaitForSeconds(3.5f);

            // The object may have been destroyed during the wait by another coroutine started for
            // the same slot.
            if (effect == null)
            {
                yield break;
            }

            bool destroyEffect = true;

            for (int i = 0; i < sys.Length; i++)
            {
                if (sys[i].loop)
                {
                    destroyEffect = false;
                }
            }

            if (destroyEffect)
            {
                // After destruction the slot compares equal to null under Unity's object equality,
                // so ApplyStep instantiates a fresh copy next time.
                Destroy(effect);
            }
        }

    }

    /// <summary>
    /// Counterpart of DisableEffect: turning looping back on both keeps the effect alive and
    /// cancels a pending destroy.
    /// </summary>
    private void RestartEffect (GameObject effect)
    {
        if (effect != null)
        {
            ParticleSystem[] sys = effect.GetComponentsInChildren<ParticleSystem>();

            for (int n = 0; n < sys.Length; n++)
            {
                sys[n].loop = true;
                sys[n].Play();
            }
        }
    }

    /// <summary>
    /// Drives the visual response to a step. Going up, the field of view eases to (5 - step) * 3.5
    /// + 80 and then, after 0.5 seconds, bounces toward (5 - step) * 3.5 + 70; for step 2 that is
    /// 90.5, then 80.5. Going down it eases straight to the lower value, so step 0 gives 87.5, the
    /// same value the intro sets.
    /// </summary>
    private void ApplyStep(int step, bool isIncreased)
    {
        if (isIncreased)
        {
            // Stops tweens on the camera object; the field of view tweens themselves run on this
            // object.
            iTween.Stop(mainCamera.gameObject);
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", mainCamera.fieldOfView,
                "to", (5 - step) * 3.5d + 80,
                "easetype", iTween.EaseType.easeOutSine,
                "time", 0.5f,
                "onupdate", "ChangeView"
                ));

            // Starts from a computed value rather than the current view, so the bounce begins from
            // its own start point once the delay ends.
            iTween.ValueTo(gameObject, iTween.Hash(
                "delay", 0.5f,
                "from", (5 - step) * 3 + 80,
                "to", (5 - step) * 3.5d + 70,
                "easetype", iTween.EaseType.easeOutBounce,
                "time", 0.4f,
                "onupdate", "ChangeView"
                ));

            // The step-change effect is not stored in runningEffects, so the fade-out logic does
            // not manage it.
            Instantiate(chargeEffectStep);
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", mainCamera.fieldOfView,
                "to", (5 - step) * 3.5d + 70,
                "easetype", iTween.EaseType.easeInOutSine,
                "time", 0.5f,
                "onupdate", "ChangeView"
                ));
        }
            
        // Each step keeps one slot: a missing or destroyed instance is recreated, and an existing
        // one is restarted so any pending fade-out is cancelled.
        switch (step)
        {
            case 0:
                if (runningEffects[0] == null)
                {
                    runningEffects[0] = Instantiate(chargeEffect1) as GameObject;
                }
                else
                {
                    RestartEffect(runningEffects[0]);
                }
                break;
            case 1:
                if (runningEffects[1] == null)
                {
                    runningEffects[1] = Instantiate(chargeEffect1) as GameObject;
                }
                else
                {
                    RestartEffect(runningEffects[1]);
                }
                break;
            case 2:
                if (runningEffects[2] == null)
                {
                    runningEffects[2] = Instantiate(chargeEffect2) as GameObject;
                }
                else
                {
                    RestartEffect(runningEffects[2]);
                }
                break;
            case 3:
                if (runningEffects[3] == null)
                {
                    runningEffects[3] = Instantiate(chargeEffect3) as GameObject;
                }
                else
                {
                    RestartEffect(runningEffects[3]);
                }
                break;
            case 4:
                if (runningEffects[4] == null)
                {
                    runningEffects[4] = Instantiate(chargeEffect4) as GameObject;
                }
                else
                {
                    RestartEffect(runningEffects[4]);
                }
                break;
            // The top step keeps the step 4 effect and adds the jump effect in slot 5.
            case 5:
                if (runningEffects[4] == null)
                {
                    runningEffects[4] = Instantiate(chargeEffect4) as GameObject;
                }
                else
                {
                    RestartEffect(runningEffects[4]);
                }
                if (runningEffects[5] == null)
                {
                    runningEffects[5] = Instantiate(chargeEffectJump) as GameObject;
                }
                else
                {
                    RestartEffect(runningEffects[5]);
                }
                break;
        }

        // finally, deactivate all effects that are not needed together with the current step
        if (step != 5)
        {
            DisableAllButOneEffects(step);
        }
        else
        {
            // The top step keeps both slot 4 and slot 5 running.
            DisableAllButOneEffects(4, 5);
        }
    }

    /// <summary>
    /// Starts a fade-out for every slot except the given indexes; the default of 6 lies outside the
    /// array and so excludes nothing extra. Empty slots are passed through and ignored by
    /// DisableEffect.
    /// </summary>
    private void DisableAllButOneEffects (int notThisOne, int andNotThisOne = 6)
    {
        for (int i = 0; i < runningEffects.Length; ++i)
        {
            if (i != notThisOne && i != andNotThisOne)
            {
                StartCoroutine(DisableEffect(runningEffects[i]));
            }
        }
    }

    private void Update ()
    {
        if (!isStarted)
        {
            return;
        }

        // Moves the animator value a fraction of the way to the current step each frame, so step
        // changes blend rather than jump.
        float oldSuperboostIndex = FrogIk.Instance.Animator.GetFloat(AnimatorParams.SuperboostIndexHash);
        FrogIk.Instance.Animator.SetFloat(AnimatorParams.SuperboostIndexHash, Mathf.Lerp(oldSuperboostIndex, currentStep, BlendSpeed * Time.deltaTime));
    }

    /// <summary>
    /// Only the first hit that is not a miss starts the timer; the hit performance is not used
    /// here.
    /// </summary>
    private void StartTimer (bool isMiss, BonusBoostMiniGameChargeIndicator.HitPerformance hitPerformance)
    {
        if (!isStarted && !isMiss)
        {
            isStarted = true;
            OnBonusBoostMiniGameStartTimer();
        }
    }

    private void Start()
    {
        Instance = this;
    }

    #endregion

    /// <summary>
    /// Intro sequence. The loop polls once per physics step until every listed condition is clear,
    /// so the challenge does not start over a tutorial, level-up, timebreaker, toy session, open
    /// panel, other mini game or menu animation.
    /// </summary>
    IEnumerator InitBonusBoostMiniGame ()
    {
        // Wait until other stuff is done
        while (FirstThreeMinutesController.Instance.IsInTutorial () ||
               GUIController.Instance.IsGuiPreparedForLevelUp () ||
               TimebreakerController.Instance.GetIsInTimebreaker () ||
               ToyController.Instance.PlayingWithToySession ||
               GUIController.Instance.IsAnyPanelOpen () ||
               MiniGameController.Instance.PlayingMiniGame ||                                   // is another mini game active?
               MenuCamera.Instance.ActualCameraMode != MenuCamera.CameraMode.AnimatorContolled ||
               GUIController.Instance.ButtonsAreLocked () ||
               !AnimatorController.Instance.IsInIdleState () ||
               MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed)
        {
            yield return new WaitForFixedUpdate();
        }

        // Buttons stay locked through the first waits of the intro.
        GUIController.Instance.LockButtons(1.3f);

        BubbleFeedbackAnimationController.Instance.HideBubble();
        AnimationController.Instance.SetFrogInteractions(false);


        // Resets the blend index before the superboost state is entered, so it starts from step 0.
        FrogIk.Instance.Animator.SetFloat(AnimatorParams.SuperboostIndexHash, 0);
        FrogIk.Instance.Animator.SetBool(AnimatorParams.DoSuperboostHash, true);

        yield return new WaitForSeconds(0.3f);

        StageGuiController.Instance.DeactivateStageButtons();

        yield return new WaitForSeconds(1f);

        GUIController.Instance.HideCompleteGui(false);
        if (DeviceSettings.Instance.IsHighQuality())
        {
            MainMenuController.Instance.HideFrogForInventory(false, 2.0f, 1.0f);
        }

        MinigameUiEffects.Instance.ShowOverlayMessage(Localization.Get("BoostMode.StartChallenge"), string.Empty, 3f, MinigameUiEffects.MinigameUiEffectColorStyle.BoostMode);
        SoundController.Instance.PlayOneShot(AudioChallengeStart, SoundController.SoundLayer.Fx, 0, 1f, 0);

        yield return new WaitForSeconds(4f);

        GUIController.Instance.HideCompleteGuiForBoostModeMiniGame();

        // Camera
        if(mainCamera) {
            // Over one second the camera moves to a fixed position, a 7 degree pitch and a wide
            // 87.5 field of view.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", mainCamera.transform.localPosition,
                "to", new Vector3(0, 0.6f, -7.85f),
                "easetype", iTween.EaseType.easeInOutSine,
                "time", 1f,
                "onupdate", "ChangePos"
            ));

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", mainCamera.transform.localEulerAngles.x,
                "to", 7f,
                "easetype", iTween.EaseType.easeInOutSine,
                "time", 1f,
                "onupdate", "ChangeLocalEulerX"
            ));

            iTween.ValueTo(gameObject, iTween.Hash(
                "from", mainCamera.fieldOfView,
                "to", 87.5f,
                "easetype", iTween.EaseType.easeInOutSine,
                "time", 1f,
                "onupdate", "ChangeView"
            ));
        }

        yield return new WaitForSeconds(1f);
        // State is reset only after the camera has settled, right before the step 0 effect is
        // shown.
        isStarted = false;
        isGameOver = false;
        currentFillAmount = 0.0f;
        // Spawns the step 0 effect and eases the view to 87.5, matching the intro tween.
        ApplyStep(0, false);

        MenuCamera.Instance.SetCameraMode(MenuCamera.CameraMode.AnimatorContolled);
    }

    /// <summary>
    /// iTween calls this by its onupdate name with each interpolated value; each camera is checked
    /// first, since either can be missing.
    /// </summary>
    private void ChangeView(float newValue)
    {
        if (mainCamera)
        {
            mainCamera.fieldOfView = newValue;
        }

        if (backgroundCamera)
        {
            backgroundCamera.fieldOfView = newValue;
        }
    }

    private void ChangeLocalEulerX(float newValue)
    {
        if (mainCamera)
        {
            mainCamera.transform.localEulerAngles = new Vector3(newValue, 0, 0);
        }
    }

    private void ChangePos(Vector3 position)
    {
        if (mainCamera)
        {
            mainCamera.transform.localPosition = position;
        }
    }

    /// <summary>
    /// Reached from the timer stop event or from the top step. The top step visuals are applied
    /// whatever step was reached, but the special sound plays only when step 5 was actually
    /// reached.
    /// </summary>
    private void GameOver() 
    {
        if (isGameOver)
            return;

        isGameOver = true;
        isStarted = false;

        GUIController.Instance.HideBoostModeMiniGameGui();
        ApplyStep(5, true);

        if (currentStep == 5)
        {
            SoundController.Instance.PlayOneShot(AudioBonusBoostWith5Minutes, SoundController.SoundLayer.Fx, 0, 1f, 0);
        }

       
        FrogIk.Instance.Animator.SetBool(AnimatorParams.ChallengeSuccessHash, true);
        // The integer range excludes its upper bound, so index is 1, 2 or 3.
        int index = Random.Range(1, 4); //only 3 victory dances!
        FrogIk.Instance.Animator.SetTrigger("StartRandom0"+index);

        FrogIk.Instance.Animator.SetBool(AnimatorParams.DoSuperboostHash, false);

        // The delay gives the victory dance time to play before the reward and exit.
        Invoke("CheckForBonusBoostMinutes", 2.5f);
    }

    private void CheckForBonusBoostMinutes()
    {
        TaskQuestController.Instance.CheckTask(TaskType.BoostMode, 0, currentStep, Enums.AnalyticsType.BoostMode, false);
        // Grants (currentStep + 1) * 60, so step 0 still gives 60 and step 3 gives 240.
        BonusBoostController.Instance.ActivateBonusBoostMode((currentStep + 1) * 60);

        StartCoroutine(ExitMiniGame(0f, true));
    }

    /// <summary>
    /// Unwinds the challenge: fades all effects, restores the frog, the game camera mode, a field
    /// of view of 60 and the stage buttons.
    /// </summary>
    IEnumerator ExitMiniGame(float delay, bool startBonusBoostMode = true)
    {
        yield return new WaitForSeconds(delay);

        // Passing 6 twice excludes no slot, so every running effect fades out.
        DisableAllButOneEffects(6, 6);

        // Do the tutorial only the first time and only if the challenge was successful
        if (currentFillAmount > 0.5f)
        {
            PlayerPrefs.SetInt("BonusBoostModeMiniGameChargeTutorialSeen", (int) BonusBoostController.State.Finished);
        }

        if (DeviceSettings.Instance.IsHighQuality())
        {
            MainMenuController.Instance.ShowFrogAfterInventory(true, 10.0f);
        }

        iTween.ValueTo(gameObject, iTween.Hash(
                "from", mainCamera.fieldOfView,
                "to", 60f,
                "easetype", iTween.EaseType.easeInOutSine,
                "time", 1f,
                "onupdate", "ChangeView"
        ));

        MenuCamera.Instance.SetCameraMode(MenuCamera.CameraMode.Game);

        // The full GUI is shown here only when no bonus boost mode follows;
        // CheckForBonusBoostMinutes passes true.
        if (!startBonusBoostMode)
        {
            GUIController.Instance.ShowCompleteGui();
            GUIController.Instance.ShowCompleteGuiAfterBoostModeMiniGame();
        }
        
        StageGuiController.Instance.ActiveStageButtons();
        AnimationController.Instance.SetFrogInteractions(true);
        AnimationController.Instance.WaitAtLeastXSecoundsTillNextBehaviourAnimationPlay(10.0f);

        isStarted = false;
    }

}
