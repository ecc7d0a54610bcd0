using System.Collections;
using UnityEngine;

public class MenuAnimationHandler : MonoBehaviour
{
	/// <summary>
	/// Current screen of the menu; the value picks the branch CloseMenu, CloseMenuInstantly and
	/// TryToCloseMenu take and the offset MoveInventoryPanelUp uses. Closed is the first member, so
	/// it is also the default value of the menuState field.
	/// </summary>
	public enum MenuStates
	{
		Closed,
		Opening,
		FoodInventoryOpen,
		HygienePreInventoryOpen,
		HygieneSpongeInventoryOpen,
		HygieneMedicineInventoryOpen,
		HygienePotionInventoryOpen,
		MinigameInventoryOpen,
		CustomizationPreInventoryOpen,
		LevelCustomizationPreInventoryOpen,
		LevelCustomizationInventoryOpen,
		FrogCustomizationInventoryOpen,
		TimebreakerOpen,
		Closing,
		FotoVideoPreInventoryOpen,
		FunPreInventoryOpen,
		ToyInventoryOpen,
		ShelterInventoryOpen,
		ShelterPreInventoryOpen
	}

	/// <summary>
	/// Set by the top-panel paths: InAnimation while their tweens run, then Visible or Hidden once
	/// ResetTopButtons or SetTopButtonsToInvisible has snapped the panels.
	/// </summary>
	public enum TopButtonStates
	{
		Hidden,
		InAnimation,
		Visible
	}

	/// <summary>
	/// Signatures for the static events below; the bool handlers receive true when something opens
	/// and false when it closes.
	/// </summary>
	public delegate void OnMenuOpenClosedHandler(bool isOpen);

	public delegate void OnHygienePreInventoryOpenClosedHandler(bool isOpen);

	public delegate void OnFunPreInventoryOpenClosedHandler(bool isOpen);

	public delegate void OnCustomizationPreInventoryOpenClosedHandler(bool isOpen);

	public delegate void OnMenuClosedHandler(MenuStates menuState);

	public delegate void OnMenuStateChangedHandler(MenuStates menuState);

	/// <summary>
	/// The five bottom need panels; their localPositions read in Awake are the resting points every
	/// bottom-panel tween and snap returns to.
	/// </summary>
	public GameObject PanelNeedsFood;

	public GameObject PanelNeedsFun;

	public GameObject PanelNeedsHygiene;

	public GameObject PanelNeedsEnergy;

	public GameObject PanelCustomization;

	/// <summary>
	/// Sound path passed to SoundController once per illness shake cycle.
	/// </summary>
	public string AudioPathIllnessPending;

	/// <summary>
	/// Bottom panels travel along a curve through rest plus this offset. Example: a panel resting
	/// at (-300,-280,0) passes (-300,-205,0) both when shown and when hidden.
	/// </summary>
	private Vector3 needsMovingFirstOffset = new Vector3(0f, 75f, 0f);

	/// <summary>
	/// Hidden bottom panels sit at rest plus this offset at scale 0.0005; for the panel above that
	/// is (-300,-480,20), moved back in z as well as down.
	/// </summary>
	private Vector3 needsMovingSecondOffset = new Vector3(0f, -200f, 20f);

	private Vector3 spawnPanelNeedsFoodPosition;

	private Vector3 spawnPanelNeedsFunPosition;

	private Vector3 spawnPanelNeedsHygienePosition;

	private Vector3 spawnPanelNeedsEnergyPosition;

	private Vector3 spawnPanelCustomizationPosition;

	/// <summary>
	/// Set to zero in Awake rather than read from the scene, so every reset of the hygiene panel
	/// after a shake leaves it unrotated.
	/// </summary>
	private Vector3 spawnPanelNeedsHygieneRotation;

	/// <summary>
	/// Scale 0.0005 used for every hidden panel and button; StartHideLowerTopButtons uses scale.x
	/// above 0.5 to tell shown buttons from ones already shrunk to this value.
	/// </summary>
	private Vector3 needsScaleToSmall;

	private Vector3 spawnPanelNeedsFunScaleBoostMode = new Vector3(1.2f, 1.2f, 1f);

	private Vector3 spawnPanelNeedsFunPositionBoostMode;

	public GameObject InventoryPanel;

	/// <summary>
	/// Closed position of the inventory panel; MoveInventoryPanelUp raises it by menuMovingOffset
	/// and MoveAllBarsDown and ResetMenu return it here.
	/// </summary>
	private Vector3 inventoryPanelSpawnPosition;

	/// <summary>
	/// Only read by CheckFingerForTutorial, which points the tutorial finger at this grid's
	/// grandparent object.
	/// </summary>
	public UIGrid InventoryTable;

	/// <summary>
	/// Category sub-buttons shown above a need panel while a pre-inventory is open;
	/// StopAllPreInventoryCoroutines deactivates all nine, and each Move*Up coroutine activates its
	/// own set.
	/// </summary>
	public GameObject ButtonHygieneSponge;

	public GameObject ButtonHygieneMedicine;

	public GameObject ButtonHygienePotion;

	public GameObject ButtonFunToys;

	public GameObject ButtonFunMiniGames;

	public GameObject ButtonEnergyPotion;

	public GameObject ButtonEnergyShelter;

	public GameObject ButtonCustomizationFrog;

	public GameObject ButtonCustomizationLevel;

	/// <summary>
	/// Starting scale of a sub-button as it pops out; StartPreInventoryMoveUpTweening grows it to
	/// preInventoryButtonsNormalScale.
	/// </summary>
	private Vector3 preInventoryButtonsInvisibleScale = Vector3.one * 0.0005f;

	private Vector3 preInventoryButtonsNormalScale = Vector3.one;

	/// <summary>
	/// The inline target values in this group are overwritten in Awake by
	/// OverrideSubmenuButtonPosition with each button's scene position, so moving a button in the
	/// scene is what changes where it lands.
	/// </summary>
	private Vector3 targetPositionButtonHygieneSponge = new Vector3(100f, 160f, 1f);

	private Vector3 targetPositionButtonHygieneMedicine = new Vector3(165f, 240f, 1f);

	private Vector3 targetPositionButtonHygienePotion = new Vector3(230f, 160f, 1f);

	private Vector3 targetPositionButtonFunToys;

	private Vector3 targetPositionButtonFunMiniGames;

	private Vector3 targetPositionButtonCustomizationFrog = new Vector3(-155f, 140f, 1f);

	private Vector3 targetPositionButtonCustomizationLevel = new Vector3(-65f, 180f, 1f);

	private Vector3 targetPositionButtonEnergyPotion = new Vector3(315f, 220f, 1f);

	private Vector3 targetPositionButtonEnergyShelter = new Vector3(315f, 140f, 1f);

	/// <summary>
	/// Top panels and lower top buttons move through rest plus (0,-25,0) and hide at rest plus
	/// (0,300,20). Example: a panel resting at (0,280,0) dips to (0,255,0) and ends hidden at
	/// (0,580,20).
	/// </summary>
	private Vector3 topButtonsMovingFirstOffset = new Vector3(0f, -25f, 0f);

	private Vector3 topButtonsMovingSecondOffset = new Vector3(0f, 300f, 20f);

	/// <summary>
	/// The four top status panels, always handled together by StartShowTopButtons,
	/// StartHideTopButtons and their snap coroutines.
	/// </summary>
	public GameObject PanelDashboard;

	public GameObject PanelCoins;

	public GameObject PanelKarma;

	public GameObject PanelFreeCredits;

	private Vector3 spawnPanelDashboardPosition;

	private Vector3 spawnPanelCoinsPosition;

	private Vector3 spawnPanelKarmaPosition;

	private Vector3 spawnPanelFreeCreditsPosition;

	/// <summary>
	/// Lower top buttons; most show, hide and snap steps act only on those whose activeSelf is
	/// true, while the two promo buttons are switched on by GUIController checks in
	/// StartShowLowerTopButtons.
	/// </summary>
	public GameObject ButtonTaskQuest;

	public GameObject ButtonFreeTask;

	public GameObject ButtonScreenshotVideo;

	public GameObject ButtonPromo;

	public GameObject ButtonLocalPromo;

	public GameObject ButtonAchievements;

	public GameObject ButtonEvolution;

	private Vector3 spawnButtonTaskQuestPosition;

	private Vector3 spawnButtonFreeTaskPosition;

	private Vector3 spawnButtonScreenshotVideoPosition;

	private Vector3 spawnButtonPromoPosition;

	private Vector3 spawnButtonLocalPromoPosition;

	private Vector3 spawnButtonAchievementsPosition;

	private Vector3 spawnButtonEvolutionPosition;

	public GameObject SelectedItemGO;

	public GameObject SelectedItemBackgroundGO;

	private bool fromTaskGoToOrLevelUpButton;

	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one static callers reach.
	/// </summary>
	public static MenuAnimationHandler Instance;

	/// <summary>
	/// True only after MoveInventoryPanelUp has finished both of its waits; TryToCloseMenu closes
	/// nothing until then, and every prepare and close path clears it first.
	/// </summary>
	private bool inventoryOpen;

	private MenuStates menuState;

	private TopButtonStates topButtonState;

	/// <summary>
	/// Whether the hygiene shake should keep repeating; the chain checks it between steps, so
	/// clearing it lets the current cycle finish and then stop.
	/// </summary>
	private bool animateHygieneIcon;

	/// <summary>
	/// Whether a StartIllnessAnimation chain is scheduled. It stops the AnimateHygieneIcon setter
	/// from starting a second chain, and is cleared when StopAllPreInventoryCoroutines kills the
	/// chain or when StartIllnessAnimation runs with the flag off.
	/// </summary>
	private bool illnessLoopRunning;

	/// <summary>
	/// Panel moves take 0.3 s, button show and hide 0.35 s, each sub-button pop 0.05 s. The snap
	/// coroutines wait these same fields, so they stay in step when a value is changed; a snap that
	/// came earlier than its tween would cut the motion short.
	/// </summary>
	private float timeForPanelTweening = 0.3f;

	private float timeForButtonTweening = 0.35f;

	private float timeForPreButtonsTweening = 0.05f;

	/// <summary>
	/// Rewritten by MoveInventoryPanelUp on every open: 320 up by default, 270 for the states
	/// listed there.
	/// </summary>
	private Vector3 menuMovingOffset = new Vector3(0f, 320f, 0f);

	private Vector3 menuMovingOffsetWithoutCategory = new Vector3(0f, 270f, 0f);

	/// <summary>
	/// One shake cycle: a 1 s rotation shake, a 0.5 s lift by moveByPosition and a 0.5 s return,
	/// followed by a 3 s pause.
	/// </summary>
	private float timeForRotationTweening = 1f;

	private Vector3 punshRotationAmount = new Vector3(0f, 0f, 20f);

	private float moveByPosition = 0.02f;

	/// <summary>
	/// Raises OnMenuStateChanged only when the value actually differs, so assigning the current
	/// state again notifies nobody.
	/// </summary>
	public MenuStates MenuState
	{
		get
		{
			return menuState;
		}
		set
		{
			if (menuState != value)
			{
				menuState = value;
				if (OnMenuStateChanged != null)
				{
					OnMenuStateChanged(menuState);
				}
			}
		}
	}

	public TopButtonStates TopButtonState => topButtonState;

	/// <summary>
	/// Setting true starts a new shake chain only when none is scheduled; setting false only clears
	/// the flag and lets a running chain wind down by itself.
	/// </summary>
	public bool AnimateHygieneIcon
	{
		set
		{
			animateHygieneIcon = value;
			if (value && !illnessLoopRunning)
			{
				StartIllnessAnimation();
			}
		}
	}

