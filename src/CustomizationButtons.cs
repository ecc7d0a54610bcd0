/*
 * Handles clicks on the menu's customization buttons and picks the action by the GameObject's
 * name. Every click first locks the GUI buttons and removes the finger hint. It then opens the
 * frog or level customization, switches between normal and special item sets, or opens an
 * inventory preselected on the equipped item. While enabled, the component listens to
 * GUIController's static lock and unlock events and toggles its own collider. During the tutorial
 * those events leave the collider as it is.
 */
using UnityEngine;

/// <summary>
/// Buttons for the frog- and the level-customization.
/// </summary>
public class CustomizationButtons : MonoBehaviour
{
	// new indicator panel for the buttons
	public NewIndicator NewIndicatorPanel;
	// label panel for the normal and special customization
	public PreInventoryAnimation LabelPanel;
	
	private void Awake()
	{
		ConnectDelegates();
	}
	
	/// <summary>
	/// Disabling this object's collider stops clicks from reaching OnClick; during the tutorial the
	/// call has no effect.
	/// </summary>
	private void LockButton()
	{
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			this.collider.enabled = false;
		}
	}
	
	private void UnlockButton()
	{
		if (!FirstThreeMinutesController.Instance.IsInTutorial())
		{
			this.collider.enabled = true;
		}
	}
	
	/// <summary>
	/// These are static events, so each subscription here is paired with DisconnectDelegates in
	/// OnDisable and OnDestroy; without that removal the events would keep calling into a disabled
	/// or destroyed button.
	/// </summary>
	private void ConnectDelegates()
	{
		GUIController.LockButton += LockButton;
		GUIController.UnlockButton += UnlockButton;
	}
	
	private void DisconnectDelegates()
	{
		GUIController.LockButton -= LockButton;
		GUIController.UnlockButton -= UnlockButton;
	}
	
	private void OnEnable()
	{
		ConnectDelegates();
		if (NewIndicatorPanel)
		{
			// check if cloth, hat or glasses category is complete
			NewIndicatorPanel.CheckCategories();
		}
	}
	
	private void OnDisable()
	{
		DisconnectDelegates();
	}
	
	private void OnDestroy()
	{
		DisconnectDelegates();
	}
	
	private void OnClick()
	{
		// The lock runs before the name switch, so it also applies to clicks that return early,
		// such as the level button below level 2 or an environment button while the camera moves.
		GUIController.Instance.LockButtons(0.5f);
		
		// if the player is clicking on one of these buttons, the animation is obsolete
		FingerAnimationController.Instance.RemoveFingerAnimation();
		
		// Dispatch goes by GameObject name and has no default case, so a button whose name matches
		// none of these strings only gets the lock and the finger removal above.
		switch (this.name)
		{
			case "Button_CustomizationFrog":
				if (TimebreakerController.Instance.IsInTimebreaker)
				{
					GUIController.Instance.OpenTimebreakerPanel();
				}
				else if (FirstThreeMinutesController.Instance.IsInTutorial())
				{
					// Only checkpoints 1 and 8 open a menu; at any other checkpoint the click
					// still hides the label panel but opens nothing.
					switch (FirstThreeMinutesController.Instance.CurrentCheckPoint)
					{
						// show hat bubbles
						case 1:
							MainMenuController.Instance.InitMenu(ItemCategory.Hat);
						break;
						// show clothes bubbles
						case 8:
							MainMenuController.Instance.InitMenu(ItemCategory.CustomizeSuits);
						break;
						default:
						break;
					}
					LabelPanel.HidePreInventoryLabelPanel();
				}
				else
				{
					// Outside the tutorial and timebreaker, the menu opens only when the frog's x
					// position is above -1 and the animator is in its menu state machine;
					// otherwise the click does nothing more.
					if (FrogIk.Instance.transform.position.x > -1 && AnimatorController.Instance.InMenuStateMachine())
					{
						LabelPanel.HidePreInventoryLabelPanel();
						MainMenuController.Instance.InitMenu(ItemCategory.CustomizeSuits);
					}
				}
				break;
			
			case "Button_CustomizationLevel":
				// Any level below 2 returns here, before the timebreaker check, so neither the
				// timebreaker panel nor the pre-inventory opens.
				if (LevelController.Instance.GetCurrentLevel() < 2)
				{
					return;
				}
				if (TimebreakerController.Instance.IsInTimebreaker)
				{
					GUIController.Instance.OpenTimebreakerPanel();
				}
				else
				{
					LabelPanel.HidePreInventoryLabelPanel();
					MainMenuController.Instance.OpenLevelCustomizationPreInventory(true);
				}
				break;
			
			// frog normal mode
			case "Button_CustomizationFrogNormal":
				// The mode is switched before the inventory coroutine starts, and that coroutine
				// runs on this component, so deactivating this button's GameObject stops it.
				CustomizationGuiController.Instance.ShowCustomizationFrogButtonsDependingOnMode(CustomizationGuiController.CustomizationMode.Normal);
				StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.CustomizeSuits));
				break;
			
			// frog special mode
			case "Button_CustomizationFrogSpecial":
				CustomizationGuiController.Instance.ShowCustomizationFrogButtonsDependingOnMode(CustomizationGuiController.CustomizationMode.Special);
				StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.EventSuit));
				break;
			
			case "Button_CustomizationFrogEyeColor":
				StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.CustomizeEyeColor, Inventory.Instance.GetActualCustomizedItemID(ItemCategory.CustomizeEyeColor)));
				break;
			
			case "Button_CustomizationFrogBodyColor":
				StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.CustomizeColor, Inventory.Instance.GetActualCustomizedItemID(ItemCategory.CustomizeColor)));
				break;
			
			case "Button_CustomizationFrogClothes":
				// get the actual clothes category
				int suitId = Inventory.Instance.GetActualCustomizedItemID(ItemCategory.CustomizeSuits);
				// customized clothe id is the same as the save id for "no item" so no item equipped is saved as -1
				if (suitId == 14000)
				{
					suitId = -1;
				}
				
				// Only Normal mode passes the equipped id; any other mode opens the event category
				// without one. The hat and glasses cases below follow the same split.
				switch (CustomizationGuiController.Instance.ActualFrogCustomizationMode)
				{
					case CustomizationGuiController.CustomizationMode.Normal:
						StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.CustomizeSuits, suitId));
						break;
					
					default:
						StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.EventSuit));
						break;
				}
				break;
			
			case "Button_CustomizationFrogHat":
				// get the actual hat category
				int hatId = Inventory.Instance.GetActualCustomizedItemID(ItemCategory.Hat);
				// customized hat id is the same as the save id for "no item" so no item equipped is saved as -1
				if (hatId == 12000)
				{
					hatId = -1;
				}
				
				switch (CustomizationGuiController.Instance.ActualFrogCustomizationMode)
				{
					case CustomizationGuiController.CustomizationMode.Normal:
						StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.Hat, hatId));
						break;

					default:
						StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.EventHat));
						break;
				}
				break;
			
			case "Button_CustomizationFrogGlasses":
				// get the actual glasses category
				int glassesId = Inventory.Instance.GetActualCustomizedItemID(ItemCategory.Glasses);
				// customized glasses id is the same as the save id for "no item" so no item equipped is saved as -1
				if (glassesId == 12500)
				{
					glassesId = -1;
				}
				
				switch (CustomizationGuiController.Instance.ActualFrogCustomizationMode)
				{
					case CustomizationGuiController.CustomizationMode.Normal:
						StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.Glasses, glassesId));
						break;

					default:
						StartCoroutine(MainMenuController.Instance.InitCustomizationInventoryInFrogCustomizationMenu(ItemCategory.EventGlasses));
						break;
				}
				break;
			
			// open environment customiation
			case "Button_CustomizationLevelLittle":
				// Returning here skips the slot change while the menu camera is moving to or from
				// a slot; the button lock above has already been applied.
				if (MenuCamera.Instance.ActualCameraMode == MenuCamera.CameraMode.MoveToOrFromSlot)
				{
					return;
				}
				// The parent must carry a CustomizationLevelPrefabBubble whose target has an
				// EnvironmentCustomizationSlot. That slot is stored as current before InitMenu
				// opens the menu, and the middle and big cases below differ only in the category.
				EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationSlot(transform.parent.gameObject.GetComponent<CustomizationLevelPrefabBubble>().GetTarget().GetComponent<EnvironmentCustomizationSlot>());
				MainMenuController.Instance.InitMenu(ItemCategory.LittleEnvCustomization);				
			break;
			
			// open environment customiation
			case "Button_CustomizationLevelMiddle":
				if (MenuCamera.Instance.ActualCameraMode == MenuCamera.CameraMode.MoveToOrFromSlot)
				{
					return;
				}
				EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationSlot(transform.parent.gameObject.GetComponent<CustomizationLevelPrefabBubble>().GetTarget().GetComponent<EnvironmentCustomizationSlot>());
				MainMenuController.Instance.InitMenu(ItemCategory.MiddleEnvCustomization);				
			break;
			
			// open environment customiation
			case "Button_CustomizationLevelBig":
				if (MenuCamera.Instance.ActualCameraMode == MenuCamera.CameraMode.MoveToOrFromSlot)
				{
					return;
				}
				EnvironmentCustomizationController.Instance.SetCurrentEnvironmentCustomizationSlot(transform.parent.gameObject.GetComponent<CustomizationLevelPrefabBubble>().GetTarget().GetComponent<EnvironmentCustomizationSlot>());
				MainMenuController.Instance.InitMenu(ItemCategory.BigEnvCustomization);				
			break;
			
			// The mode is written to the frog mode field, so the frog suit, hat and glasses
			// buttons later read the same mode.
			case "Button_CustomizationLevelNormal":
				// show normal slots
				CustomizationGuiController.Instance.ActualFrogCustomizationMode = CustomizationGuiController.CustomizationMode.Normal;
				
				// Only an event middle or big category is mapped to its normal counterpart; if the
				// current category is already normal, or little, nothing is re-initialized and
				// only the mode changes.
				switch(Inventory.Instance.GetCurrentItemCategory())
				{
					case ItemCategory.EventMiddleEnvCustomization:
						MainMenuController.Instance.InitLevelCustomizationDependingOnMode(ItemCategory.MiddleEnvCustomization);
						break;
						
					case ItemCategory.EventBigEnvCustomization:
						MainMenuController.Instance.InitLevelCustomizationDependingOnMode(ItemCategory.BigEnvCustomization);
						break;
				}
			break;
			
			case "Button_CustomizationLevelSpecial":
				// show event slots
				CustomizationGuiController.Instance.ActualFrogCustomizationMode = CustomizationGuiController.CustomizationMode.Special;
				
				// This mirrors the normal case: middle and big categories become their event
				// versions, and any other current category leaves the slots as they are.
				switch(Inventory.Instance.GetCurrentItemCategory())
				{
					case ItemCategory.MiddleEnvCustomization:
						MainMenuController.Instance.InitLevelCustomizationDependingOnMode(ItemCategory.EventMiddleEnvCustomization);
						break;
						
					case ItemCategory.BigEnvCustomization:
						MainMenuController.Instance.InitLevelCustomizationDependingOnMode(ItemCategory.EventBigEnvCustomization);
						break;
				}
			break;
			
			case "Button_CloseCustomization":
				Walker.Instance.JumpBackIntoScene();
				HedgehogController.Instance.HideHedgehog(Enums.Direction.Right);
				MainMenuController.Instance.ClosePreInventory();
				break;
		}
	}

	private void OpenFreeCreditsPanel()
	{
		// The free credits panel opens only while the menu is Closing or Closed; in any other menu
		// state the call does nothing.
		if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closing || MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed)
		{
			GUIController.Instance.OpenFreeCreditsPanel();
		}
	}
}
