/*
 * Drives the fun need bar from NeedController, BonusBoostController, MenuCamera,
 * MenuAnimationHandler and LaunchController events. Each value change sets targetValue and starts
 * a two-second fill that FixedUpdate eases toward. While the bar fills, SetFunFillSprite pulses
 * the red background below a quarter fill and fades it otherwise. A fun boost switches to gold
 * sprites, turns on the full effect, and spawns FunFullAnimation at most once per boost. The
 * handlers share the funBoostActive, hasShownFullAnimation and backgroundCouldBeAnimated flags.
 */
using UnityEngine;

public class FillSpriteIndicatorFun : MonoBehaviour {
	public UISprite FillSprite;
	public UISprite BackgroundRed;
	public UISprite FunIconSprite;
    public GameObject FunBonusBoostGui;
    public GameObject FunFullFx;
    public GameObject OneStarAfterFunFullFx;

    public string AudioClipNeedFilled;
    public GameObject FunFullAnimation;

	
	private bool animateFun = false;
	private float animationTime = 0.0f;
	/// <summary>
	/// Serves both as the fill duration in seconds and as the Lerp rate multiplier.
	/// </summary>
	private float animationTimer = 2.0f;
	private float targetValue;
	
	// <<< backgroundSprite animation
	private bool spriteInAnimation = false;
	/// <summary>
	/// Seconds the red pulse has run, used as the phase of the sine in FixedUpdate.
	/// </summary>
	private float spriteAnimationTime = 0.0f;
	
	private bool hideSprite = false;
	private float hideSpriteTime = 0.0f;
	/// <summary>
	/// Length of the red background fade in seconds, also used as its Lerp rate.
	/// </summary>
	private float hideSpriteTimer = 2.0f;

    /// <summary>
    /// Keeps FunFullAnimation to one spawn per boost; it is cleared when the boost ends.
    /// </summary>
    private bool hasShownFullAnimation = false;
    private bool funBoostActive = false;
    /// <summary>
    /// False while the frog is lifted, which blocks the red pulse from starting.
    /// </summary>
    private bool backgroundCouldBeAnimated = true;

	void Awake(){
		// Subscribed in Awake and removed in OnDestroy, so the bar keeps updating while the object
		// is inactive.
		LaunchController.InitAwake += InitAwake;
		NeedController.OnFunChanged += OnFunChanged;
		BonusBoostController.OnFunBoostModeTriggered += OnFunBoostModeTriggered;
		MenuCamera.CameraFollowsLiftUpFrog += SetSpriteAnimationDependingOnFrogLiftUp;
        MenuAnimationHandler.OnMenuOpenClosed += CheckForFunFullAnimation;
	}

	void InitAwake () {
		// Syncs the bar to the current fun percentage once LaunchController signals init.
		OnFunChanged(NeedController.Instance.GetFunPercentage());
	}

	void OnDestroy () {
		LaunchController.InitAwake -= InitAwake;
		NeedController.OnFunChanged -= OnFunChanged;
		BonusBoostController.OnFunBoostModeTriggered -= OnFunBoostModeTriggered;
		MenuCamera.CameraFollowsLiftUpFrog -= SetSpriteAnimationDependingOnFrogLiftUp;
		MenuAnimationHandler.OnMenuOpenClosed -= CheckForFunFullAnimation;
	}

	void FixedUpdate () {
		if (animateFun){
			if (Time.time - animationTime < animationTimer){
				// Each step moves deltaTime * 2 of the remaining gap. For example, with a 0.02 s
				// fixed step the factor is 0.04, so a fill of 0.2 toward 0.8 becomes 0.224.
				FillSprite.fillAmount = Mathf.Lerp(FillSprite.fillAmount, targetValue, Time.deltaTime * animationTimer);
				SetFunFillSprite();
			}else{
				animateFun = false;
				// After two seconds the fill snaps exactly to the target.
				FillSprite.fillAmount = targetValue;			
			}
		}

		if (spriteInAnimation){
			spriteAnimationTime += Time.deltaTime;
			// Alpha swings between 0 and 1 with a period of about 3.14 s, starting at 0.5.
			BackgroundRed.alpha = (Mathf.Sin(spriteAnimationTime*2.0f)+1)/2.0f;
		}

		if (hideSprite){
			if (Time.time - hideSpriteTime < hideSpriteTimer){
				BackgroundRed.alpha = Mathf.Lerp(BackgroundRed.alpha, 0.0f, Time.deltaTime * hideSpriteTimer);
			}else{
				hideSprite = false;
				BackgroundRed.alpha = 0;
			}
		}	
	}
	