	/// <summary>
	/// Static, so subscribers are shared across instances; raised with true on each menu or
	/// pre-inventory open and with false on the close paths and at the end of ResetBottomButtons.
	/// </summary>
	public static event OnMenuOpenClosedHandler OnMenuOpenClosed;

	public static event OnHygienePreInventoryOpenClosedHandler OnHygienePreInventoryOpenClosed;

	public static event OnFunPreInventoryOpenClosedHandler OnFunPreInventoryOpenClosed;

	public static event OnCustomizationPreInventoryOpenClosedHandler OnCustomizationPreInventoryOpenClosed;

	/// <summary>
	/// CloseMenu raises it with the state being left; ResetParamsAfterCloseMenu raises it again
	/// with Closed.
	/// </summary>
	public static event OnMenuClosedHandler OnMenuClosed;

	/// <summary>
	/// Raised from the MenuState setter with the new value.
	/// </summary>
	public static event OnMenuStateChangedHandler OnMenuStateChanged;

	/// <summary>
	/// Lets a caller raise the inventory later when OnMenuButtonClicked ran with showInventoryPanel
	/// false; the rise still begins after the 0.3 s wait in MoveInventoryPanelUp.
	/// </summary>
	public void ShowInventoryPanel()
	{
		StartCoroutine(MoveInventoryPanelUp());
	}

	private void Awake()
	{
		Instance = this;
		// Illness events from IllnessController start and stop the hygiene shake.
		IllnessController.OnIllnessOccured += OnIllnessOccured;
		IllnessController.OnIllnessCured += OnIllnessCured;
		// menuState already defaults to Closed, so this assignment raises no OnMenuStateChanged.
		MenuState = MenuStates.Closed;
		topButtonState = TopButtonStates.Visible;
		// Must run before any pre-inventory opens, since the sub-button landing points come from
		// here.
		OverrideSubmenuButtonPosition();
		needsScaleToSmall = Vector3.one * 0.0005f;
		// All resting transforms are read once here, and every later tween and snap returns
		// objects to these values, so the objects must be in their resting layout when Awake runs.
		spawnPanelNeedsFoodPosition = PanelNeedsFood.transform.localPosition;
		spawnPanelNeedsFunPosition = PanelNeedsFun.transform.localPosition;
		spawnPanelNeedsFunPositionBoostMode = spawnPanelNeedsFunPosition + new Vector3(8f, 8f, 0f);
		spawnPanelNeedsHygienePosition = PanelNeedsHygiene.transform.localPosition;
		spawnPanelNeedsEnergyPosition = PanelNeedsEnergy.transform.localPosition;
		spawnPanelCustomizationPosition = PanelCustomization.transform.localPosition;
		spawnPanelNeedsHygieneRotation = Vector3.zero;
		spawnPanelDashboardPosition = PanelDashboard.transform.localPosition;
		spawnPanelCoinsPosition = PanelCoins.transform.localPosition;
		spawnPanelKarmaPosition = PanelKarma.transform.localPosition;
		spawnPanelFreeCreditsPosition = PanelFreeCredits.transform.localPosition;
		spawnButtonTaskQuestPosition = ButtonTaskQuest.transform.localPosition;
		spawnButtonFreeTaskPosition = ButtonFreeTask.transform.localPosition;
		spawnButtonScreenshotVideoPosition = ButtonScreenshotVideo.transform.localPosition;
		spawnButtonPromoPosition = ButtonPromo.transform.localPosition;
		spawnButtonLocalPromoPosition = ButtonLocalPromo.transform.localPosition;
		spawnButtonAchievementsPosition = ButtonAchievements.transform.localPosition;
		spawnButtonEvolutionPosition = ButtonEvolution.transform.localPosition;
		inventoryPanelSpawnPosition = InventoryPanel.transform.localPosition;
	}

	/// <summary>
	/// Reads each sub-button's current local position as its pop-out target, replacing the inline
	/// field values.
	/// </summary>
	private void OverrideSubmenuButtonPosition()
	{
		targetPositionButtonHygieneSponge = ButtonHygieneSponge.transform.localPosition;
		targetPositionButtonHygieneMedicine = ButtonHygieneMedicine.transform.localPosition;
		targetPositionButtonHygienePotion = ButtonHygienePotion.transform.localPosition;
		targetPositionButtonCustomizationFrog = ButtonCustomizationFrog.transform.localPosition;
		targetPositionButtonCustomizationLevel = ButtonCustomizationLevel.transform.localPosition;
		targetPositionButtonFunToys = ButtonFunToys.transform.localPosition;
		targetPositionButtonFunMiniGames = ButtonFunMiniGames.transform.localPosition;
		targetPositionButtonEnergyPotion = ButtonEnergyPotion.transform.localPosition;
		targetPositionButtonEnergyShelter = ButtonEnergyShelter.transform.localPosition;
	}

	/// <summary>
	/// Acts only when the flag is off; with the flag already on, the chain that is running keeps
	/// going.
	/// </summary>
	private void OnIllnessOccured(Illness newIllness, bool wasIllbefore)
	{
		if (!animateHygieneIcon)
		{
			animateHygieneIcon = true;
			StartIllnessAnimation();
		}
	}

	/// <summary>
	/// Clears the flag so the chain ends after its current step, then puts things straight at once:
	/// the hygiene panel when the menu is closed, or the medicine button at its target with full
	/// scale and zero rotation while the hygiene pre-inventory shows. Other states get no reset.
	/// </summary>
	public void OnIllnessCured()
	{
		if (animateHygieneIcon)
		{
			animateHygieneIcon = false;
			if (MenuState == MenuStates.Closed)
			{
				ResetIllnessTransform();
			}
			else if (MenuState == MenuStates.HygienePreInventoryOpen)
			{
				ButtonHygieneMedicine.transform.localScale = Vector3.one;
				ButtonHygieneMedicine.transform.localPosition = targetPositionButtonHygieneMedicine;
				ButtonHygieneMedicine.transform.localEulerAngles = spawnPanelNeedsHygieneRotation;
			}
		}
	}

	/// <summary>
	/// One step of the chain. With the flag on it plays a cycle only when the menu is closed and no
	/// timebreaker runs, otherwise it polls again in 3 s. With the flag off it records that no
	/// chain runs, which ends it.
	/// </summary>
	private void StartIllnessAnimation()
	{
		illnessLoopRunning = animateHygieneIcon;
		if (animateHygieneIcon)
		{
			if (MenuState == MenuStates.Closed && !TimebreakerController.Instance.IsInTimebreaker)
			{
				StartCoroutine(PlayIllnessAnimation(PanelNeedsHygiene, spawnPanelNeedsHygienePosition));
			}
			else
			{
				StartCoroutine(CheckForIllnessAnimationAfterDelay());
			}
		}
	}

