/*
 * Animates the energy bar on UISprite fill amounts. Awake subscribes to energy, recovery,
 * frog-lift and menu events, and OnDestroy removes every one of them. An energy change sets a
 * target fill and starts a timed ease in FixedUpdate. While filling below a quarter, a red
 * background pulses; otherwise it fades out. After a recovery event, closing the menu can spawn a
 * one-time energy-full popup.
 */
using UnityEngine;

public class FillSpriteIndicatorEnergy : MonoBehaviour
{
	public UISprite FillSprite;
	public UISprite BackgroundRed;
	public UISprite FunIconSprite;
	public GameObject FunBonusBoostGui;
	public GameObject FunFullFx;
	public GameObject OneStarAfterFunFullFx;
    public string AudioClipNeedFilled;
	
	#region ENERGY ANIMATION
	/// <summary>
	/// animationTimer is both the 2 s easing window and the lerp speed factor. hideSpriteTimer
	/// plays the same two roles for the fade-out.
	/// </summary>
	bool animateEnergy = false;
	float animationTimer = 2.0f;
	float animationTime = 0.0f;
	float targetValue;
	bool spriteInAnimation = false;
	float spriteAnimationTime = 0.0f;
	bool hideSprite = false;
	float hideSpriteTime;
	float hideSpriteTimer = 2.0f;
	bool hasShownFullAnimation = false;
	bool energyBoostActive = false;
    public GameObject EnergyFullAnimation;
    private bool backgroundCouldBeAnimated = true;
	#endregion ENERGY ANIMATION
	
	void Awake()
	{
		LaunchController.InitAwake += InitAwake;
		MenuCamera.CameraFollowsLiftUpFrog += SetSpriteAnimationDependingOnFrogLiftUp;
		MenuAnimationHandler.OnMenuOpenClosed += CheckForEnergyFullAnimation;
		NeedController.OnEnergyChanged += OnEnergyChanged;
		NeedController.OnRecoverEnergy += HandleOnRecoverEnergy;
	}
	
    private void InitAwake()
    {
		OnEnergyChanged(NeedController.Instance.GetEnergyPercentage());
    }

    private void OnDestroy()
    {
        LaunchController.InitAwake -= InitAwake;
        MenuCamera.CameraFollowsLiftUpFrog -= SetSpriteAnimationDependingOnFrogLiftUp;
        MenuAnimationHandler.OnMenuOpenClosed -= CheckForEnergyFullAnimation;
        NeedController.OnEnergyChanged -= OnEnergyChanged;
        NeedController.OnRecoverEnergy -= HandleOnRecoverEnergy;
    }
	
	void FixedUpdate()
	{
		if(animateEnergy)
		{
			if(Time.time - animationTime < animationTimer)
			{
				// Each step moves a fraction (deltaTime × 2) of the remaining gap, so the fill
				// approaches the target. After 2 s it snaps exactly to targetValue.
				FillSprite.fillAmount = Mathf.Lerp(FillSprite.fillAmount, targetValue, Time.deltaTime*animationTimer);
				SetEnergyFillSprite();
			}
			else
			{
				animateEnergy = false;
				FillSprite.fillAmount = targetValue ;
			}
		}
		if(spriteInAnimation)
		{
			spriteAnimationTime += Time.deltaTime;
			// (sin(2t)+1)/2 keeps alpha within 0..1 and repeats about every 3.14 s.
			BackgroundRed.alpha = (Mathf.Sin(spriteAnimationTime*2.0f) + 1) / 2;
		}
		if(hideSprite)
		{
			if(Time.time - hideSpriteTime < hideSpriteTimer)
			{
				BackgroundRed.alpha = Mathf.Lerp(BackgroundRed.alpha, 0, Time.deltaTime*hideSpriteTimer);
			}
			else
			{
				hideSprite = false;
				BackgroundRed.alpha = 0;
			}
		}
	}
	
	void OnEnergyChanged(int energy)
    {	
		// Energy is a percentage, so 40 becomes a fill of 0.4.
		targetValue = energy/100.0f;
		StartFillAnimation();		
		SetOneStarFx(false);
		
		// This is compared before the animation moves the fill, so any rise re-arms the
		// full-energy popup.
		if(targetValue > FillSprite.fillAmount)
		{
			hasShownFullAnimation = false;
		}
	}

    private void HandleOnRecoverEnergy(float currentFillAmount, float targetFillAmount)
    {
        energyBoostActive = true;
    }
	
	/// <summary>
	/// Runs on menu events and acts only on close. It also requires: not in the tutorial, no panel
	/// open, a recovery since the last popup, and no popup since energy last rose.
	/// </summary>
	private void CheckForEnergyFullAnimation(bool isOpened = true)
    {
		if(isOpened)
		{
			return;
		}
		
		if(FirstThreeMinutesController.Instance.IsInTutorial())
		{
			return;
		}
		
		if(!hasShownFullAnimation && MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && 
            !GUIController.Instance.IsAnyPanelOpen() && energyBoostActive)
		{
			GameObject go = NGUITools.AddChild(transform.parent.gameObject, EnergyFullAnimation);
			// The label shows energy rounded up and clamped to 0..100; for example, 99.2 becomes
			// "100".
			go.GetComponent<FullNeedsAnimationTween>().InitLabel(Mathf.Clamp(Mathf.Ceil(NeedController.Instance.Energy), 0f, 100f).ToString());
			hasShownFullAnimation = true;
            energyBoostActive = false;
		}
	}

	private void SetOneStarFx(bool activateOneStarFx)
    {
		OneStarAfterFunFullFx.SetActive(activateOneStarFx);
	}

	private void StartFillAnimation()
    {
		animationTime = Time.time;
		animateEnergy = true;
	}
	
	private void SetEnergyFillSprite()
    {
		if(!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// Below 0.25 the pulse starts unless it is already running or a lifted frog has
			// blocked it.
			if(FillSprite.fillAmount < 0.25f)
			{
				if(!spriteInAnimation && backgroundCouldBeAnimated)
				{
					StartSpriteAnimation();
				}
			}
			else
			{
				spriteInAnimation = false;
				HideSpriteAnimation();
			}
		}
	}
	
	private void StartSpriteAnimation()
    {
		spriteAnimationTime = 0.0f;
		spriteInAnimation = true;
	}
	
	private void HideSpriteAnimation()
    {
		hideSprite = true;
		hideSpriteTime = Time.time;
	}
	
	/// <summary>
	/// Lifting the frog stops the pulse and hides the red background. Setting the frog down
	/// re-checks the fill level.
	/// </summary>
	private void SetSpriteAnimationDependingOnFrogLiftUp(bool frogIsLiftedUp)
    {
        backgroundCouldBeAnimated = !frogIsLiftedUp;
        
        if (frogIsLiftedUp) 
        {
			spriteInAnimation = false;
			BackgroundRed.alpha = 0;
		}
        else 
        {
			SetEnergyFillSprite();
		}
	}
}
