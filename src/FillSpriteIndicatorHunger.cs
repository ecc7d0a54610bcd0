/*
 * Animates the hunger need bar toward the latest NeedController percentage over two seconds. It
 * pulses a red background while the fill is under a quarter and fades that background otherwise. A
 * hunger boost makes the bar full and gold, turns on the full effect, plays a sound, and spawns
 * FoodFullAnimation once per boost. Handlers registered in Awake share the boost, spawn and
 * frog-lift flags with the FixedUpdate animation loop.
 */
using UnityEngine;

/// <summary>
/// A UISprite must sit on the same object, and Unity adds one if it is missing.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class FillSpriteIndicatorHunger : MonoBehaviour {
	public UISprite FillSprite;
    public UISprite BackgroundRed;
    public UISprite HungerIconSprite;
    public GameObject HungerFullFx;
    public GameObject OneStarAfterHungerFullFx;

    public string AudioClipNeedFilled;
    public GameObject FoodFullAnimation;

	
	private bool animateHunger = false;
	private float animationTime = 0.0f;
	/// <summary>
	/// Used both as the two-second fill duration and as the Lerp speed factor.
	/// </summary>
	private float animationTimer = 2.0f;
	private float targetValue;
	
	// <<< backgroundSprite animation
	private bool spriteInAnimation = false;
	private float spriteAnimationTime = 0.0f;
	
	private bool hideSprite = false;
	private float hideSpriteTime = 0.0f;
	/// <summary>
	/// The fade-out of the red background lasts this many seconds.
	/// </summary>
	private float hideSpriteTimer = 2.0f;

    /// <summary>
    /// Set when FoodFullAnimation spawns and cleared when the boost ends, so it spawns once per
    /// boost.
    /// </summary>
    private bool hasShownFullAnimation = false;
    private bool hungerBoostActive = false;
    private bool backgroundCouldBeAnimated = true;

	void Awake(){
		// Registered in Awake and removed only in OnDestroy, so events still reach the bar while
		// it is inactive.
		NeedController.OnHungerChanged += OnHungerChanged;
        BonusBoostController.OnHungerBoostModeTriggered += OnHungerBoostModeTriggered;
		LaunchController.InitAwake += InitAwake;
		MenuCamera.CameraFollowsLiftUpFrog += SetSpriteAnimationDependingOnFrogLiftUp;
        MenuAnimationHandler.OnMenuOpenClosed += CheckForHungerFullAnimation;
	}

	void InitAwake () {
		// Initial sync, which runs when LaunchController raises InitAwake.
		OnHungerChanged(NeedController.Instance.GetHungerPercentage());
	}

	void OnDestroy () {
		NeedController.OnHungerChanged -= OnHungerChanged;
        BonusBoostController.OnHungerBoostModeTriggered -= OnHungerBoostModeTriggered;
		LaunchController.InitAwake -= InitAwake;
		MenuCamera.CameraFollowsLiftUpFrog -= SetSpriteAnimationDependingOnFrogLiftUp;
        MenuAnimationHandler.OnMenuOpenClosed -= CheckForHungerFullAnimation;
	}

	void FixedUpdate () {
		if (animateHunger){
			if (Time.time - animationTime < animationTimer){
				// Moves deltaTime * 2 of the remaining distance each step. For example, a 0.02 s
				// step covers 4 percent, so 0.5 toward 1.0 becomes 0.52.
				FillSprite.fillAmount = Mathf.Lerp(FillSprite.fillAmount, targetValue, Time.deltaTime * animationTimer);
				SetHungerFillSprite();
			}else{
				animateHunger = false;
				// Once two seconds pass, the fill is set exactly to the target.
				FillSprite.fillAmount = targetValue;			
			}
		}

		if (spriteInAnimation){
			spriteAnimationTime += Time.deltaTime;
			// (sin(2t)+1)/2 keeps the alpha within 0 to 1, repeating about every 3.14 s.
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
	
	void OnHungerChanged (int hunger) {
        // During any boost the percent is ignored and the bar fills completely in gold.
        if (BonusBoostController.Instance.IsInBonusMode() || hungerBoostActive) {
            targetValue = 1.0f;
            HungerIconSprite.spriteName = "iconFoodGold";
            FillSprite.spriteName = "barNeeds_filled01_Gelb";
            StartFillAnimation();
            SetOneStarFx(true);
            return;
        }

		// Outside a boost the icon and bar sprite are left as they are, and only the fill changes,
		// so a hunger of 30 gives 0.3.
		targetValue = hunger / 100.0f;
		StartFillAnimation();
        SetOneStarFx(false);
	}

    void OnHungerBoostModeTriggered(bool isHungerBoostActive) {
        // The same state arriving twice is ignored, so the sound plays once per switch.
        if (hungerBoostActive == isHungerBoostActive)
            return;

        hungerBoostActive = isHungerBoostActive;
        if (isHungerBoostActive)
        {
            HungerFullFx.SetActive(true);
            HungerIconSprite.spriteName = "iconFoodGold";
            FillSprite.spriteName = "barNeeds_filled01_Gelb";
            SoundController.Instance.PlayOneShot(AudioClipNeedFilled, SoundController.SoundLayer.GUI);
            // Calling with false makes the full-animation check run immediately, as on a menu
            // close.
            CheckForHungerFullAnimation(false);
        }
        else
        {
            HungerFullFx.SetActive(false);
            HungerIconSprite.spriteName = "iconFeed";
            FillSprite.spriteName = "barNeeds_filled01";
            hasShownFullAnimation = false;
            // Ending the boost eases the bar to a random value between 0.80 and 0.90.
            targetValue = Random.Range(80.0f, 90.0f) / 100.0f;
            StartFillAnimation();
        }

        // The one-star effect then reflects general bonus mode.
        SetOneStarFx(BonusBoostController.Instance.IsInBonusMode());
    }

    void CheckForHungerFullAnimation(bool isOpened = true)
    {
        // Open events return early; only closes or a direct call with false may spawn the
        // animation.
        if (isOpened)
            return;

        if (!hasShownFullAnimation && MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !GUIController.Instance.IsAnyPanelOpen() && hungerBoostActive)
        {
            NGUITools.AddChild(transform.parent.gameObject, FoodFullAnimation);
            hasShownFullAnimation = true;
        }
    }

    void SetOneStarFx(bool activateOneStarFx)
    {
        OneStarAfterHungerFullFx.SetActive(activateOneStarFx);
    }

    void StartFillAnimation () {
		animationTime = Time.time;
		animateHunger = true;
	}
	
	
	// <<<< Sprite Animation
	void SetHungerFillSprite () {
        // The tutorial suppresses both the red pulse and its fade.
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            if (FillSprite.fillAmount < 0.25f)
            {
                // The pulse starts only when idle, so the phase is not reset every step, and only
                // when the frog is not lifted.
                if (!spriteInAnimation && backgroundCouldBeAnimated)
                    StartSpriteAnimation();
            }
            else
            {
                // Above a quarter the pulse stops and the fade timer restarts on each fill step.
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
		// A lifted frog hides the red background at once, and lowering the frog rechecks the fill.
		backgroundCouldBeAnimated = !frogIsLiftedUp;

        if (frogIsLiftedUp)
        {
            spriteInAnimation = false;
            BackgroundRed.alpha = 0;
        }
        else
            SetHungerFillSprite();			
	}
	
}
