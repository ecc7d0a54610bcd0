/*
 * Sets up the tutorial GUI for each checkpoint and stages the reveal of its buttons. The
 * SetGuiForCheckPoint methods switch anchors, panels and colliders on or off and set need-button
 * transparency through UIHelper. Awake registers the singleton and waits until LaunchController
 * raises InitAwake before subscribing to need and finger events. When hunger or hygiene reaches
 * 100 during the tutorial while IsFeed or IsCleaned is false, the handler marks that need as met
 * and points the player at the navigation panel. It also starts a camera coroutine and keeps it so
 * it can be stopped later. Other coroutines reveal buttons with overlay effects and finger
 * animations, and iTween callbacks on this object fade the explanation panel.
 */
using System.Collections;
using UnityEngine;

public class FirstThreeMinutesGuiController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance, which is how other classes reach this
	/// controller.
	/// </summary>
	public static FirstThreeMinutesGuiController Instance;
	
	public GameObject AnchorButtom;
	public GameObject AnchorTop;
	
	public GameObject LevelPanel;
	public GameObject CoinPanel;
	public GameObject KarmaPanel;
	public GameObject FreeCreditsButton;
	public GameObject TaskQuestButton;
	public GameObject TimebreakerButton;
	public GameObject ScreenshotVideoButton;
	
	public GameObject TaskQuestToolTippNew;
	public GameObject TaskQuestToolTippDone;
	
	public GameObject AchievementsButton;
	public GameObject MinigamePauseButton;
	
	public UITexture HiFrogLogoSprite;
	public GameObject TutorialExplanationPanel;
	
	public GameObject NeedButtons;
	public GameObject FoodButton;
	public GameObject HygineButton;
	public GameObject FunButton;
	public GameObject EnergyButton;
	public GameObject CustomizationButton;
	
	public GameObject BuyButton;
	public GameObject UseButton;
	public GameObject NavigationPanel;
	public GameObject SelectedItem;
	public GameObject SelectedItemBackground;
	
	/// <summary>
	/// Holds the last camera coroutine started by OnHygieneChanged or OnHungerChanged. A newer one
	/// overwrites it, so only the latest can be stopped through
	/// StopCameraPathAnimationIfNeedIsFullfilled.
	/// </summary>
	private IEnumerator cameraPathAnimationIfNeedIsFullfilled;
	
	/// <summary>
	/// Both flags start true, so the need handlers do nothing until other code sets them false.
	/// Each handler sets its flag back to true, so its camera animation runs once per reset.
	/// </summary>
	public bool IsFeed = true;
	public bool IsCleaned = true;
	
	/// <summary>
	/// NavigationPanel is hidden by shrinking it to this scale rather than by deactivating it.
	/// SetVisibilityOfInventoryPanels and ActivateMenuCloseButton switch between this scale and
	/// normalScale.
	/// </summary>
	private Vector3 invisibleScale = Vector3.one * 0.0005f;
	private Vector3 normalScale = Vector3.one;
	
	public GameObject NeedOverlayFx;

	private bool hasTappedOnHedgehog;
	public GameObject DoubleTapMessage;

	private bool showFingerDoubleTap;
	private bool showFingerForFrogLiftUp;
	private Vector3 frogPosition;

	private UIPanel tutorialExplanationUIPanel;

	/// <summary>
	/// Caches the explanation panel's UIPanel, whose alpha the fade callbacks write. Event
	/// subscriptions wait for LaunchController's InitAwake.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		LaunchController.InitAwake += InitAwake;
		
		this.tutorialExplanationUIPanel = this.TutorialExplanationPanel.GetComponent<UIPanel>();
	}
	
	private void InitAwake()
	{
		NeedController.OnHygieneChanged += OnHygieneChanged;
		NeedController.OnHungerChanged += OnHungerChanged;
		
		// Removing the finger animation also fades the explanation panel out.
		FingerAnimationController.OnFingerRemove += HideTutorialExplanationPanel;
	}
	
	public void SetGuiForCheckPointZero()
	{
		AnchorTop.SetActive(false);
		AnchorButtom.SetActive(false);
	}
	
	/// <summary>
	/// Tweens the logo alpha over one second. Fading in also punches the logo's scale; fading out
	/// does not.
	/// </summary>
	public void PlayHiFrogLogoFadeAnimation(bool fadeIn)
	{
		if(fadeIn)
		{
			// iTween calls the method named by onupdate on onupdatetarget, passing the tweened
			// value, so SetHiFrogLogoAlphaValue must keep that exact name on this object.
			iTween.ValueTo(this.HiFrogLogoSprite.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f,
				"onupdate", "SetHiFrogLogoAlphaValue", "onupdatetarget", this.gameObject));
			iTween.PunchScale(this.HiFrogLogoSprite.gameObject, new Vector3(2f, 1f, 0f), 1f);
		}
		else
		{
			iTween.ValueTo(this.HiFrogLogoSprite.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f,
				"onupdate", "SetHiFrogLogoAlphaValue", "onupdatetarget", this.gameObject));
		}

	}
	
	private void SetHiFrogLogoAlphaValue(float alphaValue)
	{
		this.HiFrogLogoSprite.alpha = alphaValue;
	}
	
	/// <summary>
	/// Hides the top anchor and turns off the top-panel colliders. Shows the bottom anchor with all
	/// five need buttons at transparency 0 and shrinks the navigation panel.
	/// </summary>
	public void SetGuiForCheckPoint1()
	{
		WaterfallHills.Instance.DeactivateInvisibleEnvironmentSlots();
		
		AnchorTop.SetActive(false);

		SetColliderForTopButtons(false);
		TaskQuestButton.SetActive(false);
		ScreenshotVideoButton.SetActive(false);
		AchievementsButton.SetActive(false);
		
		AnchorButtom.SetActive(true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 0, true);
		SetVisibilityOfInventoryPanels(false);
	}
	
	/// <summary>
	/// Shows the top anchor but deactivates the level, karma, free-credits, quest, screenshot and
	/// achievements elements. The coin panel stays visible with its collider off.
	/// </summary>
	public void SetGuiForCheckPoint2()
	{
		AnchorTop.SetActive(true);
		
		LevelPanel.SetActive(false);
		KarmaPanel.SetActive(false);
		FreeCreditsButton.SetActive(false);
		SetColliderForTopButtons(false);
		TaskQuestButton.SetActive(false);
		ScreenshotVideoButton.SetActive(false);
		AchievementsButton.SetActive(false);

		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 0, true);
		SetVisibilityOfInventoryPanels(false);
	}
	
	/// <summary>
	/// Same as checkpoint 2, plus an enabled Buy collider, a hidden minigame pause button and the
	/// food button at half transparency.
	/// </summary>
	public void SetGuiForCheckPoint3()
	{
		AnchorTop.SetActive(true);
		
		LevelPanel.SetActive(false);
		KarmaPanel.SetActive(false);
		FreeCreditsButton.SetActive(false);
		SetColliderForTopButtons(false);
		TaskQuestButton.SetActive(false);
		ScreenshotVideoButton.SetActive(false);
		AchievementsButton.SetActive(false);
		
		BuyButton.collider.enabled = true;
		MinigamePauseButton.SetActive(false);
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 0.5f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 0, true);
		SetVisibilityOfInventoryPanels(false);
	}

	/// <summary>
	/// Acts only in the tutorial, with IsCleaned false and hygiene at least 100. Example: 99 does
	/// nothing; 100 marks the need met, shows the close-button path and starts the camera move.
	/// </summary>
	private void OnHygieneChanged(int hygiene, bool instantUpdate = false)
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial() && !IsCleaned && hygiene >= 100)
		{
			IsCleaned = true;
			
			ActivateMenuCloseButton();
						
			// The coroutine is stored before it starts so
			// StopCameraPathAnimationIfNeedIsFullfilled can stop this exact instance.
			cameraPathAnimationIfNeedIsFullfilled = FirstThreeMinutesController.Instance.StartCameraAnimation(new Vector3(0.55f, 0.55f, -5.5f), new Vector3(14f, -50.5f, 0f), 3f, 6f, 3f, true);
			StartCoroutine(cameraPathAnimationIfNeedIsFullfilled);
		}
		
	}
	
	/// <summary>
	/// Mirrors OnHygieneChanged for hunger, guarded by IsFeed, with its own camera target values.
	/// </summary>
	private void OnHungerChanged(int hunger)
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial() && !IsFeed && hunger >= 100)
		{
			IsFeed = true;
			
			ActivateMenuCloseButton();
			
			cameraPathAnimationIfNeedIsFullfilled = FirstThreeMinutesController.Instance.StartCameraAnimation(new Vector3(-1f, 0.85f, -5f), new Vector3(12f, 32f, 0f), 3f, 6f, 3f, true);
			StartCoroutine(cameraPathAnimationIfNeedIsFullfilled);
		}
		
	}
	
	public void StopCameraPathAnimationIfNeedIsFullfilled()
	{
		StopCoroutine(cameraPathAnimationIfNeedIsFullfilled);
	}
	
	/// <summary>
	/// Same as checkpoint 3, except hygiene is also shown at half transparency.
	/// </summary>
	public void SetGuiForCheckPoint4()
	{
		AnchorTop.SetActive(true);
		
		LevelPanel.SetActive(false);
		KarmaPanel.SetActive(false);
		FreeCreditsButton.SetActive(false);
		SetColliderForTopButtons(false);
		TaskQuestButton.SetActive(false);
		ScreenshotVideoButton.SetActive(false);
		AchievementsButton.SetActive(false);
		
		BuyButton.collider.enabled = true;
		MinigamePauseButton.SetActive(false);
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 0.5f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 0.5f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 0, true);
		SetVisibilityOfInventoryPanels(false);
	}
	
	/// <summary>
	/// Shows food, hygiene and fun at full opacity. Each collider is disabled after the helper
	/// call, so that call's collider setting is the one overridden and the buttons stay untappable.
	/// </summary>
	public void ShowButtonsForFunAnimation()
	{
		// Food
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 1f, true);
		FoodButton.collider.enabled = false;
		
		// Hygiene
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 1f, true);
		HygineButton.collider.enabled = false;
		
		// Fun
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 1f, true);
		FunButton.collider.enabled = false;
	}

	/// <summary>
	/// Picks the tutorial upgrade by checkpoint: 2 gives 30001 and reveals food, 3 gives 31001 and
	/// reveals hygiene, 5 gives 32001 with no button reveal. Any other checkpoint does nothing.
	/// </summary>
	public void ShowUpgradeItemAndNeedButton()
	{
		switch(FirstThreeMinutesController.Instance.CurrentCheckPoint)
		{
			case 2:
				NeedUpgradeController.Instance.StartUpgradeInTutorial(30001);
				StartCoroutine(ActivateBottomButtonAndStartFingerTapAnimationOnIt(FoodButton));
				break;

			case 3:
				NeedUpgradeController.Instance.StartUpgradeInTutorial(31001);
				StartCoroutine(ActivateBottomButtonAndStartFingerTapAnimationOnIt(HygineButton));
				break;
			case 5:
				NeedUpgradeController.Instance.StartUpgradeInTutorial(32001);
				break;
		}

	}
	
	/// <summary>
	/// Reveals a need button over about 2.2 s: an explanation step is chosen first, the overlay
	/// effect is added after 1 s, full opacity follows 0.2 s later, and the finger appears 1 s
	/// after that. Called from checkpoint 2, it shows step 3.
	/// </summary>
	IEnumerator ActivateBottomButtonAndStartFingerTapAnimationOnIt(GameObject needButton)
	{
		// show explanation label
		switch(FirstThreeMinutesController.Instance.CurrentCheckPoint)
		{
			case 1:
				ShowTutorialExplanationPanel(2);
				break;
			case 2:
				ShowTutorialExplanationPanel(3);
				break;
			// Checkpoint 3 leaves the explanation panel as it is.
			case 3:
				
				break;
			case 4:
				ShowTutorialExplanationPanel(7);
				break;
		}
			
		yield return new WaitForSeconds(1f);
		
		NGUITools.AddChild(needButton, this.NeedOverlayFx);
		
		yield return new WaitForSeconds(0.2f);
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(needButton, 1f, true);
		
		yield return new WaitForSeconds(1f);
		
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject(needButton);
	}
	
	/// <summary>
	/// Hides the top anchor. Food, hygiene and fun are visible but not tappable, and energy and
	/// customization are set to transparency 0.
	/// </summary>
	public void SetGuiForCheckPoint5()
	{
		AnchorTop.SetActive(false);
		
		LevelPanel.SetActive(false);
		KarmaPanel.SetActive(false);
		FreeCreditsButton.SetActive(false);
		SetColliderForTopButtons(false);
		TaskQuestButton.SetActive(false);
		ScreenshotVideoButton.SetActive(false);
		AchievementsButton.SetActive(false);
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 1f, true);
		FoodButton.collider.enabled = false;
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 1f, true);
		HygineButton.collider.enabled = false;
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 1f, true);
		FunButton.collider.enabled = false;
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 0, true);
		SetVisibilityOfInventoryPanels(false);
	}


	/// <summary>
	/// With afterLoad true, PlayBoostModeAnimation skips the upgrade package and the camera move.
	/// </summary>
	public void InitBoostModeAnimation(bool afterLoad = false)
	{
		StartCoroutine(PlayBoostModeAnimation(afterLoad));
	}

	/// <summary>
	/// After 2 s it locks buttons for 4 s and moves food, hygiene and fun to local x = width/2 −
	/// 100, width/2 and width/2 + 100 at y = height/2 − 5. Moves are staggered by 0.2 s and last
	/// 1.5 s each; width 1024 gives x 412, 512 and 612. The coroutine ends about 5.75 s after
	/// start.
	/// </summary>
	public IEnumerator AnimateNeedButtonsForBoostMode(bool inTutorial = false)
	{
		// The menu hide at the start and the menu show at the end happen only outside the
		// tutorial.
		if (!inTutorial)
		{
			MenuAnimationHandler.Instance.StartHideTopButtons();
			MenuAnimationHandler.Instance.StartHideLowerTopButtons();
		}
		float animationTime = 1.5f;
		yield return new WaitForSeconds(2.0f);
		GUIController.Instance.LockButtons(4.0f);
		iTween.MoveTo(this.FoodButton, iTween.Hash ("position",  new Vector3(UIHelper.Instance.GetWidth()/2 - 100, UIHelper.Instance.GetHeight()/2 - 5, FoodButton.transform.localPosition.z), 
			"islocal", true, "time", animationTime));
		iTween.MoveTo(this.HygineButton, iTween.Hash ("position",  new Vector3(UIHelper.Instance.GetWidth()/2, UIHelper.Instance.GetHeight()/2 - 5, HygineButton.transform.localPosition.z), "delay", 0.2f, 
			"islocal", true, "time", animationTime));
		iTween.MoveTo(this.FunButton, iTween.Hash ("position",  new Vector3(UIHelper.Instance.GetWidth()/2 + 100, UIHelper.Instance.GetHeight()/2 - 5, FunButton.transform.localPosition.z), "delay", 0.4f, 
			"islocal", true, "time", animationTime));
		
		// Energy and customization keep their x and z but jump straight to y = −200, with no
		// tween.
		Vector3 pos = this.EnergyButton.transform.localPosition;
		pos.y = -200; 
		this.EnergyButton.transform.localPosition = pos;
		pos = this.CustomizationButton.transform.localPosition;
		pos.y = -200; 
		this.CustomizationButton.transform.localPosition = pos;
		// Waits half the move time (0.75 s), then shows the boost overlay message for 4 s.
		yield return new WaitForSeconds(animationTime/2);
		MinigameUiEffects.Instance.ShowOverlayMessageForBoostMode(4f);
		yield return new WaitForSeconds(1.0f);
		yield return new WaitForSeconds(2.0f);
		if (!inTutorial)
		{
			MenuAnimationHandler.Instance.StartShowBottomButtons();
			MenuAnimationHandler.Instance.StartShowTopButtons();
			MenuAnimationHandler.Instance.StartShowLowerTopButtons();
		}
	}
	
	/// <summary>
	/// Runs the need-button animation in tutorial mode alongside itself, so the 5 s wait below
	/// elapses while that animation is still running. The whole sequence takes 6 s with afterLoad
	/// and 13 s without.
	/// </summary>
	private IEnumerator PlayBoostModeAnimation(bool afterLoad = false)
	{
		HideTutorialExplanationPanel();
		
		StartCoroutine(AnimateNeedButtonsForBoostMode(true));

		yield return new WaitForSeconds(5f);
		
		HideTutorialExplanationPanel();
		// Resets the top buttons to invisible before the top anchor is reactivated.
		StartCoroutine(MenuAnimationHandler.Instance.SetTopButtonsToInvisible(0));
		AnchorTop.SetActive(true);
				
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 0.5f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 0.5f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 0, true);
		
		MenuAnimationHandler.Instance.StartShowBottomButtons();
		
		MainMenuController.Instance.FunBonusBoostGui.SetActive(true);

		yield return new WaitForSeconds(1f);

		// Only a fresh run spawns the upgrade package and flies the camera; after a load, the
		// fun-button prompt follows straight away.
		if (!afterLoad)
		{
			Object.Instantiate(FirstThreeMinutesController.Instance.UpgradePackage);
			
			yield return new WaitForSeconds(1f);
		
			StartCoroutine(FirstThreeMinutesController.Instance.StartCameraAnimation(
				new Vector3(1f, 1.27f, -7.98f),
				new Vector3(15.4f, -10.2f, 0f), 
				3f, 4f, 2.5f, false));
			
			yield return new WaitForSeconds(6f);
		}
		
		// The fun button's collider is enabled only at the end of the sequence, together with
		// explanation step 10 and the finger prompt.
		FunButton.collider.enabled = true;
		ShowTutorialExplanationPanel(10);
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FunButton);
	}
	
	public void SetGuiForCheckPoint6()
	{
		AnchorTop.SetActive(false);
		AnchorButtom.SetActive(false);
	}
	
	/// <summary>
	/// Shows the top anchor with only the level panel, its collider off. Starts the bottom-button
	/// invisibility coroutine on this behaviour, then deactivates the bottom anchor.
	/// </summary>
	public void SetGuiForCheckPoint7()
	{
		AnchorTop.SetActive(true);
		LevelPanel.SetActive(true);
		SetColliderForTopButtons(false);
		KarmaPanel.SetActive(false);
		FreeCreditsButton.SetActive(false);
		TaskQuestButton.SetActive(false);
		AchievementsButton.SetActive(false);
		ScreenshotVideoButton.SetActive(false);
		
		StartCoroutine(MenuAnimationHandler.Instance.SetBottomButtonsToInvisible(0));
		AnchorButtom.SetActive(false);
	}
	
	/// <summary>
	/// Reactivates the bottom anchor, forces GUIController's bottom anchor alpha to 1, sets every
	/// need button to transparency 0 and shrinks the navigation panel.
	/// </summary>
	public void SetGuiForCheckPoint8()
	{
		AnchorButtom.SetActive(true);
		
		GUIController.Instance.AnchorBottom.alpha = 1;
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 0, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 0, true);
		SetVisibilityOfInventoryPanels(false);
	}
	
	/// <summary>
	/// Hygiene is set to half transparency and customization to full opacity, both with colliders
	/// off.
	/// </summary>
	public void SetGuiForCheckPoint8AfterSnowAnimation()
	{
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 0.5f, true);
		HygineButton.collider.enabled = false;
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 1, true);
		CustomizationButton.collider.enabled = false;
	}
	
	/// <summary>
	/// Restores the top area with karma and free credits. Food, hygiene, fun and customization are
	/// visible but not tappable, and energy stays transparent. The task quest button is activated
	/// at transparency 0, gets the overlay effect after 1 s and full opacity 0.2 s later.
	/// </summary>
	public IEnumerator SetGuiForCheckPoint8AfterFinishExplanationPanel()
	{
		HideTutorialExplanationPanel();
		
		AnchorTop.SetActive(true);
		
		KarmaPanel.SetActive(true);
		FreeCreditsButton.SetActive(true);
		SetColliderForTopButtons(false);
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 1f, true);
		FoodButton.collider.enabled = false;		

		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 1f, true);
		HygineButton.collider.enabled = false;

		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 1f, true);
		FunButton.collider.enabled = false;
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 0, true);
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 1, true);
		CustomizationButton.collider.enabled = false;
		
		GUIController.Instance.AnchorTop.alpha = 1;
		GUIController.Instance.AnchorBottom.alpha = 1;
		
		TaskQuestButton.SetActive(true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(TaskQuestButton, 0f, true);

		ScreenshotVideoButton.SetActive(false);
		AchievementsButton.SetActive(false);
		
		MenuAnimationHandler.Instance.StartShowTopButtons();
		MenuAnimationHandler.Instance.StartShowLowerTopButtons();
		MenuAnimationHandler.Instance.StartShowBottomButtons();
		
		yield return new WaitForSeconds(1.0f);
		
		NGUITools.AddChild(TaskQuestButton, this.NeedOverlayFx);
		
		yield return new WaitForSeconds(0.2f);
		
		UIHelper.Instance.SetTransparencyAndColliderForWidget(TaskQuestButton, 1f, true);
	}
	
	/// <summary>
	/// Final tutorial layout: top colliders enabled and all need buttons at full opacity. The
	/// achievement and screenshot buttons depend on quest progress, the level and PlayerPrefs
	/// flags.
	/// </summary>
	public void SetGuiForCheckPoint9()
	{		
		AnchorTop.SetActive(true);
		KarmaPanel.SetActive(true);
		FreeCreditsButton.SetActive(true);

		SetColliderForTopButtons(true);

		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 1f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 1f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 1f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(EnergyButton, 1f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 1f, true);

		// ShowTooltipp does nothing unless the menu is closed and no toy session or timebreaker is
		// running.
		ShowTooltipp();
		// Achievements appear if special quest 0 was seen, the current quest id is above 0 or the
		// level is above 1. Otherwise the stored ShowAchievementButton flag decides.
		if (TaskQuestController.Instance.HasSeenSpecialQuestToActivateNewButton(0) || TaskQuestController.Instance.GetCurrentQuestID() > 0 || LevelController.Instance.GetCurrentLevel() > 1)
		{
			AchievementsButton.SetActive(true);
		}
		else
		{
			AchievementsButton.SetActive(PlayerPrefs.GetInt("ShowAchievementButton", 0) == 1);
		}
		// MenuAnimationHandler's coroutine runs on this behaviour, not on the handler.
		StartCoroutine(MenuAnimationHandler.Instance.ShowFingerOnTaskQuestForFirstQuest());

		// Until special quest 1 has been seen, the task quest button gets a finger prompt and the
		// screenshot button follows its stored flag.
		if (TaskQuestController.Instance.HasSeenSpecialQuestToActivateNewButton(1))
		{
			ScreenshotVideoButton.SetActive(true);
		}
		else
		{
			UIHelper.Instance.SetTransparencyAndColliderForWidget(TaskQuestButton, 1f, true);
			FingerAnimationController.Instance.StartFingerAnimationAtGameObject(TaskQuestButton);
			ScreenshotVideoButton.SetActive(PlayerPrefs.GetInt("ShowScreenshotButton", 0) == 1);
		}
		// Stores the screenshot flag once quest 1 is reached, so later runs show the button.
		// Example: quest 0 with the flag at 0 hides it; quest 1 stores 1 and shows it.
		if (TaskQuestController.Instance.GetCurrentQuestID() >= 1)
		{
			PlayerPrefs.SetInt("ShowScreenshotButton", 1);
			ScreenshotVideoButton.SetActive(PlayerPrefs.GetInt("ShowScreenshotButton", 0) == 1);
		}
		
		AnchorButtom.SetActive(true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FoodButton, 1f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(HygineButton, 1f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(FunButton, 1f, true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationButton, 1f, true);

		// Restores the navigation panel to normal scale.
		SetVisibilityOfInventoryPanels(true);
		
		StageGuiController.Instance.ActiveStageButtons();
	}
	
	/// <summary>
	/// Toggles only the BoxColliders of the four top panels; their active state is left as it is.
	/// </summary>
	private void SetColliderForTopButtons(bool enableCollider)
	{
		this.LevelPanel.GetComponent<BoxCollider>().enabled = enableCollider;
		this.CoinPanel.GetComponent<BoxCollider>().enabled = enableCollider;
		this.KarmaPanel.GetComponent<BoxCollider>().enabled = enableCollider;
		this.FreeCreditsButton.GetComponent<BoxCollider>().enabled = enableCollider;
	}
	
	/// <summary>
	/// Scaling leaves the panel's GameObject active while it is hidden.
	/// </summary>
	private void SetVisibilityOfInventoryPanels(bool enablePanels)
	{
		if(enablePanels)
		{
			NavigationPanel.transform.localScale = normalScale;
		}
		else
		{
			NavigationPanel.transform.localScale = invisibleScale;
		}
	}
	
	/// <summary>
	/// After a need is met, the player can only close the menu: the navigation panel shows, Buy and
	/// food colliders are disabled, and inventory colliders are destroyed. A finger points at the
	/// panel after 5 s.
	/// </summary>
	public void ActivateMenuCloseButton()
	{
		NavigationPanel.transform.localScale = normalScale;
		BuyButton.collider.enabled = false;
		DestroyColliderOfFirstChildOfInventoryItems();

		FoodButton.collider.enabled = false;
		
		StartCoroutine(ShowFingerAtMenuCloseButton());			
	}
	
	public void DestroyColliderOfFirstChildOfInventoryItems()
	{
		// Destroys every BoxCollider returned for InventoryTable and its descendants, not just the
		// first child's. Destroyed colliders are gone, so enabling later cannot bring them back.
		BoxCollider[] itemBoxCollider = MenuAnimationHandler.Instance.InventoryTable.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider boxCollider in itemBoxCollider)
		{
			Destroy(boxCollider);
		}
	}
	
	private IEnumerator ShowFingerAtMenuCloseButton()
	{
		yield return new WaitForSeconds(5f);
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject(NavigationPanel);					
	}
	
	private void ShowTooltipp()
	{
		if(MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed)
		{
			return;
		}
		
		if(ToyController.Instance.PlayingWithToySession || TimebreakerController.Instance.IsInTimebreaker)
		{
			return;
		}
		
		TaskQuestController.Instance.SetFreeTaskLabel();
	}
	
	/// <summary>
	/// Cancels any pending disable from HideTutorialExplanationPanel, so a hide followed quickly by
	/// a show leaves the panel active. The fade starts from the current alpha to avoid a jump
	/// mid-fade.
	/// </summary>
	public void ShowTutorialExplanationPanel(int explanationStep)
	{
		this.TutorialExplanationPanel.SetActive(true);
		CancelInvoke("DisableTutorialExplanationPanel");
		
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", this.tutorialExplanationUIPanel.alpha, 
			"to", 1f,
			"time",0.5f,
			"easetype",iTween.EaseType.easeInOutQuint,
			"onupdate", "FadeInOutTutorialExplanationPanel",
			"onupdatetarget", this.gameObject));
		
		this.TutorialExplanationPanel.GetComponent<TutorialExplanationPanel>().InitExplanationPanel(explanationStep);
	}
	
	/// <summary>
	/// Fades from the current alpha to 0 over 0.5 s, so a fade-in in progress reverses smoothly.
	/// </summary>
	public void HideTutorialExplanationPanel()
	{
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", this.tutorialExplanationUIPanel.alpha, 
			"to", 0f,
			"time",0.5f,
			"easetype",iTween.EaseType.easeInOutQuint,
			"onupdate", "FadeInOutTutorialExplanationPanel",
			"onupdatetarget", this.gameObject));
		
		// Deactivated 1 s later, after the 0.5 s fade has ended. A ShowTutorialExplanationPanel
		// call made before then cancels this Invoke.
		Invoke("DisableTutorialExplanationPanel", 1f);
	}
	
	private void DisableTutorialExplanationPanel()
	{
		this.TutorialExplanationPanel.SetActive(false);
	}
	
	/// <summary>
	/// iTween onupdate target for both fades; it must keep this name.
	/// </summary>
	private void FadeInOutTutorialExplanationPanel(float value)
	{
		this.tutorialExplanationUIPanel.alpha = value;
	}
}
