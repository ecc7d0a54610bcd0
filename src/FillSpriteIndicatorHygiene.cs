/*
 * Animates the hygiene need bar, pulses a red background below a quarter fill, and shows gold
 * sprites and effects during a hygiene boost. NeedController changes set targetValue and start a
 * two-second fill that FixedUpdate eases toward. BonusBoostController toggles boost mode, which
 * forces a full bar and spawns HygieneFullAnimation once per boost when the menu is closed and no
 * panel is open. The handlers subscribed in Awake share their flags with the FixedUpdate
 * animation.
 */
using UnityEngine;

public class FillSpriteIndicatorHygiene : MonoBehaviour {
	public UISprite FillSprite;
    public UISprite BackgroundRed;
    public UISprite HygieneIconSprite;
    public GameObject HygieneFullFx;
    public GameObject OneStarAfterHygieneFullFx;

    public string AudioClipNeedFilled;
    public GameObject HygieneFullAnimation;

	
	private bool animateHygiene = false;
	private float animationTime = 0.0f;
	/// <summary>
	/// Both the fill duration in seconds and the Lerp speed factor.
	/// </summary>
	private float animationTimer = 2.0f;
	private float targetValue;
	
	// <<< backgroundSprite animation
	private bool spriteInAnimation = false;
	private float spriteAnimationTime = 0.0f;
	
	private bool hideSprite = false;
	private float hideSpriteTime = 0.0f;
	/// <summary>
	/// Duration in seconds of the red background fade-out.
	/// </summary>
	private float hideSpriteTimer = 2.0f;

    /// <summary>
    /// Prevents a second HygieneFullAnimation spawn within one boost; it is cleared when the boost
    /// ends.
    /// </summary>
    private bool hasShownFullAnimation = false;
    private bool hygieneBoostActive = false;
    /// <summary>
    /// Cleared while the frog is lifted so the red pulse cannot start.
    /// </summary>
    private bool backgroundCouldBeAnimated = true;

	void Awake(){
		// Kept from Awake to OnDestroy, so the bar follows events even while inactive.
		NeedController.OnHygieneChanged += OnHygieneChanged;
        BonusBoostController.OnHygieneBoostModeTriggered += OnHygieneBoostModeTriggered;
		LaunchController.InitAwake += InitAwake;
		MenuCamera.CameraFollowsLiftUpFrog += SetSpriteAnimationDependingOnFrogLiftUp;
        MenuAnimationHandler.OnMenuOpenClosed += CheckForHygieneFullAnimation;
	}

	void InitAwake () {
		// Initial sync with the current hygiene percentage when LaunchController raises InitAwake.
		OnHygieneChanged(NeedController.Instance.GetHygienePercentage(), false);
	}

	void OnDestroy () {
		NeedController.OnHygieneChanged -= OnHygieneChanged;
		BonusBoostController.OnHygieneBoostModeTriggered -= OnHygieneBoostModeTriggered;
		LaunchController.InitAwake -= InitAwake;
		MenuCamera.CameraFollowsLiftUpFrog -= SetSpriteAnimationDependingOnFrogLiftUp;
		MenuAnimationHandler.OnMenuOpenClosed -= CheckForHygieneFullAnimation;
	}

	void FixedUpdate () {
		if (animateHygiene){
			if (Time.time - animationTime < animationTimer){
				// Each step closes deltaTime * 2 of the gap. For example, a 0.02 s step moves 0.1
				// toward 0.5 to 0.116.
				FillSprite.fillAmount = Mathf.Lerp(FillSprite.fillAmount, targetValue, Time.deltaTime * animationTimer);
				SetHygieneFillSprite();
			}else{
				animateHygiene = false;
				// The fill snaps to the target once two seconds have elapsed.
				FillSprite.fillAmount = targetValue;			
			}
		}

		if (spriteInAnimation){
			spriteAnimationTime += Time.deltaTime;
			// The sine maps to an alpha between 0 and 1, with a period of about 3.14 s.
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
	
	void OnHygieneChanged (int hygiene, bool instantUpdate = false) {
        // While boosted, the value is ignored and the bar is shown full and gold.
        if (BonusBoostController.Instance.IsInBonusMode() || hygieneBoostActive) {
            targetValue = 1.0f;
            HygieneIconSprite.spriteName = "iconHygineGold";
            FillSprite.spriteName = "barNeeds_filled01_Gelb";
            StartFillAnimation();
            SetOneStarFx(true);
            return;
        }

		// Outside a boost only the fill changes, so 70 becomes 0.7 and the sprites stay as they
		// are.
		targetValue = hygiene / 100.0f;
		StartFillAnimation();
        SetOneStarFx(false);

	}

    void OnHygieneBoostModeTriggered(bool isHygieneBoostActive) {
        // An unchanged state is skipped, so the effect and sound do not repeat.
        if (isHygieneBoostActive == hygieneBoostActive)
            return;

        hygieneBoostActive = isHygieneBoostActive;
        if (isHygieneBoostActive)
        {
            HygieneIconSprite.spriteName = "iconHygineGold";
            FillSprite.spriteName = "barNeeds_filled01_Gelb";
            HygieneFullFx.SetActive(true);
            // Passing false runs the spawn check right away, as if the menu had just closed.
            CheckForHygieneFullAnimation(false);
            SoundController.Instance.PlayOneShot(AudioClipNeedFilled, SoundController.SoundLayer.GUI);
        }
        else
        {
            HygieneIconSprite.spriteName = "iconHygine";
            FillSprite.spriteName = "barNeeds_filled01";
            HygieneFullFx.SetActive(false);
            hasShownFullAnimation = false;
            // After the boost the bar eases to a random 0.80–0.90.
            targetValue = Random.Range(80.0f, 90.0f) / 100.0f;
            StartFillAnimation();
        }

        // The star effect then matches general bonus mode.
        SetOneStarFx(BonusBoostController.Instance.IsInBonusMode());
    }

    void CheckForHygieneFullAnimation(bool isOpened = true)
    {
        // An opening menu never spawns the animation.
        if (isOpened)
            return;

        if (!hasShownFullAnimation && MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !GUIController.Instance.IsAnyPanelOpen() && hygieneBoostActive)
        {
            NGUITools.AddChild(transform.parent.gameObject, HygieneFullAnimation);
            hasShownFullAnimation = true;
        }
    }

    void SetOneStarFx(bool activateOneStarFx)
    {
        OneStarAfterHygieneFullFx.SetActive(activateOneStarFx);
    }

    void StartFillAnimation () {
		animationTime = Time.time;
		animateHygiene = true;
	}
	
	
	// <<<< Sprite Animation
	void SetHygieneFillSprite () {
        // Nothing starts or fades during the tutorial.
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            if (FillSprite.fillAmount < 0.25f)
            {
                // The pulse is started only if it is not running and the frog is not lifted, which
                // keeps its phase.
                if (!spriteInAnimation && backgroundCouldBeAnimated)
                    StartSpriteAnimation();
            }
            else
            {
                // At a quarter fill or more the pulse stops and the fade timer restarts on each
                // step.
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
		// Lifting the frog clears the red background at once, and lowering it re-evaluates the
		// fill.
		backgroundCouldBeAnimated = !frogIsLiftedUp;

        if (frogIsLiftedUp)
        {
            spriteInAnimation = false;
            BackgroundRed.alpha = 0;
        }
        else
            SetHygieneFillSprite();			
	}
}