	void OnFunChanged (int fun) {
        // The bonus boost GUI is toggled only outside the tutorial.
        if(!FirstThreeMinutesController.Instance.IsInTutorial())
            FunBonusBoostGui.SetActive(BonusBoostController.Instance.IsInBonusMode());

        // Any boost forces a full gold bar, whatever the fun value.
        if (BonusBoostController.Instance.IsInBonusMode() || funBoostActive) {
            targetValue = 1.0f;
            FillSprite.spriteName = "barNeeds_filled01_Gelb";
            FunIconSprite.spriteName = "iconFace03Gold";
            StartFillAnimation();
            SetOneStarFx(true);
            return;
        }

        // Icons follow 20-point bands: 45 gives iconFace03 and 100 gives iconFace01, while a
        // negative value keeps the previous icon.
        if (0 <= fun && fun < 20)
            FunIconSprite.spriteName = "iconFace05";
        
        if (20 <= fun && fun < 40)
            FunIconSprite.spriteName = "iconFace04";

        if (40 <= fun && fun < 60)
            FunIconSprite.spriteName = "iconFace03";

        if (60 <= fun && fun < 80)
            FunIconSprite.spriteName = "iconFace02";

        if (80 <= fun)
            FunIconSprite.spriteName = "iconFace01";

        // The integer percent becomes a fill fraction, so 45 becomes 0.45.
        targetValue = fun / 100.0f;
		StartFillAnimation();
        SetOneStarFx(false);
	}

    void OnFunBoostModeTriggered(bool isFunBoostActive) {
        // A repeated state is ignored, so the sound and effects play once per change.
        if (funBoostActive == isFunBoostActive)
            return;

        funBoostActive = isFunBoostActive;
        if (isFunBoostActive)
        {
            FillSprite.spriteName = "barNeeds_filled01_Gelb";
            FunIconSprite.spriteName = "iconFace03Gold";
            FunFullFx.SetActive(true);
            // Passing false runs the full-animation check as if the menu had just closed.
            CheckForFunFullAnimation(false);
            SoundController.Instance.PlayOneShot(AudioClipNeedFilled, SoundController.SoundLayer.GUI);
        }
        else
        {
            FillSprite.spriteName = "barNeeds_filled01";
            FunIconSprite.spriteName = "iconFace01";
            FunFullFx.SetActive(false);
            hasShownFullAnimation = false;
            // When the boost ends, the bar eases to a random 0.80–0.90 rather than to a value read
            // from NeedController.
            targetValue = Random.Range(80.0f, 90.0f) / 100.0f;
            StartFillAnimation();
        }

        // The star effect follows general bonus mode after the fun boost changes.
        SetOneStarFx(BonusBoostController.Instance.IsInBonusMode());

        if(!FirstThreeMinutesController.Instance.IsInTutorial())
            FunBonusBoostGui.SetActive(BonusBoostController.Instance.IsInBonusMode());
    }

    void CheckForFunFullAnimation(bool isOpened = true)
    {
        // Menu openings never spawn the animation; only close events or a direct call with false
        // get past here.
        if (isOpened)
            return;

        if (!hasShownFullAnimation && MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !GUIController.Instance.IsAnyPanelOpen() && funBoostActive)
        {
            NGUITools.AddChild(transform.parent.gameObject, FunFullAnimation);
            hasShownFullAnimation = true;
        }
    }

    void SetOneStarFx(bool activateOneStarFx)
    {
        OneStarAfterFunFullFx.SetActive(activateOneStarFx);
    }

    void StartFillAnimation () {
		animationTime = Time.time;
		animateFun = true;
	}
	
	
	// <<<< Sprite Animation
	void SetFunFillSprite () {
        // In the tutorial neither the pulse nor the fade is started.
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            if (FillSprite.fillAmount < 0.25f)
            {
                // The pulse is started only when it is not already running, so its sine phase is
                // not reset on every step.
                if (!spriteInAnimation && backgroundCouldBeAnimated)
                    StartSpriteAnimation();
            }
            else
            {
                // At a quarter fill or more, the pulse stops and the fade restarts its timer on
                // each fill step.
                spriteInAnimation = false;
                HideSpriteAnimation();
            }
        }
	}
	
	void StartSpriteAnimation () {
		spriteAnimationTime = 0;
		spriteInAnimation = true;
	}
	
	void HideSpriteAnimation () {
		hideSprite = true;
		hideSpriteTime = Time.time;
	}
	
	void SetSpriteAnimationDependingOnFrogLiftUp (bool frogIsLiftedUp) {
		// Lifting the frog hides the red background at once, and lowering it rechecks the current
		// fill.
		backgroundCouldBeAnimated = !frogIsLiftedUp;

        if (frogIsLiftedUp)
        {
            spriteInAnimation = false;
            BackgroundRed.alpha = 0;
        }
        else
            SetFunFillSprite();
	}
}