	/// <summary>
	/// One shake cycle on go. During a minigame the sound and tweens are skipped but the waits
	/// still run, so the chain keeps polling every 3.5 s until the minigame ends. Timeline: 0 s
	/// shake and lift start, 0.5 s return to spawnPosition, 3.5 s the next step.
	/// </summary>
	private IEnumerator PlayIllnessAnimation(GameObject go, Vector3 spawnPosition)
	{
		if (animateHygieneIcon && !MenuCamera.Instance.IsInMiniGame)
		{
			SoundController.Instance.PlayOneShot(AudioPathIllnessPending, SoundController.SoundLayer.GUI, 0f, 1f, 0f, false);
			iTween.ShakeRotation(go, iTween.Hash("amount", punshRotationAmount, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", timeForRotationTweening));
			iTween.MoveBy(go, iTween.Hash("y", moveByPosition, "isLocal", true, "easetype", iTween.EaseType.easeInSine, "looptype", iTween.LoopType.none, "time", timeForRotationTweening / 2f));
		}
		// Half the shake time: the lift is done and the return move fills the second half while
		// the rotation shake continues.
		yield return new WaitForSeconds(timeForRotationTweening / 2f);
		if (animateHygieneIcon)
		{
			iTween.MoveTo(go, iTween.Hash("position", spawnPosition, "isLocal", true, "easetype", iTween.EaseType.easeOutSine, "looptype", iTween.LoopType.none, "time", timeForRotationTweening / 2f));
		}
		yield return new WaitForSeconds(3f);
		if (animateHygieneIcon)
		{
			StartIllnessAnimation();
		}
		else
		{
			// The flag was cleared during the cycle: snap the panel back if the menu is closed,
			// and schedule one more step, which sees the flag off and clears illnessLoopRunning 3
			// s later.
			ResetIllnessTransform();
			StartCoroutine(CheckForIllnessAnimationAfterDelay());
		}
	}

	/// <summary>
	/// Polling step used while the menu is open or a timebreaker runs, and as the last step after a
	/// cycle ends with the flag off.
	/// </summary>
	private IEnumerator CheckForIllnessAnimationAfterDelay()
	{
		yield return new WaitForSeconds(3f);
		StartIllnessAnimation();
	}

	/// <summary>
	/// Does nothing unless the menu is closed, leaving panels that other menu states have moved or
	/// hidden where they are.
	/// </summary>
	private void ResetIllnessTransform()
	{
		if (MenuState == MenuStates.Closed)
		{
			PanelNeedsHygiene.transform.localScale = Vector3.one;
			PanelNeedsHygiene.transform.localPosition = spawnPanelNeedsHygienePosition;
			PanelNeedsHygiene.transform.localEulerAngles = spawnPanelNeedsHygieneRotation;
		}
	}

	/// <summary>
	/// Opens a full inventory: prepares state and hides the bottom and anchor UI, announces the
	/// open, then raises the inventory panel after 0.3 s unless showInventoryPanel is false.
	/// </summary>
	public void OnMenuButtonClicked(MenuStates state, bool onTaskGoToOrLevelUpButtonClicked = false, bool showInventoryPanel = true)
	{
		PrepareMenuForAnimations(state, onTaskGoToOrLevelUpButtonClicked);
		MenuAnimationHandler.OnMenuOpenClosed(true);
		if (showInventoryPanel)
		{
			StartCoroutine(MoveInventoryPanelUp());
		}
	}

	private void PrepareMenuForAnimations(MenuStates state, bool onTaskGoToOrLevelUpButtonClicked = false)
	{
		// Cleared first so TryToCloseMenu ignores input until the new inventory has fully risen.
		inventoryOpen = false;
		// Stops every coroutine on this component, including the illness chain and any pending
		// snaps, and hides all nine sub-buttons.
		StopAllPreInventoryCoroutines();
		// Reads the state being left; it must run before MenuState is reassigned below, otherwise
		// the old pre-inventory's labels would stay up and its dimmed bottom panels would not be
		// restored.
		switch (MenuState)
		{
		case MenuStates.HygienePreInventoryOpen:
			DeactivateHygienePreInventoryButtons();
			break;
		case MenuStates.CustomizationPreInventoryOpen:
			DeactivateCustomizationPreInventoryButtons();
			break;
		case MenuStates.FunPreInventoryOpen:
			DeactivateFunPreInventoryButtons();
			break;
		case MenuStates.ShelterPreInventoryOpen:
			DeactivateEnergyPreInventoryButtons();
			break;
		}
		AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.OpenMenuLock);
		MenuState = state;
		fromTaskGoToOrLevelUpButton = onTaskGoToOrLevelUpButtonClicked;
		StageGuiController.Instance.DeactivateStageButtons();
		// Stops the shake; the hygiene transform reset follows only in the second branch below.
		animateHygieneIcon = false;
		iTween.Stop(PanelNeedsHygiene);
		// From a task go-to or level-up button the bottom panels jump to hidden after a
		// zero-second wait with no tween; otherwise the hygiene panel is set to rest and
		// StartHideBottomButtons animates all five away.
		if (onTaskGoToOrLevelUpButtonClicked)
		{
			StartCoroutine(SetBottomButtonsToInvisible(0f));
		}
		else
		{
			PanelNeedsHygiene.transform.localScale = Vector3.one;
			PanelNeedsHygiene.transform.localPosition = spawnPanelNeedsHygienePosition;
			PanelNeedsHygiene.transform.localEulerAngles = spawnPanelNeedsHygieneRotation;
		}
		GUIController.Instance.HideAnchorTopButtons();
		BubbleFeedbackAnimationController.Instance.HideBubble();
		if (!onTaskGoToOrLevelUpButtonClicked)
		{
			StartHideBottomButtons();
		}
	}

	/// <summary>
	/// Shows the three hygiene sub-buttons. StopAllPreInventoryCoroutines must run before
	/// StartCoroutine, since it would cancel the new sequence as well as the old one.
	/// </summary>
	public void OpenHygienePreInventory()
	{
		if (OnHygienePreInventoryOpenClosed != null)
		{
			OnHygienePreInventoryOpenClosed(true);
		}
		MenuAnimationHandler.OnMenuOpenClosed(true);
		// Clears the shake and puts the hygiene panel at rest before the medicine button rises
		// from that resting position.
		StopIllnessAnimation();
		MenuState = MenuStates.HygienePreInventoryOpen;
		StopAllPreInventoryCoroutines();
		StartCoroutine("MoveHygienePreInventoryButtonsUp");
	}

	/// <summary>
	/// Same order as the hygiene version, for the toys and minigames buttons.
	/// </summary>
	public void OpenFunPreInventory()
	{
		if (OnFunPreInventoryOpenClosed != null)
		{
			OnFunPreInventoryOpenClosed(true);
		}
		MenuAnimationHandler.OnMenuOpenClosed(true);
		StopIllnessAnimation();
		MenuState = MenuStates.FunPreInventoryOpen;
		StopAllPreInventoryCoroutines();
		StartCoroutine("MoveFunPreInventoryButtonsUp");
	}

	/// <summary>
	/// Enters ShelterPreInventoryOpen and pops out the shelter and energy potion buttons; unlike
	/// the hygiene and fun versions it raises no category event.
	/// </summary>
	public void OpenEnergyPreInventory()
	{
		if (MenuAnimationHandler.OnMenuOpenClosed != null)
		{
			MenuAnimationHandler.OnMenuOpenClosed(true);
		}
		StopIllnessAnimation();
		MenuState = MenuStates.ShelterPreInventoryOpen;
		StopAllPreInventoryCoroutines();
		StartCoroutine("MoveEnergyPreInventoryButtonsUp");
	}

	/// <summary>
	/// Raises the hygiene pre-inventory event with false before entering customization, then the
	/// customization event with true once the sequence has been started.
	/// </summary>
	public void OpenCustomizationPreInventory()
	{
		MenuAnimationHandler.OnMenuOpenClosed(true);
		if (OnHygienePreInventoryOpenClosed != null)
		{
			OnHygienePreInventoryOpenClosed(false);
		}
		StopIllnessAnimation();
		MenuState = MenuStates.CustomizationPreInventoryOpen;
		StopAllPreInventoryCoroutines();
		StartCoroutine("MoveCustomizationPreInventoryButtonsUp");
		OnCustomizationPreInventoryOpenClosed(true);
	}

	/// <summary>
	/// Only announces the open and sets the state; no buttons move, and CloseMenu for this state
	/// only sets Closed.
	/// </summary>
	public void OpenFotoVideoPreInventory()
	{
		MenuAnimationHandler.OnMenuOpenClosed(true);
		MenuState = MenuStates.FotoVideoPreInventoryOpen;
	}

	/// <summary>
	/// Clears the flag, stops the hygiene panel's tweens and snaps it to rest. illnessLoopRunning
	/// is left alone; every caller follows with StopAllPreInventoryCoroutines, which kills the
	/// chain and clears it.
	/// </summary>
	private void StopIllnessAnimation()
	{
		animateHygieneIcon = false;
		iTween.Stop(PanelNeedsHygiene);
		PanelNeedsHygiene.transform.localScale = Vector3.one;
		PanelNeedsHygiene.transform.localPosition = spawnPanelNeedsHygienePosition;
		PanelNeedsHygiene.transform.localEulerAngles = spawnPanelNeedsHygieneRotation;
	}

	/// <summary>
	/// Pops the three buttons out one after another, each starting at the previous one's landing
	/// point: medicine from the hygiene panel, sponge from medicine's target, potion from sponge's
	/// target. Per button: activate at scale 0.0005, wait a frame, tween for 0.05 s, stop and snap
	/// with z 0, wait a frame, set the full target and show its label.
	/// </summary>
	private IEnumerator MoveHygienePreInventoryButtonsUp()
	{
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonHygieneMedicine, spawnPanelNeedsHygienePosition);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonHygieneMedicine, spawnPanelNeedsHygienePosition, targetPositionButtonHygieneMedicine);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonHygieneMedicine, targetPositionButtonHygieneMedicine);
		yield return new WaitForEndOfFrame();
		ButtonHygieneMedicine.transform.localPosition = targetPositionButtonHygieneMedicine;
		ButtonHygieneMedicine.GetComponent<HygieneButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonHygieneSponge, targetPositionButtonHygieneMedicine);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonHygieneSponge, targetPositionButtonHygieneMedicine, targetPositionButtonHygieneSponge);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonHygieneSponge, targetPositionButtonHygieneSponge);
		yield return new WaitForEndOfFrame();
		ButtonHygieneSponge.transform.localPosition = targetPositionButtonHygieneSponge;
		ButtonHygieneSponge.GetComponent<HygieneButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonHygienePotion, targetPositionButtonHygieneSponge);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonHygienePotion, targetPositionButtonHygieneSponge, targetPositionButtonHygienePotion);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonHygienePotion, targetPositionButtonHygienePotion);
		yield return new WaitForEndOfFrame();
		ButtonHygienePotion.transform.localPosition = targetPositionButtonHygienePotion;
		ButtonHygienePotion.GetComponent<HygieneButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		// Outside the tutorial all three buttons become clickable at full alpha and the other four
		// bottom panels are dimmed to half.
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			SetAlphaForBottomButton(ButtonHygieneSponge, 1f);
			SetAlphaForBottomButton(ButtonHygieneMedicine, 1f);
			SetAlphaForBottomButton(ButtonHygienePotion, 1f);
			ButtonHygieneSponge.collider.enabled = true;
			ButtonHygieneMedicine.collider.enabled = true;
			ButtonHygienePotion.collider.enabled = true;
			SetAlphaForBottomButton(PanelNeedsFood, 0.5f);
			SetAlphaForBottomButton(PanelNeedsFun, 0.5f);
			SetAlphaForBottomButton(PanelNeedsEnergy, 0.5f);
			SetAlphaForBottomButton(PanelCustomization, 0.5f);
		}
		else
		{
			// Tutorial checkpoints 3 and 8 each leave only one of sponge or medicine usable; the
			// potion is always dimmed and unclickable in the tutorial. At other checkpoints sponge
			// and medicine keep their current alpha and colliders.
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 3)
			{
				SetAlphaForBottomButton(ButtonHygieneSponge, 1f);
				SetAlphaForBottomButton(ButtonHygieneMedicine, 0.5f);
				ButtonHygieneMedicine.collider.enabled = false;
			}
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 8)
			{
				SetAlphaForBottomButton(ButtonHygieneSponge, 0.5f);
				ButtonHygieneSponge.collider.enabled = false;
				SetAlphaForBottomButton(ButtonHygieneMedicine, 1f);
				ButtonHygieneMedicine.collider.enabled = true;
			}
			SetAlphaForBottomButton(ButtonHygienePotion, 0.5f);
			ButtonHygienePotion.collider.enabled = false;
		}
	}

	/// <summary>
	/// Toys pop out from the fun panel, then minigames from the toys target, with the same
	/// per-button steps as the hygiene sequence.
	/// </summary>
	private IEnumerator MoveFunPreInventoryButtonsUp()
	{
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonFunToys, spawnPanelNeedsFunPosition);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonFunToys, spawnPanelNeedsFunPosition, targetPositionButtonFunToys);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonFunToys, targetPositionButtonFunToys);
		yield return new WaitForEndOfFrame();
		ButtonFunToys.transform.localPosition = targetPositionButtonFunToys;
		ButtonFunToys.GetComponent<FunButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonFunMiniGames, targetPositionButtonFunToys);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonFunMiniGames, targetPositionButtonFunToys, targetPositionButtonFunMiniGames);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonFunMiniGames, targetPositionButtonFunMiniGames);
		yield return new WaitForEndOfFrame();
		ButtonFunMiniGames.transform.localPosition = targetPositionButtonFunMiniGames;
		ButtonFunMiniGames.GetComponent<FunButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// Before quest 1 the two fun buttons keep whatever alpha and collider state they had;
			// the other four panels are dimmed either way.
			if (TaskQuestController.Instance.GetCurrentQuestID() >= 1)
			{
				SetAlphaForBottomButton(ButtonFunToys, 1f);
				ButtonFunToys.collider.enabled = true;
				SetAlphaForBottomButton(ButtonFunMiniGames, 1f);
				ButtonFunMiniGames.collider.enabled = true;
			}
			SetAlphaForBottomButton(PanelNeedsFood, 0.5f);
			SetAlphaForBottomButton(PanelNeedsHygiene, 0.5f);
			SetAlphaForBottomButton(PanelNeedsEnergy, 0.5f);
			SetAlphaForBottomButton(PanelCustomization, 0.5f);
		}
		else
		{
			// In the tutorial only the toys button is dimmed and disabled; the minigames button
			// and the other panels are left as they are.
			SetAlphaForBottomButton(ButtonFunToys, 0.5f);
			ButtonFunToys.collider.enabled = false;
		}
	}

	/// <summary>
	/// Shelter pops out from the energy panel, then the potion from the shelter target. There is no
	/// tutorial branch and the buttons' own alpha and colliders are not touched; only the other
	/// four panels are dimmed.
	/// </summary>
	private IEnumerator MoveEnergyPreInventoryButtonsUp()
	{
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonEnergyShelter, spawnPanelNeedsEnergyPosition);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonEnergyShelter, spawnPanelNeedsEnergyPosition, targetPositionButtonEnergyShelter);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonEnergyShelter, targetPositionButtonEnergyShelter);
		yield return new WaitForEndOfFrame();
		ButtonEnergyShelter.transform.localPosition = targetPositionButtonEnergyShelter;
		ButtonEnergyShelter.GetComponent<EnergyButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonEnergyPotion, targetPositionButtonEnergyShelter);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonEnergyPotion, targetPositionButtonEnergyShelter, targetPositionButtonEnergyPotion);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonEnergyPotion, targetPositionButtonEnergyPotion);
		yield return new WaitForEndOfFrame();
		ButtonEnergyPotion.transform.localPosition = targetPositionButtonEnergyPotion;
		ButtonEnergyPotion.GetComponent<EnergyButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		SetAlphaForBottomButton(PanelNeedsFood, 0.5f);
		SetAlphaForBottomButton(PanelNeedsHygiene, 0.5f);
		SetAlphaForBottomButton(PanelNeedsFun, 0.5f);
		SetAlphaForBottomButton(PanelCustomization, 0.5f);
	}

	/// <summary>
	/// Level pops out from the customization panel, then frog from the level target.
	/// </summary>
	private IEnumerator MoveCustomizationPreInventoryButtonsUp()
	{
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonCustomizationLevel, spawnPanelCustomizationPosition);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonCustomizationLevel, spawnPanelCustomizationPosition, targetPositionButtonCustomizationLevel);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonCustomizationLevel, targetPositionButtonCustomizationLevel);
		yield return new WaitForEndOfFrame();
		ButtonCustomizationLevel.transform.localPosition = targetPositionButtonCustomizationLevel;
		ButtonCustomizationLevel.GetComponent<CustomizationButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		yield return new WaitForEndOfFrame();
		InitPreInventoryMoveUpTweening(ButtonCustomizationFrog, targetPositionButtonCustomizationLevel);
		yield return new WaitForEndOfFrame();
		StartPreInventoryMoveUpTweening(ButtonCustomizationFrog, targetPositionButtonCustomizationLevel, targetPositionButtonCustomizationFrog);
		yield return new WaitForSeconds(timeForPreButtonsTweening);
		StopPreInventoryMoveUpTweening(ButtonCustomizationFrog, targetPositionButtonCustomizationFrog);
		yield return new WaitForEndOfFrame();
		ButtonCustomizationFrog.transform.localPosition = targetPositionButtonCustomizationFrog;
		ButtonCustomizationFrog.GetComponent<CustomizationButtons>().LabelPanel.ShowPreInventoryLabelPanel();
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			// From quest 1 on both buttons are enabled; before it only the level button is dimmed
			// and disabled, as in the tutorial branch, which also leaves the other panels
			// undimmed.
			if (TaskQuestController.Instance.GetCurrentQuestID() >= 1)
			{
				SetAlphaForBottomButton(ButtonCustomizationLevel, 1f);
				ButtonCustomizationLevel.collider.enabled = true;
				SetAlphaForBottomButton(ButtonCustomizationFrog, 1f);
				ButtonCustomizationFrog.collider.enabled = true;
			}
			else
			{
				SetAlphaForBottomButton(ButtonCustomizationLevel, 0.5f);
				ButtonCustomizationLevel.collider.enabled = false;
			}
			SetAlphaForBottomButton(PanelNeedsFood, 0.5f);
			SetAlphaForBottomButton(PanelNeedsHygiene, 0.5f);
			SetAlphaForBottomButton(PanelNeedsEnergy, 0.5f);
			SetAlphaForBottomButton(PanelNeedsFun, 0.5f);
		}
		else
		{
			SetAlphaForBottomButton(ButtonCustomizationLevel, 0.5f);
			ButtonCustomizationLevel.collider.enabled = false;
		}
	}

	/// <summary>
	/// Places a sub-button at its start point nearly invisible; the caller waits a frame before
	/// tweening from here.
	/// </summary>
	private void InitPreInventoryMoveUpTweening(GameObject go, Vector3 spawnPosition)
	{
		go.SetActive(true);
		go.transform.localScale = preInventoryButtonsInvisibleScale;
		go.transform.localPosition = spawnPosition;
	}

	/// <summary>
	/// Grows to scale 1 and moves to targetPosition over 0.05 s with easeInSine, starting from
	/// wherever Init placed the object.
	/// </summary>
	private void StartPreInventoryMoveUpTweening(GameObject go, Vector3 spawnPosition, Vector3 targetPosition)
	{
		iTween.ScaleTo(go, iTween.Hash("scale", preInventoryButtonsNormalScale, "isLocal", true, "easetype", iTween.EaseType.easeInSine, "looptype", iTween.LoopType.none, "time", timeForPreButtonsTweening));
		iTween.MoveTo(go, iTween.Hash("position", targetPosition, "isLocal", true, "easetype", iTween.EaseType.easeInSine, "looptype", iTween.LoopType.none, "time", timeForPreButtonsTweening));
	}

	/// <summary>
	/// Ends the tweens if still running and snaps with z forced to 0; the caller sets the full
	/// target, z included, one frame later. targetPosition is a struct copy, so the target field is
	/// unchanged.
	/// </summary>
	private void StopPreInventoryMoveUpTweening(GameObject go, Vector3 targetPosition)
	{
		iTween.Stop(go);
		targetPosition.z = 0f;
		go.transform.localPosition = targetPosition;
		go.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Dims four panels to half; the energy panel keeps its current alpha.
	/// </summary>
	public void DeactivateBottomButtonsForTimebreaker()
	{
		SetAlphaForBottomButton(PanelNeedsFood, 0.5f);
		SetAlphaForBottomButton(PanelNeedsHygiene, 0.5f);
		SetAlphaForBottomButton(PanelNeedsFun, 0.5f);
		SetAlphaForBottomButton(PanelCustomization, 0.5f);
	}

	/// <summary>
	/// Sets alpha on every UIWidget on go and its children; the parameterless
	/// GetComponentsInChildren skips inactive children. Below 1 every widget takes the value; at 1
	/// or more, sprites whose name contains filled04 are skipped and keep their current alpha.
	/// Example: after a 0.5 dim, a call with 1 restores all widgets but those sprites.
	/// </summary>
	public void SetAlphaForBottomButton(GameObject go, float targetAlpha)
	{
		UIWidget[] componentsInChildren = go.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget uIWidget in componentsInChildren)
		{
			if (targetAlpha >= 1f)
			{
				if (uIWidget.GetComponent<UISprite>() != null)
				{
					if (!uIWidget.GetComponent<UISprite>().spriteName.Contains("filled04"))
					{
						uIWidget.alpha = targetAlpha;
					}
				}
				else
				{
					uIWidget.alpha = targetAlpha;
				}
			}
			else
			{
				uIWidget.alpha = targetAlpha;
			}
		}
	}

	/// <summary>
	/// Cancels every coroutine started on this component, not only the pre-inventory ones: the
	/// illness chain, pending top and bottom snaps, MoveInventoryPanelUp and delayed deactivations.
	/// Invoke timers keep running. Since the illness chain dies here, illnessLoopRunning is cleared
	/// so AnimateHygieneIcon can start a new one.
	/// </summary>
	private void StopAllPreInventoryCoroutines()
	{
		StopAllCoroutines();
		illnessLoopRunning = false;
		iTween.Stop(ButtonHygienePotion);
		iTween.Stop(ButtonHygieneSponge);
		iTween.Stop(ButtonHygieneMedicine);
		iTween.Stop(ButtonFunMiniGames);
		iTween.Stop(ButtonFunToys);
		iTween.Stop(ButtonEnergyPotion);
		iTween.Stop(ButtonEnergyShelter);
		iTween.Stop(ButtonCustomizationFrog);
		iTween.Stop(ButtonCustomizationLevel);
		ButtonHygienePotion.SetActive(false);
		ButtonHygieneSponge.SetActive(false);
		ButtonHygieneMedicine.SetActive(false);
		ButtonFunMiniGames.SetActive(false);
		ButtonFunToys.SetActive(false);
		ButtonEnergyPotion.SetActive(false);
		ButtonEnergyShelter.SetActive(false);
		ButtonCustomizationFrog.SetActive(false);
		ButtonCustomizationLevel.SetActive(false);
	}

	/// <summary>
	/// No tween runs here: the buttons are hidden 0.05 s later through Invoke, which
	/// StopAllCoroutines does not cancel, and the close events fire at once.
	/// </summary>
	private void MoveHygienePreInventoryButtonsDown()
	{
		Invoke("DeactivateHygienePreInventoryButtons", timeForPreButtonsTweening);
		if (OnHygienePreInventoryOpenClosed != null)
		{
			OnHygienePreInventoryOpenClosed(false);
		}
		OnCustomizationPreInventoryOpenClosed(false);
		MenuAnimationHandler.OnMenuOpenClosed(false);
	}

	/// <summary>
	/// Hides the fun buttons 0.05 s later through a coroutine, so a StopAllCoroutines inside that
	/// window cancels the hide; StopAllPreInventoryCoroutines deactivates the buttons itself
	/// anyway.
	/// </summary>
	private void MoveFunPreInventoryButtonsDown()
	{
		StartCoroutine(DeactivateFunPreInventoryButtonsWithDelay());
		MenuAnimationHandler.OnMenuOpenClosed(false);
		if (OnHygienePreInventoryOpenClosed != null)
		{
			OnHygienePreInventoryOpenClosed(false);
		}
		OnCustomizationPreInventoryOpenClosed(false);
		if (OnFunPreInventoryOpenClosed != null)
		{
			OnFunPreInventoryOpenClosed(false);
		}
	}

	/// <summary>
	/// Same delayed coroutine hide for the shelter and potion buttons, with each close event
	/// guarded against having no subscribers.
	/// </summary>
	private void MoveEnergyPreInventoryButtonsDown()
	{
		StartCoroutine(DeactivateEnergyPreInventoryButtonsWithDelay());
		if (MenuAnimationHandler.OnMenuOpenClosed != null)
		{
			MenuAnimationHandler.OnMenuOpenClosed(false);
		}
		if (OnHygienePreInventoryOpenClosed != null)
		{
			OnHygienePreInventoryOpenClosed(false);
		}
		if (OnCustomizationPreInventoryOpenClosed != null)
		{
			OnCustomizationPreInventoryOpenClosed(false);
		}
	}

	/// <summary>
	/// Same delayed coroutine hide for the customization buttons, followed by the close events.
	/// </summary>
	private void MoveCustomizationPreInventoryButtonsDown()
	{
		StartCoroutine(DeactivateCustomizationPreInventoryButtonsWithDelay());
		MenuAnimationHandler.OnMenuOpenClosed(false);
		if (OnHygienePreInventoryOpenClosed != null)
		{
			OnHygienePreInventoryOpenClosed(false);
		}
		OnCustomizationPreInventoryOpenClosed(false);
	}

	/// <summary>
	/// Hides the three labels and buttons at once and restores the bottom panels' alpha; also the
	/// target of the Invoke in MoveHygienePreInventoryButtonsDown.
	/// </summary>
	public void DeactivateHygienePreInventoryButtons()
	{
		ButtonHygieneSponge.GetComponent<HygieneButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonHygieneMedicine.GetComponent<HygieneButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonHygienePotion.GetComponent<HygieneButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonHygieneSponge.SetActive(false);
		ButtonHygieneMedicine.SetActive(false);
		ButtonHygienePotion.SetActive(false);
		ResetAlphaOfBottomButtons();
	}

	/// <summary>
	/// Like the two methods after it, pairs the shared button hide with ResetAlphaOfBottomButtons
	/// for an immediate close.
	/// </summary>
	public void DeactivateFunPreInventoryButtons()
	{
		DeactivateFunButtons();
		ResetAlphaOfBottomButtons();
	}

	public void DeactivateEnergyPreInventoryButtons()
	{
		DeactivateEnergyButtons();
		ResetAlphaOfBottomButtons();
	}

	public void DeactivateCustomizationPreInventoryButtons()
	{
		DeactivateCustomizationButtons();
		ResetAlphaOfBottomButtons();
	}

	/// <summary>
	/// With resetAllButtons true it waits 0.05 s, hides the buttons and restores bottom-panel
	/// alpha; with false it waits zero seconds and only hides the buttons, leaving alpha as it is.
	/// </summary>
	public IEnumerator DeactivateCustomizationPreInventoryButtonsWithDelay(bool resetAllButtons = true)
	{
		if (!resetAllButtons)
		{
			yield return new WaitForSeconds(0f);
		}
		else
		{
			yield return new WaitForSeconds(timeForPreButtonsTweening);
		}
		DeactivateCustomizationButtons();
		if (resetAllButtons)
		{
			ResetAlphaOfBottomButtons();
		}
	}

	private void DeactivateFunButtons()
	{
		ButtonFunMiniGames.GetComponent<FunButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonFunToys.GetComponent<FunButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonFunMiniGames.SetActive(false);
		ButtonFunToys.SetActive(false);
	}

	private void DeactivateEnergyButtons()
	{
		ButtonEnergyPotion.GetComponent<EnergyButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonEnergyShelter.GetComponent<EnergyButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonEnergyPotion.SetActive(false);
		ButtonEnergyShelter.SetActive(false);
	}

	private void DeactivateCustomizationButtons()
	{
		ButtonCustomizationFrog.GetComponent<CustomizationButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonCustomizationLevel.GetComponent<CustomizationButtons>().LabelPanel.HidePreInventoryLabelPanel();
		ButtonCustomizationFrog.SetActive(false);
		ButtonCustomizationLevel.SetActive(false);
	}

	/// <summary>
	/// Same wait and hide rules as the customization version, for the fun buttons.
	/// </summary>
	private IEnumerator DeactivateFunPreInventoryButtonsWithDelay(bool resetAllButtons = true)
	{
		if (!resetAllButtons)
		{
			yield return new WaitForSeconds(0f);
		}
		else
		{
			yield return new WaitForSeconds(timeForPreButtonsTweening);
		}
		DeactivateFunButtons();
		if (resetAllButtons)
		{
			ResetAlphaOfBottomButtons();
		}
	}

	/// <summary>
	/// Same wait and hide rules as the customization version, for the shelter and potion buttons.
	/// </summary>
	private IEnumerator DeactivateEnergyPreInventoryButtonsWithDelay(bool resetAllButtons = true)
	{
		if (!resetAllButtons)
		{
			yield return new WaitForSeconds(0f);
		}
		else
		{
			yield return new WaitForSeconds(timeForPreButtonsTweening);
		}
		DeactivateEnergyButtons();
		if (resetAllButtons)
		{
			ResetAlphaOfBottomButtons();
		}
	}

	/// <summary>
	/// Does nothing in the tutorial. Otherwise energy returns to full alpha every time; the other
	/// four stay dimmed during a timebreaker while SleepController reports awake, and return to
	/// full when no timebreaker runs or while sleeping.
	/// </summary>
	private void ResetAlphaOfBottomButtons()
	{
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			SetAlphaForBottomButton(PanelNeedsEnergy, 1f);
			if (TimebreakerController.Instance.IsInTimebreaker && !SleepController.Instance.IsSleeping)
			{
				return;
			}
			SetAlphaForBottomButton(PanelNeedsFood, 1f);
			SetAlphaForBottomButton(PanelNeedsHygiene, 1f);
			SetAlphaForBottomButton(PanelNeedsFun, 1f);
			SetAlphaForBottomButton(PanelCustomization, 1f);
		}
	}

	/// <summary>
	/// Waits 0.3 s while the bottom panels' 0.35 s hide is under way, slides the inventory up over
	/// 0.3 s, and after a further 0.3 s marks it open.
	/// </summary>
	private IEnumerator MoveInventoryPanelUp()
	{
		yield return new WaitForSeconds(timeForPanelTweening);
		// These five states use the 270 offset, all others 320. Example: resting at y -400 the
		// panel stops at -130 for these and at -80 otherwise.
		if (MenuState == MenuStates.FrogCustomizationInventoryOpen
			|| MenuState == MenuStates.LevelCustomizationInventoryOpen
			|| MenuState == MenuStates.HygieneMedicineInventoryOpen
			|| MenuState == MenuStates.HygienePotionInventoryOpen
			|| MenuState == MenuStates.ShelterInventoryOpen)
		{
			menuMovingOffset = menuMovingOffsetWithoutCategory;
		}
		else
		{
			menuMovingOffset = new Vector3(0f, 320f, 0f);
		}
		StartPositionTween(InventoryPanel, inventoryPanelSpawnPosition + menuMovingOffset, iTween.EaseType.easeInSine, timeForPanelTweening);
		yield return new WaitForSeconds(timeForPanelTweening);
		// Set only after the tween time has passed, so TryToCloseMenu ignores close requests
		// during the whole 0.6 s rise.
		inventoryOpen = true;
		// Tutorial finger hints start only once the panel is up.
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			CheckFingerForTutorial();
		}
	}

	/// <summary>
	/// Skipped during a toy session. Each of the four top panels scales to 1 while it travels from
	/// where it is through rest plus (0,-25,0) to rest; ResetTopButtons snaps them after 0.35 s.
	/// </summary>
	public void StartShowTopButtons()
	{
		if (!ToyController.Instance.PlayingWithToySession)
		{
			topButtonState = TopButtonStates.InAnimation;
			StopTweensForTopButtons();
			StartScaleTween(PanelDashboard, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartScaleTween(PanelCoins, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartScaleTween(PanelKarma, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartScaleTween(PanelFreeCredits, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(PanelDashboard, spawnPanelDashboardPosition + topButtonsMovingFirstOffset, spawnPanelDashboardPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(PanelCoins, spawnPanelCoinsPosition + topButtonsMovingFirstOffset, spawnPanelCoinsPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(PanelKarma, spawnPanelKarmaPosition + topButtonsMovingFirstOffset, spawnPanelKarmaPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(PanelFreeCredits, spawnPanelFreeCreditsPosition + topButtonsMovingFirstOffset, spawnPanelFreeCreditsPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartCoroutine(ResetTopButtons(activate: true, timeForButtonTweening));
		}
	}

	/// <summary>
	/// With activate false it only waits. Snapping after the tween time makes the end state exact;
	/// if StopAllCoroutines runs during the wait, the snap and the Visible state do not happen and
	/// topButtonState stays InAnimation.
	/// </summary>
	public IEnumerator ResetTopButtons(bool activate, float waitForSeconds)
	{
		yield return new WaitForSeconds(waitForSeconds);
		if (activate)
		{
			StopTweensForTopButtons();
			topButtonState = TopButtonStates.Visible;
			PanelDashboard.transform.localScale = Vector3.one;
			PanelCoins.transform.localScale = Vector3.one;
			PanelKarma.transform.localScale = Vector3.one;
			PanelFreeCredits.transform.localScale = Vector3.one;
			PanelDashboard.transform.localPosition = spawnPanelDashboardPosition;
			PanelCoins.transform.localPosition = spawnPanelCoinsPosition;
			PanelKarma.transform.localPosition = spawnPanelKarmaPosition;
			PanelFreeCredits.transform.localPosition = spawnPanelFreeCreditsPosition;
		}
	}

	/// <summary>
	/// Runs regardless of a toy session. Panels shrink to 0.0005 and move through rest plus
	/// (0,-25,0) to rest plus (0,300,20); SetTopButtonsToInvisible applies the same end values
	/// after 0.35 s.
	/// </summary>
	public void StartHideTopButtons()
	{
		topButtonState = TopButtonStates.InAnimation;
		StopTweensForTopButtons();
		StartScaleTween(PanelDashboard, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartScaleTween(PanelCoins, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartScaleTween(PanelKarma, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartScaleTween(PanelFreeCredits, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelDashboard, spawnPanelDashboardPosition + topButtonsMovingFirstOffset, spawnPanelDashboardPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelCoins, spawnPanelCoinsPosition + topButtonsMovingFirstOffset, spawnPanelCoinsPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelKarma, spawnPanelKarmaPosition + topButtonsMovingFirstOffset, spawnPanelKarmaPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelFreeCredits, spawnPanelFreeCreditsPosition + topButtonsMovingFirstOffset, spawnPanelFreeCreditsPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartCoroutine(SetTopButtonsToInvisible(timeForButtonTweening));
	}

	/// <summary>
	/// Public so callers can hide the top panels at once with delay 0, as
	/// HideAllMenuButtonsForFullscreenPanel does.
	/// </summary>
	public IEnumerator SetTopButtonsToInvisible(float delay)
	{
		yield return new WaitForSeconds(delay);
		StopTweensForTopButtons();
		topButtonState = TopButtonStates.Hidden;
		PanelDashboard.transform.localScale = needsScaleToSmall;
		PanelCoins.transform.localScale = needsScaleToSmall;
		PanelKarma.transform.localScale = needsScaleToSmall;
		PanelFreeCredits.transform.localScale = needsScaleToSmall;
		PanelDashboard.transform.localPosition = spawnPanelDashboardPosition + topButtonsMovingSecondOffset;
		PanelCoins.transform.localPosition = spawnPanelCoinsPosition + topButtonsMovingSecondOffset;
		PanelKarma.transform.localPosition = spawnPanelKarmaPosition + topButtonsMovingSecondOffset;
		PanelFreeCredits.transform.localPosition = spawnPanelFreeCreditsPosition + topButtonsMovingSecondOffset;
	}

	private void StopTweensForTopButtons()
	{
		iTween.Stop(PanelDashboard);
		iTween.Stop(PanelCoins);
		iTween.Stop(PanelKarma);
		iTween.Stop(PanelFreeCredits);
	}

	public void StartShowLowerTopButtons()
	{
		// Leaves the buttons hidden during a challenge boost or while the weather notification is
		// up; in these cases tooltips are not hidden either.
		if (BonusBoostController.Instance.ActualBonusBoostMode == BonusBoostController.BonusBoostMode.IsInChallenge 
			|| GUIController.Instance.WeatherNotificationInstance.IsWeatherNotificationPanelActive)
		{
			return;
		}
		GUIController.Instance.HideToolTipps();
		// Tooltips are hidden before the timebreaker and toy-session checks, so those two cases
		// hide tooltips without showing any buttons.
		if (TimebreakerController.Instance.IsInTimebreaker)
		{
			return;
		}
		if (ToyController.Instance.PlayingWithToySession)
		{
			return;
		}
		// Only buttons that are already active animate; this method does not activate them.
		if (ButtonTaskQuest.activeSelf)
		{
			StartScaleTween(ButtonTaskQuest, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(ButtonTaskQuest, spawnButtonTaskQuestPosition + topButtonsMovingFirstOffset, spawnButtonTaskQuestPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		}
		if (ButtonFreeTask.activeSelf)
		{
			StartScaleTween(ButtonFreeTask, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(ButtonFreeTask, spawnButtonFreeTaskPosition + topButtonsMovingFirstOffset, spawnButtonFreeTaskPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		}
		if (ButtonScreenshotVideo.activeSelf)
		{
			StartScaleTween(ButtonScreenshotVideo, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(ButtonScreenshotVideo, spawnButtonScreenshotVideoPosition + topButtonsMovingFirstOffset, spawnButtonScreenshotVideoPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		}
		// The two promo buttons are activated here when GUIController allows them; a promo button
		// that is active but not allowed right now gets no tween.
		if (GUIController.Instance.CanShowPromoButton())
		{
			ButtonPromo.SetActive(true);
			StartScaleTween(ButtonPromo, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(ButtonPromo, spawnButtonPromoPosition + topButtonsMovingFirstOffset, spawnButtonPromoPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		}
		
		if (GUIController.Instance.CanShowLocalPromoButton())
		{
			ButtonLocalPromo.SetActive(true);
			StartScaleTween(ButtonLocalPromo, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(ButtonLocalPromo, spawnButtonLocalPromoPosition + topButtonsMovingFirstOffset, spawnButtonLocalPromoPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		}
		
		if (ButtonAchievements.activeSelf)
		{
			StartScaleTween(ButtonAchievements, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(ButtonAchievements, spawnButtonAchievementsPosition + topButtonsMovingFirstOffset, spawnButtonAchievementsPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		}
		if (ButtonEvolution.activeSelf)
		{
			StartScaleTween(ButtonEvolution, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
			StartPositionTween(ButtonEvolution, spawnButtonEvolutionPosition + topButtonsMovingFirstOffset, spawnButtonEvolutionPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		}
		StartCoroutine(PlaceLowerTopButtonsToStartPosition());
	}

	/// <summary>
	/// Snaps the animated buttons to rest after 0.35 s and runs follow-ups: the task tooltip and
	/// counter once tutorial checkpoint is past 8, and the achievements finger hint.
	/// </summary>
	private IEnumerator PlaceLowerTopButtonsToStartPosition()
	{
		yield return new WaitForSeconds(timeForButtonTweening);
		StopTweensForLowerTopButtons();
		if (ButtonTaskQuest.activeSelf)
		{
			iTween.Stop(ButtonTaskQuest);
			ButtonTaskQuest.transform.localScale = Vector3.one;
			ButtonTaskQuest.transform.localPosition = spawnButtonTaskQuestPosition;
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint > 8)
			{
				GUIController.Instance.SetTaskQuestToolTipp();
				TaskCounterButton.Instance.InitTaskCounter();
			}
		}
		if (ButtonFreeTask.activeSelf)
		{
			iTween.Stop(ButtonFreeTask);
			ButtonFreeTask.transform.localScale = Vector3.one;
			ButtonFreeTask.transform.localPosition = spawnButtonFreeTaskPosition;
		}
		if (ButtonScreenshotVideo.activeSelf)
		{
			iTween.Stop(ButtonScreenshotVideo);
			ButtonScreenshotVideo.transform.localScale = Vector3.one;
			ButtonScreenshotVideo.transform.localPosition = spawnButtonScreenshotVideoPosition;
		}
		// Promo buttons are picked by the same GUIController checks as in the show step, not by
		// activeSelf.
		if (GUIController.Instance.CanShowPromoButton())
		{
			iTween.Stop(ButtonPromo);
			ButtonPromo.transform.localScale = Vector3.one;
			ButtonPromo.transform.localPosition = spawnButtonPromoPosition;
		}
		
		if (GUIController.Instance.CanShowLocalPromoButton())
		{
			iTween.Stop(ButtonLocalPromo);
			ButtonLocalPromo.transform.localScale = Vector3.one;
			ButtonLocalPromo.transform.localPosition = spawnButtonLocalPromoPosition;
		}
		
		if (ButtonAchievements.activeSelf)
		{
			iTween.Stop(ButtonAchievements);
			ButtonAchievements.transform.localScale = Vector3.one;
			ButtonAchievements.transform.localPosition = spawnButtonAchievementsPosition;
			if (AchievementController.Instance.ShowFingerTutorialForFirstAchievement())
			{
				FingerAnimationController.Instance.RemoveFingerAnimation();
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(ButtonAchievements);
			}
		}
		if (ButtonEvolution.activeSelf)
		{
			iTween.Stop(ButtonEvolution);
			ButtonEvolution.transform.localScale = Vector3.one;
			ButtonEvolution.transform.localPosition = spawnButtonEvolutionPosition;
		}
		// Runs after the achievements hint so the existing-finger check in
		// ShowFingerOnTaskQuestForFirstQuest can see it.
		StartCoroutine(ShowFingerOnTaskQuestForFirstQuest());
	}

	/// <summary>
	/// After 0.5 s, points at the task button only when no finger exists and the current quest id
	/// is 0, and the achievements button is not active in the hierarchy or the achievement looked
	/// up by 100000 has had its reward received.
	/// </summary>
	public IEnumerator ShowFingerOnTaskQuestForFirstQuest()
	{
		yield return new WaitForSeconds(0.5f);
		if (FingerAnimationController.Instance.GetFingerInstance() == null && TaskQuestController.Instance.GetCurrentQuestID() == 0)
		{
			if (!ButtonAchievements.activeInHierarchy || AchievementController.Instance.GetAchievementById(100000).IsRewardReceived())
			{
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(ButtonTaskQuest);
			}
		}
	}

	/// <summary>
	/// Promo buttons are stopped here by activeSelf, unlike the show and snap steps, which use the
	/// GUIController checks.
	/// </summary>
	private void StopTweensForLowerTopButtons()
	{
		if (ButtonTaskQuest.activeSelf)
		{
			iTween.Stop(ButtonTaskQuest);
		}
		if (ButtonFreeTask.activeSelf)
		{
			iTween.Stop(ButtonFreeTask);
		}
		if (ButtonScreenshotVideo.activeSelf)
		{
			iTween.Stop(ButtonScreenshotVideo);
		}
		if (ButtonPromo.activeSelf)
		{
			iTween.Stop(ButtonPromo);
		}
		if (ButtonLocalPromo.activeSelf)
		{
			iTween.Stop(ButtonLocalPromo);
		}
		if (ButtonAchievements.activeSelf)
		{
			iTween.Stop(ButtonAchievements);
		}
		if (ButtonEvolution.activeSelf)
		{
			iTween.Stop(ButtonEvolution);
		}
	}

	/// <summary>
	/// Animates only buttons that are active with scale above 0.5, so those already shrunk to
	/// 0.0005 are not animated again from their hidden spot. There is no snap coroutine;
	/// SetLowerTopButtonsToInvisible applies the end values directly.
	/// </summary>
	public void StartHideLowerTopButtons()
	{
		GUIController.Instance.HideToolTipps();
		if (ButtonTaskQuest.activeSelf && ButtonTaskQuest.transform.localScale.x > 0.5f)
		{
			StartScaleTween(ButtonTaskQuest, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
			StartPositionTween(ButtonTaskQuest, spawnButtonTaskQuestPosition + topButtonsMovingFirstOffset, spawnButtonTaskQuestPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		}
		if (ButtonFreeTask.activeSelf && ButtonFreeTask.transform.localScale.x > 0.5f)
		{
			StartScaleTween(ButtonFreeTask, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
			StartPositionTween(ButtonFreeTask, spawnButtonFreeTaskPosition + topButtonsMovingFirstOffset, spawnButtonFreeTaskPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		}
		if (ButtonScreenshotVideo.activeSelf && ButtonScreenshotVideo.transform.localScale.x > 0.5f)
		{
			StartScaleTween(ButtonScreenshotVideo, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
			StartPositionTween(ButtonScreenshotVideo, spawnButtonScreenshotVideoPosition + topButtonsMovingFirstOffset, spawnButtonScreenshotVideoPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		}
		if (ButtonPromo.activeSelf && ButtonPromo.transform.localScale.x > 0.5f)
		{
			StartScaleTween(ButtonPromo, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
			StartPositionTween(ButtonPromo, spawnButtonPromoPosition + topButtonsMovingFirstOffset, spawnButtonPromoPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		}
		if (ButtonLocalPromo.activeSelf && ButtonLocalPromo.transform.localScale.x > 0.5f)
		{
			StartScaleTween(ButtonLocalPromo, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
			StartPositionTween(ButtonLocalPromo, spawnButtonLocalPromoPosition + topButtonsMovingFirstOffset, spawnButtonLocalPromoPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		}
		if (ButtonAchievements.activeSelf && ButtonAchievements.transform.localScale.x > 0.5f)
		{
			StartScaleTween(ButtonAchievements, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
			StartPositionTween(ButtonAchievements, spawnButtonAchievementsPosition + topButtonsMovingFirstOffset, spawnButtonAchievementsPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		}
		if (ButtonEvolution.activeSelf && ButtonEvolution.transform.localScale.x > 0.5f)
		{
			StartScaleTween(ButtonEvolution, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
			StartPositionTween(ButtonEvolution, spawnButtonEvolutionPosition + topButtonsMovingFirstOffset, spawnButtonEvolutionPosition + topButtonsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		}
	}

	/// <summary>
	/// Immediate hide: stops tweens and places each active button at scale 0.0005 and rest plus
	/// (0,300,20).
	/// </summary>
	public void SetLowerTopButtonsToInvisible()
	{
		GUIController.Instance.HideToolTipps();
		if (ButtonTaskQuest.activeSelf)
		{
			iTween.Stop(ButtonTaskQuest);
			ButtonTaskQuest.transform.localScale = needsScaleToSmall;
			ButtonTaskQuest.transform.localPosition = spawnButtonTaskQuestPosition + topButtonsMovingSecondOffset;
			GUIController.Instance.HideToolTipps();
		}
		if (ButtonFreeTask.activeSelf)
		{
			iTween.Stop(ButtonFreeTask);
			ButtonFreeTask.transform.localScale = needsScaleToSmall;
			ButtonFreeTask.transform.localPosition = spawnButtonFreeTaskPosition + topButtonsMovingSecondOffset;
		}
		if (ButtonScreenshotVideo.activeSelf)
		{
			iTween.Stop(ButtonScreenshotVideo);
			ButtonScreenshotVideo.transform.localScale = needsScaleToSmall;
			ButtonScreenshotVideo.transform.localPosition = spawnButtonScreenshotVideoPosition + topButtonsMovingSecondOffset;
		}
		if (ButtonPromo.activeSelf)
		{
			iTween.Stop(ButtonPromo);
			ButtonPromo.transform.localScale = needsScaleToSmall;
			ButtonPromo.transform.localPosition = spawnButtonPromoPosition + topButtonsMovingSecondOffset;
		}
		
		if (ButtonLocalPromo.activeSelf)
		{
			iTween.Stop(ButtonLocalPromo);
			ButtonLocalPromo.transform.localScale = needsScaleToSmall;
			ButtonLocalPromo.transform.localPosition = spawnButtonLocalPromoPosition + topButtonsMovingSecondOffset;
		}
		
		if (ButtonAchievements.activeSelf)
		{
			iTween.Stop(ButtonAchievements);
			ButtonAchievements.transform.localScale = needsScaleToSmall;
			ButtonAchievements.transform.localPosition = spawnButtonAchievementsPosition + topButtonsMovingSecondOffset;
		}
		if (ButtonEvolution.activeSelf)
		{
			iTween.Stop(ButtonEvolution);
			ButtonEvolution.transform.localScale = needsScaleToSmall;
			ButtonEvolution.transform.localPosition = spawnButtonEvolutionPosition + topButtonsMovingSecondOffset;
		}
	}

	public void StartShowBottomButtons()
	{
		StopTweensForBottomButtons();
		// After tutorial checkpoint 8, outside the two level customization states and outside a
		// toy session, showing the bottom buttons also sets Closed and brings back the anchor top
		// buttons; otherwise MenuState is kept as it is.
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint > 8 
			&& MenuState != MenuStates.LevelCustomizationInventoryOpen 
			&& MenuState != MenuStates.LevelCustomizationPreInventoryOpen 
			&& !ToyController.Instance.PlayingWithToySession)
		{
			MenuState = MenuStates.Closed;
			GUIController.Instance.ShowAnchorTopButtons();
		}
		// In a timebreaker while sleeping the timebreaker UI is shown instead and the panels stay
		// hidden; while awake the panels return dimmed.
		if (TimebreakerController.Instance.IsInTimebreaker)
		{
			if (SleepController.Instance.IsSleeping)
			{
				TimebreakerUI.Instance.ShowTimebreakerUI();
				return;
			}
			DeactivateBottomButtonsForTimebreaker();
		}
        else if (ToyController.Instance.PlayingWithToySession)
        {
            // A toy session shows its own UI and leaves the bottom panels hidden.
            ToyUi.Instance.ToyGameUi.SetActive(true);
            return;
        }
        else
		{
			ResetAlphaOfBottomButtons();
		}
		// Stage buttons come back only outside the tutorial and when the state ended up Closed.
		if (!FirstThreeMinutesController.Instance.IsInTutorial() && MenuState == MenuStates.Closed)
		{
			StageGuiController.Instance.ActiveStageButtons();
		}
		// Each panel scales to 1 and travels from where it is through rest plus (0,75,0) to rest,
		// so a hidden panel at rest plus (0,-200,20) rises past its rest point and settles back
		// down.
		StartScaleTween(PanelNeedsFood, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartScaleTween(PanelNeedsFun, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartScaleTween(PanelNeedsHygiene, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartScaleTween(PanelCustomization, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartScaleTween(PanelNeedsEnergy, Vector3.one, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsFood, spawnPanelNeedsFoodPosition + needsMovingFirstOffset, spawnPanelNeedsFoodPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsFun, spawnPanelNeedsFunPosition + needsMovingFirstOffset, spawnPanelNeedsFunPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsHygiene, spawnPanelNeedsHygienePosition + needsMovingFirstOffset, spawnPanelNeedsHygienePosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartPositionTween(PanelCustomization, spawnPanelCustomizationPosition + needsMovingFirstOffset, spawnPanelCustomizationPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsEnergy, spawnPanelNeedsEnergyPosition + needsMovingFirstOffset, spawnPanelNeedsEnergyPosition, iTween.EaseType.easeInSine, timeForButtonTweening);
		StartCoroutine(ResetBottomButtons());
	}

	/// <summary>
	/// Snaps all five panels to rest after 0.35 s, and raises OnMenuOpenClosed with false at the
	/// end, after the panels are fully back.
	/// </summary>
	private IEnumerator ResetBottomButtons()
	{
		yield return new WaitForSeconds(timeForButtonTweening);
		StopTweensForBottomButtons();
		PanelNeedsFood.transform.localScale = Vector3.one;
		PanelNeedsFun.transform.localScale = Vector3.one;
		PanelNeedsHygiene.transform.localScale = Vector3.one;
		PanelNeedsEnergy.transform.localScale = Vector3.one;
		PanelCustomization.transform.localScale = Vector3.one;
		PanelNeedsFood.transform.localPosition = spawnPanelNeedsFoodPosition;
		PanelNeedsFun.transform.localPosition = spawnPanelNeedsFunPosition;
		PanelNeedsHygiene.transform.localPosition = spawnPanelNeedsHygienePosition;
		PanelNeedsEnergy.transform.localPosition = spawnPanelNeedsEnergyPosition;
		PanelCustomization.transform.localPosition = spawnPanelCustomizationPosition;
		// The shake resumes for an ill pet only after the buttons are fully back. A stopped poll
		// loop is started again; a running one picks the flag up within 3 seconds.
		if (IllnessController.Instance.IsIll)
		{
			AnimateHygieneIcon = true;
		}
		MenuAnimationHandler.OnMenuOpenClosed(false);
	}

	/// <summary>
	/// Closes the timebreaker and toy UI first, then shrinks the five panels while each moves
	/// through rest plus (0,75,0) to rest plus (0,-200,20); SetBottomButtonsToInvisible applies
	/// those values after 0.35 s.
	/// </summary>
	public void StartHideBottomButtons()
	{
		StopTweensForBottomButtons();
		TimebreakerUI.Instance.CloseTimebreakerUI();
        ToyUi.Instance.ToyGameUi.SetActive(false);
		StartScaleTween(PanelNeedsFood, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartScaleTween(PanelNeedsFun, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartScaleTween(PanelNeedsHygiene, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartScaleTween(PanelNeedsEnergy, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartScaleTween(PanelCustomization, needsScaleToSmall, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsFood, spawnPanelNeedsFoodPosition + needsMovingFirstOffset, spawnPanelNeedsFoodPosition + needsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsFun, spawnPanelNeedsFunPosition + needsMovingFirstOffset, spawnPanelNeedsFunPosition + needsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsHygiene, spawnPanelNeedsHygienePosition + needsMovingFirstOffset, spawnPanelNeedsHygienePosition + needsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelNeedsEnergy, spawnPanelNeedsEnergyPosition + needsMovingFirstOffset, spawnPanelNeedsEnergyPosition + needsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartPositionTween(PanelCustomization, spawnPanelCustomizationPosition + needsMovingFirstOffset, spawnPanelCustomizationPosition + needsMovingSecondOffset, iTween.EaseType.easeOutSine, timeForButtonTweening);
		StartCoroutine(SetBottomButtonsToInvisible(timeForButtonTweening));
	}

	/// <summary>
	/// Also clears any leftover shake rotation on the hygiene panel; called with delay 0 for a hide
	/// with no tween.
	/// </summary>
	public IEnumerator SetBottomButtonsToInvisible(float delay)
	{
		yield return new WaitForSeconds(delay);
		TimebreakerUI.Instance.CloseTimebreakerUI();
		PanelNeedsFood.transform.localScale = needsScaleToSmall;
		PanelNeedsHygiene.transform.localScale = needsScaleToSmall;
		PanelNeedsFun.transform.localScale = needsScaleToSmall;
		PanelNeedsEnergy.transform.localScale = needsScaleToSmall;
		PanelCustomization.transform.localScale = needsScaleToSmall;
		PanelNeedsFood.transform.localPosition = spawnPanelNeedsFoodPosition + needsMovingSecondOffset;
		PanelNeedsFun.transform.localPosition = spawnPanelNeedsFunPosition + needsMovingSecondOffset;
		PanelNeedsHygiene.transform.localPosition = spawnPanelNeedsHygienePosition + needsMovingSecondOffset;
		PanelNeedsEnergy.transform.localPosition = spawnPanelNeedsEnergyPosition + needsMovingSecondOffset;
		PanelCustomization.transform.localPosition = spawnPanelCustomizationPosition + needsMovingSecondOffset;
		PanelNeedsHygiene.transform.localEulerAngles = spawnPanelNeedsHygieneRotation;
	}

	private void StopTweensForBottomButtons()
	{
		iTween.Stop(PanelNeedsFood);
		iTween.Stop(PanelNeedsHygiene);
		iTween.Stop(PanelNeedsFun);
		iTween.Stop(PanelNeedsEnergy);
		iTween.Stop(PanelCustomization);
	}

	private void StartPositionTween(GameObject go, Vector3 endPosition, iTween.EaseType easeType, float tweenTime)
	{
		iTween.MoveTo(go, iTween.Hash("position", endPosition, "isLocal", true, "easetype", easeType, "looptype", iTween.LoopType.none, "time", tweenTime));
	}

	/// <summary>
	/// Curved move along the object's current position, middlePosition and endPosition; because the
	/// path starts where the object is, one caught mid-animation continues from there instead of
	/// jumping.
	/// </summary>
	private void StartPositionTween(GameObject go, Vector3 middlePosition, Vector3 endPosition, iTween.EaseType easeType, float tweenTime)
	{
		Vector3[] path = new Vector3[3]
		{
			go.transform.localPosition,
			middlePosition,
			endPosition
		};
		iTween.MoveTo(go, iTween.Hash("position", go.transform.localPosition, "islocal", true, "looptype", iTween.LoopType.none, "easetype", easeType, "time", tweenTime, "path", path, "movetopath", false));
	}

	private void StartScaleTween(GameObject go, Vector3 endScale, iTween.EaseType easeType, float tweenTime)
	{
		iTween.ScaleTo(go, iTween.Hash("scale", endScale, "isLocal", true, "easetype", easeType, "looptype", iTween.LoopType.none, "time", tweenTime));
	}

	/// <summary>
	/// Tutorial close without the normal CloseMenu path: for the frog customization inventory it
	/// hides those buttons and, at checkpoint 1 only, shows the bottom buttons 0.3 s later; in
	/// every state it sets Closed and slides the inventory down.
	/// </summary>
	public void CloseMenuInTutorial()
	{
		if (MenuState == MenuStates.FrogCustomizationInventoryOpen)
		{
			CustomizationGuiController.Instance.HideCustomizationFrogButtons(true, false);
			if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 1)
			{
				Invoke("StartShowBottomButtons", timeForPanelTweening);
			}
		}
		MenuState = MenuStates.Closed;
		MainMenuController.Instance.ResetBottomButtons();
		MoveAllBarsDown();
	}

	/// <summary>
	/// Picks the finger target by tutorial checkpoint: 1, 4 and 5 point at the use button, 2 and 3
	/// at the inventory grid's grandparent with different flags, 8 depends on the open inventory;
	/// other checkpoints only log a warning. Outside the tutorial it points at the use button.
	/// </summary>
	private void CheckFingerForTutorial()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial())
		{
			switch (FirstThreeMinutesController.Instance.CurrentCheckPoint)
			{
			case 1:
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.UseButton);
				break;
			case 2:
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(InventoryTable.transform.parent.transform.parent.gameObject, false, true, false);
				break;
			case 3:
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(InventoryTable.transform.parent.transform.parent.gameObject, false, true, false, true);
				break;
			case 4:
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.UseButton);
				break;
			case 5:
				FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.UseButton);
				break;
			// At checkpoint 8 only the frog customization and medicine inventories get a finger;
			// other states show none.
			case 8:
				if (MenuState == MenuStates.FrogCustomizationInventoryOpen)
				{
					FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.UseButton);
				}
				if (MenuState == MenuStates.HygieneMedicineInventoryOpen)
				{
					FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.BuyButton);
				}
				break;
			default:
				DebugController.LogWarning("No finger animation for this checkpoint");
				break;
			}
		}
		else
		{
			FingerAnimationController.Instance.StartFingerAnimationAtGameObject(FirstThreeMinutesGuiController.Instance.UseButton);
		}
	}

	/// <summary>
	/// Schedules ShowAnchorTopButtonsAfterInvoke 1.5 s later; it shows no bottom buttons itself.
	/// </summary>
	public void StartShowBottomButtonsAfterTimebreakerInTutorial(bool withInvoke = false)
	{
		Invoke("ShowAnchorTopButtonsAfterInvoke", 1.5f);
	}

	/// <summary>
	/// Shows the anchor top buttons except at tutorial checkpoints 6 and 7.
	/// </summary>
	private void ShowAnchorTopButtonsAfterInvoke()
	{
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint != 6 && FirstThreeMinutesController.Instance.CurrentCheckPoint != 7)
		{
			GUIController.Instance.ShowAnchorTopButtons();
		}
	}

	/// <summary>
	/// Closes only when no GUIController panel is open and the inventory has finished rising, and
	/// then only for the food, three hygiene and frog customization inventories; other open states
	/// ignore the request.
	/// </summary>
	public void TryToCloseMenu(bool showMenuButtons = true)
	{
        DebugController.Log("TryToCloseMenu: " + MenuState);
		if (!GUIController.Instance.IsAnyPanelOpen() && inventoryOpen)
		{
			switch (MenuState)
			{
			case MenuStates.FoodInventoryOpen:
			case MenuStates.HygieneSpongeInventoryOpen:
			case MenuStates.HygieneMedicineInventoryOpen:
			case MenuStates.HygienePotionInventoryOpen:
			case MenuStates.FrogCustomizationInventoryOpen:
				CloseMenu(useItem: false, showMenuButtons);
				break;
			default:
				break;
			}
		}
		else if (MenuState == MenuStates.ShelterPreInventoryOpen)
		{
			// The shelter pre-inventory is closed here when the inventory check fails: the frog,
			// look mode, stage and lower top buttons are restored before CloseMenu takes its
			// ShelterPreInventoryOpen branch.
			MainMenuController.Instance.ResetBottomButtons();
			AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuUnlock);
			LookController.Instance.StopLookAtModeNow(LookController.Instance.LookAtSettings.MenuLeftSpeedFacter);
			StageGuiController.Instance.ActiveStageButtons();
			StartShowLowerTopButtons();
			CloseMenu(useItem: true, showMenuButtons);
		}
	}

	public void CloseMenuInstantly(bool preparedForLevelUp = false)
	{
		inventoryOpen = false;
		switch (MenuState)
		{
		// Pre-inventories close through MainMenuController; FunPreInventoryOpen is not listed, so
		// in that state, as in Closed, only inventoryOpen is cleared.
		case MenuStates.HygienePreInventoryOpen:
		case MenuStates.CustomizationPreInventoryOpen:
		case MenuStates.LevelCustomizationPreInventoryOpen:
		case MenuStates.ShelterPreInventoryOpen:
			MainMenuController.Instance.ClosePreInventory(false);
			break;
		case MenuStates.FotoVideoPreInventoryOpen:
			MultimediaFeatureController.Instance.ActionCloseMediaMenu();
			break;
		// Regular inventories close through CloseMenu without bringing the bottom buttons back.
		case MenuStates.FoodInventoryOpen:
		case MenuStates.HygieneSpongeInventoryOpen:
		case MenuStates.HygieneMedicineInventoryOpen:
		case MenuStates.HygienePotionInventoryOpen:
		case MenuStates.MinigameInventoryOpen:
		case MenuStates.FrogCustomizationInventoryOpen:
		case MenuStates.ToyInventoryOpen:
			CloseMenu(useItem: false, showMenuButtons: false);
			break;
		// Level customization and shelter inventories are torn down here directly, ending with the
		// inventory down and MenuState Closed. preparedForLevelUp skips resetting the current
		// environment customization.
		case MenuStates.LevelCustomizationInventoryOpen:
		case MenuStates.ShelterInventoryOpen:
			MainMenuController.Instance.ResetFrogAndHedghogAfterCloseOrChangeCategory();
			MainMenuController.Instance.ResetBottomButtons();
			CustomizationGuiController.Instance.HideCustomizationLevelButtons(true);
			MoveCustomizationPreInventoryButtonsDown();
			if (!preparedForLevelUp)
			{
				EnvironmentCustomizationController.Instance.ResetCurrentEnvironmentCustomization();
			}
			EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationMode(EnvironmentCustomizationController.EnvironmentCustomizationMode.None);
			LookController.Instance.StopLookAtModeNow(LookController.Instance.LookAtSettings.MenuLeftSpeedFacter);
			AnimationController.Instance.SetMenuState(Enums.FrogMenuAction.CloseMenuUnlock);
			EnvironmentCustomizationController.Instance.ReCustomizeCurrentEnvSlot();
			// The walker jumps back in every case except a timebreaker while sleeping: the
			// condition is false only when both hold.
			if (!TimebreakerController.Instance.IsInTimebreaker || !SleepController.Instance.IsSleeping)
			{
				Walker.Instance.JumpBackIntoScene(true, Enums.Direction.Right);
			}
			StartCoroutine(MenuCamera.Instance.SetCameraBackToCustomizationEnvironment());
			MoveAllBarsDown();
			MenuState = MenuStates.Closed;
			break;
		}
	}

	/// <summary>
	/// Closes an open inventory only when the upgrade's effect matches it: Hunger for food, Hygiene
	/// for sponge, Fun for toys; any other pairing leaves the menu open.
	/// </summary>
	public void CloseMenuAfterUpgrade(EffectType effectType)
	{
		if (MenuState == MenuStates.Closed || MenuState == MenuStates.Closing || MenuState == MenuStates.TimebreakerOpen)
		{
			return;
		}
		if (MenuState == MenuStates.FoodInventoryOpen && effectType == EffectType.Hunger)
		{
			CloseMenu(useItem: false);
		}
		if (MenuState == MenuStates.HygieneSpongeInventoryOpen && effectType == EffectType.Hygiene)
		{
			CloseMenu(useItem: false);
		}
		if (MenuState == MenuStates.ToyInventoryOpen && effectType == EffectType.Fun)
		{
			CloseMenu(useItem: false);
		}
	}

	public void CloseMenu(bool useItem = false, bool showMenuButtons = true)
	{
		inventoryOpen = false;
		// Listeners get the state being left, before any branch changes it.
		if (MenuAnimationHandler.OnMenuClosed != null)
		{
			MenuAnimationHandler.OnMenuClosed(MenuState);
		}
		// Pre-inventory branches hide their sub-buttons and set Closed at once; the
		// Open*PreInventory methods never hid the bottom panels, so no show step follows.
		if (MenuState == MenuStates.HygienePreInventoryOpen)
		{
			MoveHygienePreInventoryButtonsDown();
			MenuState = MenuStates.Closed;
			return;
		}
		if (MenuState == MenuStates.FunPreInventoryOpen)
		{
			MoveFunPreInventoryButtonsDown();
			MenuState = MenuStates.Closed;
			return;
		}
		if (MenuState == MenuStates.ShelterPreInventoryOpen)
		{
			MoveEnergyPreInventoryButtonsDown();
			MenuState = MenuStates.Closed;
			if (MenuAnimationHandler.OnMenuOpenClosed != null)
			{
				MenuAnimationHandler.OnMenuOpenClosed(false);
			}
			return;
		}
		if (MenuState == MenuStates.CustomizationPreInventoryOpen)
		{
			MoveCustomizationPreInventoryButtonsDown();
			MenuState = MenuStates.Closed;
			return;
		}
		if (MenuState == MenuStates.FotoVideoPreInventoryOpen)
		{
			MenuState = MenuStates.Closed;
			return;
		}
		// Frog customization waits 0.2 s before the shared CloseInventory and closes without the
		// camera motion.
		if (MenuState == MenuStates.FrogCustomizationInventoryOpen)
		{
			CustomizationGuiController.Instance.HideCustomizationFrogButtons(true, true);
			ItemController.Instance.ReCustomize();
			StartCoroutine(CloseInventory(0.2f, doNotUseCameraMotionToCloseMenu: true, showMenuButtons));
			return;
		}
		if (MenuState == MenuStates.LevelCustomizationPreInventoryOpen)
		{
			CustomizationGuiController.Instance.HideCustomizationLevelButtons(true);
			EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationMode(EnvironmentCustomizationController.EnvironmentCustomizationMode.None);
			MoveCustomizationPreInventoryButtonsDown();
			MenuState = MenuStates.Closed;
			return;
		}
		// The level customization inventory does not set Closed here; it calls
		// OpenLevelCustomizationPreInventory(false) and, if showMenuButtons, shows the bottom
		// buttons 0.3 s later, where StartShowBottomButtons keeps this state.
		if (MenuState == MenuStates.LevelCustomizationInventoryOpen)
		{
			EnvironmentCustomizationController.Instance.ReCustomizeCurrentEnvSlot();
			StartCoroutine(MenuCamera.Instance.SetCameraBackToCustomizationEnvironment());
			MoveAllBarsDown();
			MainMenuController.Instance.OpenLevelCustomizationPreInventory(false);
			if (showMenuButtons)
			{
                Invoke("StartShowBottomButtons", timeForPanelTweening);
            }
			return;
		}
		// The shelter inventory always brings the bottom buttons back and uses the camera motion,
		// whatever showMenuButtons says.
		if (MenuState == MenuStates.ShelterInventoryOpen)
		{
			EnvironmentCustomizationController.Instance.ReCustomizeCurrentEnvSlot();
			if (!TimebreakerController.Instance.IsInTimebreaker || !SleepController.Instance.IsSleeping)
			{
				Walker.Instance.JumpBackIntoScene(true, Enums.Direction.Right);
			}
			StartCoroutine(CloseInventory(0f, doNotUseCameraMotionToCloseMenu: false, showMenuButtons: true));
			return;
		}
		// With useItem the menu closes ahead of the chosen toy or minigame, passing true to
		// MainMenuController only for a toy; without it the inventory closes normally.
		if (menuState == MenuStates.MinigameInventoryOpen || menuState == MenuStates.ToyInventoryOpen)
		{
			if (useItem)
			{
				CloseInventoryBeforePlayingToyOrMiniGame(menuState == MenuStates.ToyInventoryOpen);
			}
			else
			{
				StartCoroutine(CloseInventory(0f, doNotUseCameraMotionToCloseMenu: true, showMenuButtons));
			}
			return;
		}
		// Food and sponge close with the camera motion, medicine and potion without it. Any other
		// state, such as Closed or TimebreakerOpen, only raises OnMenuClosed.
		if (MenuState == MenuStates.FoodInventoryOpen || MenuState == MenuStates.HygieneSpongeInventoryOpen)
		{
			StartCoroutine(CloseInventory(0f, doNotUseCameraMotionToCloseMenu: false, showMenuButtons));
		}
		if (MenuState == MenuStates.HygieneMedicineInventoryOpen || MenuState == MenuStates.HygienePotionInventoryOpen)
		{
			DebugController.Log("### CloseInventory");
			StartCoroutine(CloseInventory(0f, doNotUseCameraMotionToCloseMenu: true, showMenuButtons));
		}
	}

	/// <summary>
	/// Shared close after an inventory: slide the panel down, set Closed, reset the main menu, then
	/// schedule the bottom buttons at 0.3 s and, at tutorial checkpoints 2 to 4, the next
	/// checkpoint at 0.65 s (0.3 + 0.35), once the buttons have finished. Both are Invoke timers,
	/// which StopAllCoroutines does not cancel.
	/// </summary>
	private IEnumerator CloseInventory(float delay, bool doNotUseCameraMotionToCloseMenu = true, bool showMenuButtons = true)
	{
		yield return new WaitForSeconds(delay);
		MoveAllBarsDown();
		ResetParamsAfterCloseMenu(doNotUseCameraMotionToCloseMenu);
		MainMenuController.Instance.ResetBottomButtons();
		if (showMenuButtons)
		{
			Invoke("StartShowBottomButtons", timeForPanelTweening);
		}
		if (FirstThreeMinutesController.Instance.CurrentCheckPoint > 1 && FirstThreeMinutesController.Instance.CurrentCheckPoint < 5)
		{
			Invoke("GoToNextCheckpointInTutorial", timeForPanelTweening + timeForButtonTweening);
		}
	}

	private void GoToNextCheckpointInTutorial()
	{
		StartCoroutine(FirstThreeMinutesController.Instance.ChangeAnimationAndGiveCoinReward());
	}

	/// <summary>
	/// Slides the inventory down and sets Closed without showing the bottom buttons;
	/// MainMenuController takes over for the toy or minigame.
	/// </summary>
	private void CloseInventoryBeforePlayingToyOrMiniGame(bool moveCameraBackToGameMode)
	{
		MoveAllBarsDown();
		MenuState = MenuStates.Closed;
		MainMenuController.Instance.CloseMenuBeforePlayMiniGameOrToy(moveCameraBackToGameMode);
	}

	/// <summary>
	/// Raises OnMenuClosed a second time, now with Closed, so on a CloseMenu path listeners see the
	/// old state first and then Closed.
	/// </summary>
	private void ResetParamsAfterCloseMenu(bool doNotUseCameraMotionToCloseMenu)
	{
		MenuState = MenuStates.Closed;
		if (MenuAnimationHandler.OnMenuClosed != null)
		{
			MenuAnimationHandler.OnMenuClosed(MenuState);
		}
		MainMenuController.Instance.CloseMenu(doNotUseCameraMotionToCloseMenu);
	}

	/// <summary>
	/// Slides the inventory panel back over 0.3 s; ResetMenu then snaps it exactly and resumes the
	/// shake if still ill.
	/// </summary>
	private void MoveAllBarsDown()
	{
		StartPositionTween(InventoryPanel, inventoryPanelSpawnPosition, iTween.EaseType.easeOutSine, timeForPanelTweening);
		StartCoroutine(ResetMenu());
	}

	private IEnumerator ResetMenu()
	{
		yield return new WaitForSeconds(timeForPanelTweening);
		InventoryPanel.transform.localPosition = inventoryPanelSpawnPosition;
		if (IllnessController.Instance.IsIll)
		{
			AnimateHygieneIcon = true;
		}
	}

	/// <summary>
	/// Hides all three button groups with no animation: the lower top buttons at once, the top and
	/// bottom groups after a zero-second coroutine wait, then sets Closed.
	/// </summary>
	public void HideAllMenuButtonsForFullscreenPanel()
	{
		StartCoroutine(SetTopButtonsToInvisible(0f));
		SetLowerTopButtonsToInvisible();
		StartCoroutine(SetBottomButtonsToInvisible(0f));
		MenuState = MenuStates.Closed;
	}
}
