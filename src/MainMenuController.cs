using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour 
{
	public static MainMenuController Instance;
	public GameObject HygieneBackgroundButton;
	public GameObject HygieneCloseButton;
	public GameObject FunBackgroundButton;
	public GameObject FunCloseButton;
	public GameObject FunBonusBoostGui;
	public GameObject EnergyBackgroundButton;
	public GameObject EnergyCloseButton;
	public GameObject CustomizationBackgroundButton;
	public GameObject CustomizationCloseButton;
	public CategoryIndicator CategoryIndicator;
	ItemCategory actualItemCategory;
	float frogPositionX;
	int actualCameraSlotDirection;
	bool bonusBoostModeIsActive = false;
	Camera backgroundCamera;
	public GameObject GestureCoin;
	
	void Awake()
	{
		Instance = this;
		BonusBoostController.OnBonusBoostModeTriggered += SetFunButtonDependingOnBoostMode;
		backgroundCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").camera;
	}
	
	void SetFunButtonDependingOnBoostMode(BonusBoostController.BonusBoostMode a_bonusBoostMode, int a_remainingBonusBoostTimeInMinutes)
	{
		if (a_bonusBoostMode == BonusBoostController.BonusBoostMode.IsActive)
			bonusBoostModeIsActive = true;
		else
			bonusBoostModeIsActive = false;
		
		// The boost display is never turned on during the tutorial, but bonusBoostModeIsActive is
		// still recorded. ResetBottomButtons may show it later.
		if (FirstThreeMinutesController.Instance.IsInTutorial() == false)
			FunBonusBoostGui.SetActive(bonusBoostModeIsActive);
	}
	
	#region Init Menu
	/// <summary>
	/// Init and open menu.
	/// </summary>
	/// <param name="itemCategory">Item category.</param>
	public void InitMenu(ItemCategory itemCategory, int id = -1, bool fromTaskGoToOrLevelUpButton = false)
	{
		//Activate background camera if he is deactivated
		backgroundCamera.gameObject.SetActive(true);
		
		//Tutorial finger handling
		if (FirstThreeMinutesController.Instance.IsInTutorial() == true)
			FingerAnimationController.Instance.RemoveFingerAnimation();
		
		//Inventory Food Init
		if (itemCategory == ItemCategory.Food) 
		{
			//Reset Bottom Buttons
			ResetBottomButtons();
			//Close FotoVideoSelection
			ScreenshotVideoGUIController.Instance.CloseScreenshotVideoSelection(ScreenshotVideoGUIController.FotoVideoCloseMethod.Close);
			
			if ( !FirstThreeMinutesController.Instance.IsInTutorial())
			{
				//Set Alpha for food Button
				SetAlphaForMenuButton(FirstThreeMinutesGuiController.Instance.FoodButton, 1f);
				//Set Alpha for Hygiene Button
				SetAlphaForMenuButton(FirstThreeMinutesGuiController.Instance.HygineButton, 1f);
				//Set Alpha for Fun Button
				SetAlphaForMenuButton(FirstThreeMinutesGuiController.Instance.FunButton, 1f);
				//Set Alpha for Energy Button
				SetAlphaForMenuButton(FirstThreeMinutesGuiController.Instance.EnergyButton, 1f);
				//Set Alpha for Customization Button
				SetAlphaForMenuButton(FirstThreeMinutesGuiController.Instance.CustomizationButton, 1f);
				//CloseLevelCustomizationPreInventoryAfterClickOnOtherCategory
				CloseLevelCustomizationPreInventoryAfterClickOnOtherCategory();
			}
			//Deactivate Stage Buttons
			StageGuiController.Instance.DeactivateStageButtons();
			//Deactivate Anchor Top Buttons
			GUIController.Instance.HideAnchorTopButtons();
		}
		
		//Change Menustate, when it's closed
		if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed) 
			MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.Opening;
		
		//Init Inventory
		Inventory.Instance.InitInventory(itemCategory, id, false, fromTaskGoToOrLevelUpButton);
		
		//Start OpenMenu logic
		StartCoroutine(OpenMenu(itemCategory, id, fromTaskGoToOrLevelUpButton));
	}
	
	/// <summary>
	/// Opens the menu after end of frame.
	/// </summary>
	/// <returns>The menu.</returns>
	IEnumerator OpenMenu(ItemCategory itemCategory, int id, bool fromTaskGoToOrLevelUpButton)
	{
		actualItemCategory = itemCategory;
		// Waiting until the end of the frame lets InitInventory, called just before in InitMenu,
		// finish its setup before the open animation and camera move start.
		yield return new WaitForEndOfFrame();
		switch (itemCategory) 
		{
		case ItemCategory.Food :
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.FoodInventoryOpen, fromTaskGoToOrLevelUpButton, false);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Hunger);
			break;
		case ItemCategory.Sponge :
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.HygieneSpongeInventoryOpen, fromTaskGoToOrLevelUpButton, false);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Hygiene);
			break;
		case ItemCategory.Medicine :
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.HygieneMedicineInventoryOpen, fromTaskGoToOrLevelUpButton, true);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Hygiene, true);
			break;
		case ItemCategory.Potion :
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.HygienePotionInventoryOpen, fromTaskGoToOrLevelUpButton, true);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Hygiene, true);
			break;
		case ItemCategory.Minigame :
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.MinigameInventoryOpen, fromTaskGoToOrLevelUpButton, true);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Fun);
			// The minigame and toy inventories hide the frog behind a blur of 3 at speed 10. The
			// shelter inventory does the opposite and shows the frog again.
			HideFrogForInventory(true,10f, 3f);
			break;
		case ItemCategory.Toy :
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.ToyInventoryOpen, fromTaskGoToOrLevelUpButton, true);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Fun);
			HideFrogForInventory(true,10f, 3f);
			break;
		case ItemCategory.ShelterCustomization :
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.ShelterInventoryOpen, fromTaskGoToOrLevelUpButton, true);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.Energy);
			ShowFrogAfterInventory(false, 10f);
			break;
		case ItemCategory.Hat :
		case ItemCategory.Glasses :
		case ItemCategory.CustomizeSuits :
		case ItemCategory.CustomizeColor :
		case ItemCategory.CustomizeEyeColor :
		case ItemCategory.EventHat :
		case ItemCategory.EventGlasses :
		case ItemCategory.EventSuit:
			//Start Animation
			MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.FrogCustomizationInventoryOpen, fromTaskGoToOrLevelUpButton, true);
			//Change Camera Position
			MenuCamera.Instance.SetCameraToMenuMode(true, EffectType.None, true);
			// The customization buttons appear only after this 0.3-second wait, which lets the
			// camera move into place first.
			yield return new WaitForSeconds(0.3f);
			CustomizationGuiController.Instance.ShowCustomizationFrogButtons();
			CustomizationGuiController.Instance.AdjustFrogCustomizationBubbles(itemCategory);
			break;
		case ItemCategory.LittleEnvCustomization :
		case ItemCategory.MiddleEnvCustomization :
		case ItemCategory.BigEnvCustomization :
		case ItemCategory.EventMiddleEnvCustomization:
		case ItemCategory.EventBigEnvCustomization:
			//Start Level Customization
			InitAndOpenLevelCustomization(itemCategory, fromTaskGoToOrLevelUpButton);
			break;
		default :
			DebugController.LogWarning("OpenMenu for ItemCategory '" + itemCategory + "' not implemented!");
			break;
		}
	}
	
	public IEnumerator InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory itemCategory, int id = -1)
	{
		//Switch between an other item category
		if (actualItemCategory != itemCategory)
		{
			//When switch then wait before close frog customization cat
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			//ReCustomize Frog when mirror turned
			ItemController.Instance.ReCustomize();
			// actualItemCategory is updated only when the category really changes. Picking the
			// same category again leaves the inventory as it is.
			actualItemCategory = itemCategory;
			Inventory.Instance.InitInventory(itemCategory, id, true, false);
			//Move Frog Costumization Buttons to separate from new customization
			CustomizationGuiController.Instance.AdjustFrogCustomizationBubbles(itemCategory);
		}
	}
	
	private void InitAndOpenLevelCustomization(ItemCategory itemCategory, bool fromTaskGoToOrLevelUpButton)
	{
		//Deactivate Stage Buttons
		StageGuiController.Instance.DeactivateStageButtons();
		//Show Level Customization Buttons
		CustomizationGuiController.Instance.HideCustomizationLevelButtons(false);
		//Start Animation
		MenuAnimationHandler.Instance.OnMenuButtonClicked(MenuAnimationHandler.MenuStates.LevelCustomizationInventoryOpen, fromTaskGoToOrLevelUpButton, true);
		//init siode for rotate environment camera
		actualCameraSlotDirection = EnvironmentCustomizationController.Instance.GetCameraRotateDirectionForCurrentCustomizationSlot();
		//Play Hedgehog Animation
		if (HedgehogController.Instance != null && !fromTaskGoToOrLevelUpButton)
			HedgehogController.Instance.PlayPresentAnimation((actualCameraSlotDirection == -1) ? Enums.Direction.Left : Enums.Direction.Right);
		//different camera position for differnt level slots
		switch (itemCategory) 
		{
			//set camera for little cereal
			case ItemCategory.LittleEnvCustomization :
				StartCoroutine( MenuCamera.Instance.SetCameraToCustomizationSlot(new Vector3(0f,0.2f,-6.5f), actualCameraSlotDirection));
				break;
			//set camera for middlecereal wall
			case ItemCategory.MiddleEnvCustomization :
			case ItemCategory.EventMiddleEnvCustomization :
				StartCoroutine( MenuCamera.Instance.SetCameraToCustomizationSlot(new Vector3(0f,0.6f, -8.2f),actualCameraSlotDirection));
				break;
			//set camera for whole cereal
			case ItemCategory.BigEnvCustomization :
			case ItemCategory.EventBigEnvCustomization :
				StartCoroutine( MenuCamera.Instance.SetCameraToCustomizationSlot(new Vector3(0,1f,-9f), actualCameraSlotDirection));		
				break;
		}
	}
	
	public void InitLevelCustomizationDependingOnMode(ItemCategory itemCategory)
	{
		actualItemCategory = itemCategory;
		//Init Inventory
		Inventory.Instance.InitInventory(itemCategory, -1, true, false);
	}
	
	public void InitAndOpenLevelCustomizationFromLevelUp(ItemCategory itemCategory, int id = -1)
	{
		StageGuiController.Instance.ActiveStageButtons();
		//Jump Out Of Scene
		Walker.Instance.JumpOutOfScene(1,true,-4);
		//Jump Out Hedgehog in Pose
		HedgehogController.Instance.ShowHedgehog(1.7f,0f,HedgehogController.HedgehogState.Customization);
		CustomizationGuiController.Instance.ShowCustomizationLevelButtons(true, true);
		
		switch(itemCategory)
		{
		// Only the non-event environment categories reset the slot to the universal slot. Event
		// categories keep whatever slot is currently selected.
		case ItemCategory.LittleEnvCustomization :
		case ItemCategory.MiddleEnvCustomization :
		case ItemCategory.BigEnvCustomization :
			EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationSlotInCurrentStage(EnvironmentCustomizationSlotType.UniversalEnvironmentSlot);
			break;
		}
		// This passes true as the third argument, so the menu opens as coming from a level-up and
		// the hedgehog presenting animation is skipped.
		InitMenu(itemCategory, id, true);
	}
	#endregion
	
	#region Open Pre Inventories
	/// <summary>
	/// Opens the hygiene pre inventory.
	/// </summary>
	public void OpenHygienePreInventory()
	{
		//FirstThreeMinutesController
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			//Prepare Menu For Open Pre Inventory
			PrepareMenuForOpenPreInventory();
			//Deactivate Fun Preinventory Buttons If Open
			MenuAnimationHandler.Instance.DeactivateFunPreInventoryButtons();
			//Activate Background Button And Close Buttons
			HygieneCloseButton.SetActive(true);
			HygieneBackgroundButton.SetActive(false);
			SetAlphaForMenuButton(HygieneCloseButton, 1f);
			HygieneCloseButton.collider.enabled=true;
		}
		else
		{
			//Set Alpha For Not Active Buttons.
			SetAlphaForMenuButton(FirstThreeMinutesGuiController.Instance.HygineButton, 0.5f);
			FirstThreeMinutesGuiController.Instance.HygineButton.collider.enabled = false;
			//After Frog Gives The Hint
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 3)
				StartCoroutine(StartFingerAnimationOnPreInventoryButton(MenuAnimationHandler.Instance.ButtonHygieneSponge));
			//After Frog Take The Soup
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 8)
				StartCoroutine(StartFingerAnimationOnPreInventoryButton(MenuAnimationHandler.Instance.ButtonHygieneMedicine));
		}
		
		//Deactivate Stage Buttons
		DeactivateStageAndSetFrogToMenuState(true);
		//Open Hygiene Pre Inventory
		MenuAnimationHandler.Instance.OpenHygienePreInventory();
	}
	
	/// <summary>
	/// Opens the fun pre inventory.
	/// </summary>
	public void OpenFunPreInventory()
	{
		//FirstThreeMinutesController
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			//Prepare Menu For Open Pre Inventory
			PrepareMenuForOpenPreInventory();
			//Activate Background Buttons And Close Buttons
			FunCloseButton.SetActive(true);
			FunBackgroundButton.SetActive(false);	
			SetAlphaForMenuButton(FunCloseButton, 1f);
			FunCloseButton.collider.enabled=true;
			
			FunBonusBoostGui.SetActive(false);
		}
		else
		{
			//Set Alpha For Not Active Buttons.
			SetAlphaForMenuButton(FirstThreeMinutesGuiController.Instance.FunButton, 0.5f);
			FirstThreeMinutesGuiController.Instance.FunButton.collider.enabled = false;
			//Start Animation For Play With Frog
			StartCoroutine(StartFingerAnimationOnPreInventoryButton(MenuAnimationHandler.Instance.ButtonFunMiniGames));
		}
		
		//Deactivate Stage Buttons
		DeactivateStageAndSetFrogToMenuState(true);
		//Open Fun Pre Inventory
		MenuAnimationHandler.Instance.OpenFunPreInventory();
	}
	
	/// <summary>
	/// Opens the energy pre inventory.
	/// </summary>
	public void OpenEnergyPreInventory()
	{
		//Prepare Menu For Open Pre Inventory
		PrepareMenuForOpenPreInventory();
		//Activate Background Buttons And Close Buttons
		EnergyCloseButton.SetActive(true);
		EnergyBackgroundButton.SetActive(false);
		SetAlphaForMenuButton(EnergyCloseButton, 1f);	
		EnergyCloseButton.collider.enabled=true;
		//Deactivate Stage Buttons
		DeactivateStageAndSetFrogToMenuState(true);
		//Open Energy Pre Inventory
		MenuAnimationHandler.Instance.OpenEnergyPreInventory();
	}
	
	/// <summary>
	/// Opens the customization pre inventory.
	/// </summary>
	public void OpenCustomizationPreInventory()
	{
		//Prepare Menu For Open Pre Inventory
		PrepareMenuForOpenPreInventory();
		//Activate Background Buttons And Close Buttons
		CustomizationCloseButton.SetActive(true);
		UIHelper.Instance.SetTransparencyAndColliderForWidget(CustomizationCloseButton, 1, true);
		
		if ( FirstThreeMinutesController.Instance.IsInTutorial()) 
		{
			CustomizationCloseButton.collider.enabled=false;
		}
		else
		{
			CustomizationCloseButton.collider.enabled=true;
		}
		
		CustomizationBackgroundButton.SetActive(false);	
		
		//Deactivate Stage Buttons
		DeactivateStageAndSetFrogToMenuState(true);
		//Open Customization Pre Inventory
		MenuAnimationHandler.Instance.OpenCustomizationPreInventory();
		
		//finger and button animations in tutorial
		if ( FirstThreeMinutesController.Instance.IsInTutorial()) 
		{
			StartCoroutine(StartFingerAnimationOnPreInventoryButton(MenuAnimationHandler.Instance.ButtonCustomizationFrog));
		}
		// The customization-level finger hint depends only on quest 1 not being done yet,
		// independent of the tutorial state, so both finger hints can start at once.
		if (TaskQuestController.Instance.GetCurrentQuestID() == 1 && TaskQuestController.Instance.CheckIfTaskIsDone(1) == false)
			StartCoroutine(StartFingerAnimationOnPreInventoryButton(MenuAnimationHandler.Instance.ButtonCustomizationLevel));
	}
	
	/// <summary>
	/// Prepares the menu for open pre inventory.
	/// </summary>
	private void PrepareMenuForOpenPreInventory()
	{
		// The bottom buttons are reset first, so the switch below only has to close whichever
		// pre-inventory was open before.
		ResetBottomButtons();
		switch(MenuAnimationHandler.Instance.MenuState)
		{
			//Deactivate Hygiene Pre Inventory
			case MenuAnimationHandler.MenuStates.HygienePreInventoryOpen :
				MenuAnimationHandler.Instance.DeactivateHygienePreInventoryButtons();
				break;
			//Deactivate Fun Pre Inventory
			case MenuAnimationHandler.MenuStates.FunPreInventoryOpen :
				MenuAnimationHandler.Instance.DeactivateFunPreInventoryButtons();
				break;
			//Deactivate Customization Pre Inventory
			case MenuAnimationHandler.MenuStates.CustomizationPreInventoryOpen :
				//Move Frog Buttons back to default position
				CloseLevelCustomizationPreInventoryAfterClickOnOtherCategory();
				//Deactivate Customization Pre Inventory Buttons
				StartCoroutine( MenuAnimationHandler.Instance.DeactivateCustomizationPreInventoryButtonsWithDelay(false) );
				break;
			//Close Level Customization Pre Inventory
			case MenuAnimationHandler.MenuStates.LevelCustomizationPreInventoryOpen :
				// The frog and hedgehog are reset while the state still reads
				// LevelCustomizationPreInventoryOpen, because the reset only acts in that state.
				// Closing the menu first would change the state and skip it.
				ResetFrogAndHedghogAfterCloseOrChangeCategory();
				MenuAnimationHandler.Instance.CloseMenu(false, true);
				break;
			//Deactivate Energy Pre Inventory
			case MenuAnimationHandler.MenuStates.ShelterPreInventoryOpen :
				MenuAnimationHandler.Instance.DeactivateEnergyPreInventoryButtons();
				break;
			//Close MediaMenu
			case MenuAnimationHandler.MenuStates.FotoVideoPreInventoryOpen :
				MultimediaFeatureController.Instance.ActionCloseMediaMenu();
				break;
		}
		//Deactivate Anchor Top Buttons
		GUIController.Instance.HideAnchorTopButtons();
	}
	
	/// <summary>
	/// Implements finger animations time and shows inventory after that time.
	/// </summary>
	/// <returns>The fing animation to open inventory.</returns>
	/// <param name="go">Button to point at.</param>
	private IEnumerator StartFingerAnimationOnPreInventoryButton(GameObject go)
	{
		// The finger hint waits 0.2 seconds before starting, which lets the pre-inventory buttons
		// begin animating into place first.
		yield return new WaitForSeconds(0.2f );
		FingerAnimationController.Instance.StartFingerAnimationAtGameObject(go, false);
	}
	#endregion
	
	/// <summary>
	/// Set Alpa As Steered Mode With Tweens.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="targetAlpha">Target alpha.</param>
	private void SetAlphaForMenuButton(GameObject go, float targetAlpha)
	{
		MenuAnimationHandler.Instance.SetAlphaForBottomButton(go, targetAlpha);
	}
	
	public void OpenLevelCustomizationPreInventory( bool firstInit = true)
	{
		StartCoroutine(MenuAnimationHandler.Instance.DeactivateCustomizationPreInventoryButtonsWithDelay(false));

		// A wish is treated as a customization wish only for the middle and big environment
		// categories. It forces the first-init layout and always shows the close button.
		bool isWishCustomization = (WishController.Instance != null && WishController.Instance.HasActiveWish && (WishController.Instance.WishItemCategory == ItemCategory.MiddleEnvCustomization || WishController.Instance.WishItemCategory == ItemCategory.BigEnvCustomization));


		if (firstInit || isWishCustomization)
		{
			CustomizationGuiController.Instance.ShowCustomizationLevelButtons(true, false);
			if (isWishCustomization)
			{
				CustomizationCloseButton.SetActive(true);
			}
		}
		else
		{
			CustomizationBackgroundButton.SetActive(false);	
			CustomizationCloseButton.SetActive(true);
			CustomizationGuiController.Instance.ShowCustomizationLevelButtons(false, false);
		}
		EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationMode( EnvironmentCustomizationController.EnvironmentCustomizationMode.Environment);
		// The state is set directly, without an animation, and this in turn triggers
		// OnMenuStateChangedHandler.
		MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.LevelCustomizationPreInventoryOpen;
		
		SoundController.Instance.LowerFrogVolume();
		
		StageGuiController.Instance.ActiveStageButtons();
		//Jump Out Of Scene
		Walker.Instance.JumpOutOfScene(1,true,-4);
		//Jump Out Hedgehog in Pose
		HedgehogController.Instance.ShowHedgehog(1.7f,0f,HedgehogController.HedgehogState.Customization);
	}
	
	/// <summary>
	/// Opens the foto video pre inventory.
	/// </summary>
	public void OpenFotoVideoPreInventory()
	{
		//Open Foto Video Pre Inventory
		MenuAnimationHandler.Instance.OpenFotoVideoPreInventory();
		//Deactivate Stage Buttons
		DeactivateStageAndSetFrogToMenuState(true);
	}
	
	private void CloseLevelCustomizationPreInventoryAfterClickOnOtherCategory()
	{
		// This must run while the level-customization state is still current, or the frog and
		// hedgehog are not reset.
		ResetFrogAndHedghogAfterCloseOrChangeCategory();
		CustomizationCloseButton.SetActive(false);
		CustomizationGuiController.Instance.HideCustomizationLevelButtons(true);
		EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationMode( EnvironmentCustomizationController.EnvironmentCustomizationMode.None);
	}
	
	/// <summary>
	/// Closes the pre inventory.
	/// Deactivate Background And Close Buttons.
	/// Start Animation.
	/// </summary>
	public void ClosePreInventory(bool fromFotoVideoButton = false)
	{	
		//Reset Buttons
		ResetBottomButtons();
		//Reset Frog And Hedghog
		ResetFrogAndHedghogAfterCloseOrChangeCategory();
		
		//CloseMenu without motion
		MenuAnimationHandler.Instance.CloseMenu(false, true);
		
		if (!fromFotoVideoButton)
		{
			//send mail, facebook, twitter, save buttons
			GUIController.Instance.ShowAnchorTopButtons();
		}
		
		//Stop Playing Animation
		LookController.Instance.StopLookAtModeNow(LookController.Instance.LookAtSettings.MenuLeftSpeedFacter);
		AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuUnlock);
        //Activate Stage Buttons
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			StageGuiController.Instance.ActiveStageButtons();
		}
        
        if (IllnessController.Instance.IsIll)
        {
        	MenuAnimationHandler.Instance.AnimateHygieneIcon = true;
        }
        
        // The bonus boost display hidden by OpenFunPreInventory is shown again here if the boost
        // is still running.
        if (BonusBoostController.Instance.IsInBonusMode())
        	FunBonusBoostGui.SetActive(true);
	}
	
	public void ResetFrogAndHedghogAfterCloseOrChangeCategory()
	{
		if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.LevelCustomizationPreInventoryOpen ||
			MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.LevelCustomizationInventoryOpen)
		{
			Walker.Instance.JumpBackIntoScene(true, Enums.Direction.Left);
			//Jump Out Hedgehog in Pose
			HedgehogController.Instance.HideHedgehog(Enums.Direction.Right);
			SoundController.Instance.RestoreFrogVolume();
		}
	}
	
	/// <summary>
	/// Closes the menu.
	/// Start Animation.
	/// </summary>
	public void CloseMenu(bool doNotUseCameraMotionToCloseMenu = false)
	{
		//remove frog from bacground camera
		if (doNotUseCameraMotionToCloseMenu)
		{
			ShowFrogAfterInventory(true, 10f);
		}
		
		//deactivate marker
		this.CategoryIndicator.OnCloseCategoryIndicator();
		
		//CloseMenu
		StartCoroutine(MoveCameraBackToGameModeAfterInvoke(doNotUseCameraMotionToCloseMenu));
		
		//Activate Stage Buttons
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			//do not close frog menu when we are in timebreaker and sleeping at the same time
			if(!TimebreakerController.Instance.IsInTimebreaker || !SleepController.Instance.IsSleeping)
			{
				//Stop Playing Animation
				AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuUnlock);
				
				LookController.Instance.StopLookAtModeNow(LookController.Instance.LookAtSettings.MenuLeftSpeedFacter);
			}
			StageGuiController.Instance.ActiveStageButtons();
		}
	}
	
	IEnumerator MoveCameraBackToGameModeAfterInvoke(bool doNotUseCameraMotionToCloseMenu)
	{
		// The camera goes back only after a 0.2-second wait, which gives the closing animation
		// time to start first.
		yield return new WaitForSeconds(0.2f);
		
		MenuCamera.Instance.SetCameraToMenuMode(false, EffectType.None, doNotUseCameraMotionToCloseMenu);
	}
	
	public void CloseMenuBeforePlayMiniGameOrToy(bool moveCameraBackToGameMode)
	{
		//boost camera height to see the frog element
		if (CameraPathController.Instance.UseNewCameraMotion && moveCameraBackToGameMode == false)
			CameraPathController.Instance.MoveCameraToCenterOfStage(false);
		
		//Reset Buttons
		ResetBottomButtons();
		//Remove Frog From Background Camera
		ShowFrogAfterInventory(true, 10f);
		//Stop Looking
		LookController.Instance.StopLookAtModeNow(LookController.Instance.LookAtSettings.MenuLeftSpeedFacter);
		//Change Frog State
		AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuUnlock);
		
		//disabble marker
		this.CategoryIndicator.OnCloseCategoryIndicator();
		
		if (moveCameraBackToGameMode == true)
			MenuCamera.Instance.SetCameraToToy(true);
	}
	
	public void ResetBottomButtons()
	{
		//Deactivate Background Button And Deactivate CloseButtons
		HygieneCloseButton.SetActive(false);
		HygieneBackgroundButton.SetActive(true);
		FunCloseButton.SetActive(false);
		// The boost display follows the last boost event received rather than being forced on, so
		// it matches the current boost state.
		FunBonusBoostGui.SetActive(bonusBoostModeIsActive);
		FunBackgroundButton.SetActive(true);
		EnergyCloseButton.SetActive(false);
		EnergyBackgroundButton.SetActive(true);
		CustomizationCloseButton.SetActive(false);
		CustomizationBackgroundButton.SetActive(true);
	}
	
	public void DeactivateStageAndSetFrogToMenuState(bool setAnimationState)
	{
		if (setAnimationState == true)
			AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.OpenMenuLock);
		
		//Deactivate Stage Buttons
		StageGuiController.Instance.DeactivateStageButtons();
	}
	
	public void HideFrogForInventory(bool alterLayer = false, float blendSpeed = 10.0f, float targetBlur = 3.0f)
	{
		if (alterLayer == true)
		{
			SoundController.Instance.LowerFrogVolume();
		}
		BlurMobile a_blurScript = backgroundCamera.GetComponent<BlurMobile>();
		// Only one blur coroutine should run at a time. Starting by name lets the opposite
		// coroutine be stopped by name, so a fade-out that is still running cannot undo this
		// fade-in.
		StopCoroutine("decreaseBlur");
		StartCoroutine("increaseBlur", new object[]{a_blurScript, alterLayer, blendSpeed, targetBlur});
	}

	public void RemoveFrogFromMainCamera()
	{
		this.backgroundCamera.gameObject.SetActive(true);
		// Each layer is added to the background camera and then removed from the main camera, so
		// these objects are drawn only by the background camera and the blur reaches them as well.
		// Both lists must name the same layers.
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("Frog"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("Bundle"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("Clothes"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("Cellphone"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("Coin"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("Rope"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("Toy"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("NoCharCollision"));
		backgroundCamera.cullingMask |= (1 << LayerMask.NameToLayer("FoodUpgradeCustomization"));
		
		// NameToLayer returns -1 for an unknown layer name. The shift would then give a wrong bit,
		// so these names must match the project's layer settings.
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Rope"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Coin"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Frog"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Bundle"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Clothes"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Cellphone"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("Toy"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("NoCharCollision"));
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("FoodUpgradeCustomization"));
	}
	
	
	IEnumerator increaseBlur(object[] parms)
	{
		BlurMobile a_blurScript = (BlurMobile)parms[0];
		bool alterLayer = (bool)parms[1];
		// Only parms[2] is checked for null, and only when the array has at least two entries;
		// callers here always pass four, so blendSpeed is whatever the caller gave, for example
		// 10f.
		float blendSpeed = (parms.Length >= 2 && parms[2] != null ? (float)parms[2] : 10.0f);
		float targetBlur = (float)parms[3];
		
		//Hide Frog
		if (alterLayer == true)
			RemoveFrogFromMainCamera();
		else
			AddFrogFromMainCamera();
		
		float currentBlur = a_blurScript.blurSize;
		
		// The blur component is only switched on for medium quality or better. The size is still
		// animated on lower devices, so the values stay consistent if quality changes later.
		if (DeviceSettings.Instance.IsMinimumMediumQuality())
			a_blurScript.enabled = true;
		
		// If the current blur already meets or exceeds targetBlur, the loop never runs and the
		// downsample and iteration values stay as they were.
		while(currentBlur < targetBlur)
		{
			yield return new WaitForEndOfFrame();
			// Blur grows by deltaTime * blendSpeed each frame. At 10 per second and 60 frames per
			// second that is about 0.17 per frame, so a blur going from 0 to 3 takes about 0.3
			// seconds.
			currentBlur += Time.deltaTime * blendSpeed;
			// A blur of 3 is the hard ceiling whatever targetBlur is: once reached, size,
			// downsample and iterations are pinned and the coroutine ends. A targetBlur above 3
			// therefore stops at 3, and one below 3 stops as soon as the loop test fails.
			if (currentBlur >= 3.0f)
			{
				a_blurScript.blurSize = 3.0f;
				a_blurScript.downsample = 1;
				a_blurScript.blurIterations = 2;
				yield break;
			}
			else if (currentBlur > 2f)
			{
				a_blurScript.downsample = 1;
				a_blurScript.blurIterations = 2;
			}
			else if (currentBlur > 1f)
			{
				a_blurScript.downsample = 0;
				a_blurScript.blurIterations = 1;
			}
			else
			{
				a_blurScript.downsample = 0;
				a_blurScript.blurIterations = 0;
			}

			
			a_blurScript.blurSize = currentBlur;
		}
		
		yield break;
	}
	
	public void ShowFrogAfterInventory(bool alterLayer = false, float blendSpeed = 10.0f)
	{
		SoundController.Instance.RestoreFrogVolume();
		
		// While the eye colour panel is active, the blur is not faded out at all. The layers are
		// restored at once so the frog stays sharp for the colour preview.
		if(!CustomizationGuiController.Instance.EyeColor.activeInHierarchy)
		{
			// A destroyed MonoBehaviour compares equal to null in Unity, so this return stops a
			// coroutine from being started on a dead object.
			if ((gameObject == null))
            {
                return;
            }
			
			//Activate Background Camera
			if (backgroundCamera == null)
				return;
			
			backgroundCamera.gameObject.SetActive(true);
			
			//Show Frog
			BlurMobile a_blurScript = backgroundCamera.camera.GetComponent<BlurMobile>();
			// This stops a blur-in that is still running, so it does not fight the fade-out. It
			// only works because both coroutines are started by their string names.
			StopCoroutine("increaseBlur");
			StartCoroutine("decreaseBlur", new object[]{a_blurScript, alterLayer, blendSpeed});
		}
		else
		{
			AddFrogFromMainCamera();
		}
	}
	
	public void AddFrogFromMainCamera()
	{
		//Reset Layer
		switch(MenuAnimationHandler.Instance.MenuState)
		{
			case MenuAnimationHandler.MenuStates.FunPreInventoryOpen :
			case MenuAnimationHandler.MenuStates.ShelterPreInventoryOpen :
			case MenuAnimationHandler.MenuStates.HygienePreInventoryOpen :
			case MenuAnimationHandler.MenuStates.CustomizationPreInventoryOpen :
			break;
		default :
			//Activate Background Camera
			this.backgroundCamera.gameObject.SetActive(true);
			//Show Frog
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Frog"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Bundle"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Clothes"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Cellphone"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Coin"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Rope"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Toy"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("NoCharCollision"));
			// FoodUpgradeCustomization comes back to the main camera only when the food inventory
			// is open. In every other state it stays removed.
			if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.FoodInventoryOpen)
				Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("FoodUpgradeCustomization"));
			
			// Frog, Toy and NoCharCollision are not removed from the background camera here, so
			// those layers may be drawn by both cameras.
			backgroundCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Coin"));
			backgroundCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Bundle"));
			backgroundCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Clothes"));
			backgroundCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Rope"));
			backgroundCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("Cellphone"));
			
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("Toy"));
			Camera.main.cullingMask |= (1 << LayerMask.NameToLayer("NoCharCollision"));
			break;
		}
	}
	
	IEnumerator decreaseBlur(object[] parms)
	{
		BlurMobile a_blurScript = (BlurMobile)parms[0];
		bool alterLayer = (bool)parms[1];
		float blendSpeed = (parms.Length >= 2 && parms[2] != null ? (float)parms[2] : 10.0f);
		
		float currentBlur = a_blurScript.blurSize;
		float targetBlur = 0.0f;
		while(currentBlur > targetBlur)
		{
			yield return new WaitForEndOfFrame();
			currentBlur -= Time.deltaTime * blendSpeed;
			
			// Reaching zero resets every blur parameter and turns the component off. The layers
			// are moved back only at this point, so the frog reappears on the main camera after
			// the blur has faded and not before.
			if (currentBlur <= 0)
			{
				a_blurScript.blurSize = 0.0f;
				a_blurScript.downsample = 0;
				a_blurScript.blurIterations = 0;
				if (alterLayer == true)
					AddFrogFromMainCamera();
					
				a_blurScript.enabled = false;
				yield break;
			}
			
			// These bands mirror the ones used in increaseBlur, but they are not exactly
			// symmetric: below 1 this keeps one iteration, while increaseBlur uses zero there.
			if (currentBlur < 1f)
			{
				a_blurScript.downsample = 0;
				a_blurScript.blurIterations = 1;
			}
			else if (currentBlur < 2f)
			{
				a_blurScript.downsample = 1;
				a_blurScript.blurIterations = 2;
			}
			else
			{
				a_blurScript.downsample = 1;
				a_blurScript.blurIterations = 2;
			}
			
			a_blurScript.blurSize = currentBlur;
		}
		
		// This is reached only when the blur started at or below zero. It still disables the
		// component and restores the layers, so a call that has nothing to fade always ends in the
		// shown state.
		a_blurScript.enabled = false;
		if (alterLayer == true)
			AddFrogFromMainCamera();
		
		yield break;
	}

	public int GetActualCameraSlotDirection()
	{
		return actualCameraSlotDirection;
	}

	void OnEnable()
	{
		// The handler is subscribed on every enable and is never unsubscribed in this class, so
		// each extra enable adds another call.
		MenuAnimationHandler.OnMenuStateChanged += OnMenuStateChangedHandler;
	}
	
	
	void OnMenuStateChangedHandler(MenuAnimationHandler.MenuStates menustate)
	{
		// States that are not listed here, such as Opening, the toy inventory and frog
		// customization, leave the blur and layers as they are.
		switch(menustate)
		{
		case MenuAnimationHandler.MenuStates.HygienePreInventoryOpen:
		case MenuAnimationHandler.MenuStates.CustomizationPreInventoryOpen:
		case MenuAnimationHandler.MenuStates.FunPreInventoryOpen:
		case MenuAnimationHandler.MenuStates.ShelterPreInventoryOpen:
			//background camera
			HideFrogForInventory(true, 10, 3);
			break;
		case MenuAnimationHandler.MenuStates.Closed:
		case MenuAnimationHandler.MenuStates.FoodInventoryOpen:
		case MenuAnimationHandler.MenuStates.HygieneSpongeInventoryOpen:
		case MenuAnimationHandler.MenuStates.HygieneMedicineInventoryOpen:
		case MenuAnimationHandler.MenuStates.HygienePotionInventoryOpen:
		case MenuAnimationHandler.MenuStates.MinigameInventoryOpen:
		case MenuAnimationHandler.MenuStates.LevelCustomizationPreInventoryOpen:
		case MenuAnimationHandler.MenuStates.LevelCustomizationInventoryOpen:
		case MenuAnimationHandler.MenuStates.FotoVideoPreInventoryOpen:
			//background camera
			ShowFrogAfterInventory(false, 10);
			break;
		}
    }
}
