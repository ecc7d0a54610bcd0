/*
 * Routes a click on any main-menu button to a game action, picking the branch by the GameObject's
 * name. GUIController's static LockButton and UnlockButton delegates switch this object's collider
 * off and on, so that clicks stop reaching it while buttons are locked. OnClick first runs shared
 * guards and cleanup: level-up, stage hints, a short button lock, waking a sleeping character,
 * timebreaker preparation and camera moves. A switch on the name then opens a menu, an inventory
 * or a panel, or uses, drops or removes the selected item through singleton controllers. Panels
 * that need the menu closed open at once if it is already closed, or 0.5 s after an instant close
 * through Invoke.
 */
using System;
using UnityEngine;

public class MenuButtons : MonoBehaviour
{
    private DateTime lastUseButtonTime;

    // Unity Methods ////////////////////////////////////////////////////////////////////////////////

    #region Unity Methods

    private void Awake()
    {
        ConnectDelegates();
    }

    #endregion

    // GUI Methods //////////////////////////////////////////////////////////////////////////////////

    #region GUI Methods

    private void LockButton()
    {
        // Outside the tutorial the collider is switched off, so the object stops receiving clicks;
        // during the tutorial a lock request leaves the collider as it is.
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            collider.enabled = false;
        }
    }

    private void UnlockButton()
    {
        // Unlock requests are ignored during the tutorial too, so whatever collider state the
        // tutorial leaves stays in place until it ends.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return;
        }
        
        if(TimebreakerController.Instance.IsInTimebreaker)
        {
            // While in a timebreaker these four named buttons stay locked even when an unlock is
            // broadcast; every other name, including Button_Energie, is re-enabled.
            if (name == "Button_Food" ||
                name == "Button_Hygiene" ||
                name == "Button_Fun" ||
                name == "Button_Customization")
            {
                return;
            }
        }
        
        collider.enabled = true;
    }

    private void ConnectDelegates()
    {
        // The delegates are static on GUIController, so each instance adds its own handlers and
        // has to remove them again in OnDisable and OnDestroy.
        GUIController.LockButton += LockButton;
        GUIController.UnlockButton += UnlockButton;
    }

    private void DisconnectDelegates()
    {
        // Removing a handler that is not subscribed does nothing in C#, so running this from both
        // OnDisable and OnDestroy causes no error.
        GUIController.LockButton -= LockButton;
        GUIController.UnlockButton -= UnlockButton;
    }

    private void OnEnable()
    {
        ConnectDelegates();
    }

    private void OnDisable()
    {
        DisconnectDelegates();
    }

    private void OnDestroy()
    {
        DisconnectDelegates();
    }
    #endregion


    // Button Methods ///////////////////////////////////////////////////////////////////////////////

    #region Button Methods

    private void OnClick()
    {
        // While the GUI is prepared for a level-up, the click is dropped before any of the shared
        // cleanup below runs.
        if (GUIController.Instance.IsGuiPreparedForLevelUp())
        {
            return;
        }

        StageGuiController.Instance.HideStageDirectionGuiInstantly();
        
        // Passes 0.5 to GUIController, the same value as the Invoke delays used below for panels
        // that open after the menu closes.
        GUIController.Instance.LockButtons(0.5f);
        FingerAnimationController.Instance.RemoveFingerAnimation();

        // If sleeping
        if (SleepController.Instance.IsSleeping && !TimebreakerController.Instance.IsInTimebreaker)
        {
            // This runs before the timebreaker-preparation check, so a click during preparation
            // still wakes a sleeping character, unless a timebreaker is already active.
            SleepController.Instance.WakeUpCharacterFormSleepInShelter(true);
        }

		// While a timebreaker is being prepared, only the cleanup above happens; the bubble stays
		// and no button action runs.
		if (TimebreakerController.Instance.IsPreparingForTimebreaker())
		{
			return;
		}

        BubbleFeedbackAnimationController.Instance.HideBubble();

        // During a camera move to or from a slot, the click does nothing more, although the hint,
        // finger, lock and bubble steps above have already run.
        if (MenuCamera.Instance.ActualCameraMode == MenuCamera.CameraMode.MoveToOrFromSlot)
        {
            return;
        }

        // No animation playing
        if (!AnimatorController.Instance.InMenuStateMachine(false) && !AnimationController.Instance.InterruptibleAnimationPlaying())
        {
            // Only when no menu state machine and no interruptible animation is playing is a
            // running uninterruptible animation asked to speed up.
            AnimationController.Instance.CheckSpeedupUniterruptibleAnimation();
        }

        // The case labels must match the GameObject name exactly, including case; any name not
        // listed falls through to the default warning.
        switch (name)
        {
            // Food
            case "Button_Food":
                if (FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    AnimationController.Instance.SetBotherAnimation(false);
                }
			    MainMenuController.Instance.InitMenu(ItemCategory.Food, -1, false);
                break;

            // Hygiene
            case "Button_Hygiene":
                if (FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    // Only at checkpoint 8 does the hygiene button also hide the tutorial
                    // explanation panel.
                    if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 8)
                    {
                        FirstThreeMinutesGuiController.Instance.HideTutorialExplanationPanel();
                    }
                    FingerAnimationController.Instance.RemoveFingerAnimation();
                    AnimationController.Instance.SetBotherAnimation(false);
                }
                MainMenuController.Instance.OpenHygienePreInventory();
                break;

            // Fun
            case "Button_Fun":
                if(FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    // During the tutorial the fun button marks the menu camera as initialized
                    // before the fun pre-inventory opens.
                    MenuCamera.Instance.IsInitialized = true;
                    AnimationController.Instance.SetBotherAnimation(false);
                    FingerAnimationController.Instance.RemoveFingerAnimation();
                }
                MainMenuController.Instance.OpenFunPreInventory();
                break;

            // Energy
            case "Button_Energie":
                MainMenuController.Instance.OpenEnergyPreInventory();
                break;

            // Customization
            case "Button_Customization":
                if (FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    AnimationController.Instance.SetBotherAnimation(false);
                    FirstThreeMinutesGuiController.Instance.HideTutorialExplanationPanel();
                }

                // In challenge mode the click stops after the tutorial steps, so the finger
                // animation stays and the customization pre-inventory does not open.
                if(BonusBoostController.Instance.ActualBonusBoostMode == BonusBoostController.BonusBoostMode.IsInChallenge)
                {
                    return;
                }

                FingerAnimationController.Instance.RemoveFingerAnimation();
                MainMenuController.Instance.OpenCustomizationPreInventory();
                break;

            // Stage
            case "Button_Stage":

                if (GUIController.Instance.IsGuiPreparedForLevelUp())
                {
                    return;
                }

                // If the menu is closed, the panel opens now; otherwise the menu closes instantly
                // and the panel opens 0.5 s later. Invoke finds the method by its name, so
                // renaming OpenStagePanel breaks this call.
                if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed)
                {
                    OpenStagePanel();
                }
                else
                {
                    MenuAnimationHandler.Instance.CloseMenuInstantly(false);
                    Invoke("OpenStagePanel", 0.5f);
                }
                break;
            // Coins
            case "Button_Coins":

                // With no network the coins button does nothing, after the shared cleanup has
                // already run; the karma button below has the same check.
                if(Application.internetReachability == NetworkReachability.NotReachable)
                {
                    return;
                }

                if (GUIController.Instance.IsGuiPreparedForLevelUp())
                {
                    return;
                }

                if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed)
                {
                    OpenCoinPanel();
                }
                else
                {
                    MenuAnimationHandler.Instance.CloseMenuInstantly(false);
                    Invoke("OpenCoinPanel", 0.5f);
                }
                break;

            // Karma
            case "Button_Karma":

                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    return;
                }

                if (GUIController.Instance.IsGuiPreparedForLevelUp())
                {
                    return;
                }

                if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed)
                {
                    OpenKarmaPanel();
                }
                else
                {
                    MenuAnimationHandler.Instance.CloseMenuInstantly(false);
                    Invoke("OpenKarmaPanel", 0.5f);
                }
                break;
            
            // FreeCredits
            case "Button_FreeCredits":

                if (GUIController.Instance.IsGuiPreparedForLevelUp())
                {
                    return;
                }

                // Same closed-or-close-then-Invoke pattern as the stage button, but with no
                // reachability check.
                if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed)
                {
                    OpenFreeCreditsPanel();
                }
                else
                {
                    MenuAnimationHandler.Instance.CloseMenuInstantly(false);
                    Invoke("OpenFreeCreditsPanel", 0.5f);
                }
                break;

            // Promo
            case "Button_Promo":
                GUIController.Instance.OpenPromoPanel();
                break;

            // Local Menu Offer
            case "Button_LocalPromo":
                GUIController.Instance.OpenLocalOfferPanel();
                break;

            // Task Quests
            case "Button_DailyTask":
            // Both names share one branch, so the daily task and task quest buttons behave the
            // same.
            case "Button_TaskQuest":

                // During a timebreaker, the timebreaker panel opens instead of any quest panel.
                if (TimebreakerController.Instance.IsInTimebreaker)
                {
                    GUIController.Instance.OpenTimebreakerPanel();
                    return;
                }

                MultimediaFeatureController.Instance.ActionCloseMediaMenu();

                FingerAnimationController.Instance.RemoveFingerAnimation();

                // Read before the customization and daily bonus checks below, so the branch at the
                // end uses the solved state from before those calls.
                bool allTasksSolved = TaskQuestController.Instance.AllTaskofQuestSolved();

                // Quest ID 0 sets the achievement-button flag and checks FrogLife; ID 1 sets the
                // achievement and screenshot flags; a negative ID sets neither flag.
                if(TaskQuestController.Instance.GetCurrentQuestID() >= 0)
                {
                    PlayerPrefs.SetInt("ShowAchievementButton", 1);
                    if (TaskQuestController.Instance.GetCurrentQuestID() == 0)
                    {
                        AchievementController.Instance.CheckAchievement(AchievementType.FrogLife, 1, 1, false);
                    }
                }

                if(TaskQuestController.Instance.GetCurrentQuestID() == 1)
                {
                    PlayerPrefs.SetInt("ShowScreenshotButton", 1);
                }

                TaskQuestController.Instance.CheckForCurrentFrogAndLevelCustomization();

                // get bonus if possible
                DailyBonusController.Instance.CheckForDailyBonusReward();

                // All tasks solved: every top and bottom button is hidden, the end panel opens and
                // the menu is marked closed. Otherwise the soft gate is checked first; an active
                // quest shows the start panel and marks the menu closed; free tasks show the start
                // panel without changing the menu state; if neither applies, the waiting panel
                // opens.
                if (allTasksSolved)
                {
                    StartCoroutine(MenuAnimationHandler.Instance.SetTopButtonsToInvisible(0));
                    MenuAnimationHandler.Instance.SetLowerTopButtonsToInvisible();
                    StartCoroutine(MenuAnimationHandler.Instance.SetBottomButtonsToInvisible(0));
                    GUIController.Instance.OpenEndTaskQuestPanel();
                    MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.Closed;
                }
                else
                {
                    TaskQuestController.Instance.CheckSoftgate();
                    if (TaskQuestController.Instance.HasActiveQuest())
                    {
                        ShowStartTaskQuestPanel();
                        MenuAnimationHandler.Instance.MenuState = MenuAnimationHandler.MenuStates.Closed;
                    }
                    else
                    {
                        if (TaskQuestController.Instance.CanSolveFreeTasks())
                        {
                            ShowStartTaskQuestPanel();
                        }
                        else
                        {
                            GUIController.Instance.OpenFreeTaskWaitingPanel();
                        }
                    }
                }
                break;

            // Achievements
            case "Button_Achievements":
                MultimediaFeatureController.Instance.ActionCloseMediaMenu();

                GUIController.Instance.OpenAchievementPanel();
                break;

            // Buy
            case "Button_Buy":
                
                // Set before any category handling, so the flag is already true when DropItem or
                // BuyAndUseItem runs below.
                Player.Instance.UseButtonPressed = true;
                FingerAnimationController.Instance.RemoveFingerAnimation();
                
                // The selected item's Category is read with no null check, so an item must be
                // selected when this button is clicked.
                Item actualBuyItem = Inventory.Instance.ActualItem;
                
                switch (actualBuyItem.Category)
                {
                    case ItemCategory.Food:
                        // A food item with an amount above 0 opens the mouth; an amount of 0 or
                        // less plays the refuse animation and passes that amount on.
                        if (actualBuyItem.Amount > 0)
                        {
                            AnimationController.Instance.OpenMouth(Enums.OpenMouthReason.Food);
                        }
                        else
                        {
                            AnimationController.Instance.PlayRefuseAnimation(false, actualBuyItem.Amount, false);
                        }
                        break;
                        
                    case ItemCategory.Sponge:
                        // Sponge plays no animation here but still reaches the drop or buy step
                        // below.
                        break;
                        
                    case ItemCategory.Medicine:
                        if (actualBuyItem.MedicineItem != null)
                        {
                            // Medicine opens the mouth only if it matches the current illness; any
                            // other medicine plays the refuse animation with true as the last
                            // argument.
                            if (actualBuyItem.MedicineItem.Medicine == IllnessController.Instance.GetIllness())
                            {
                                AnimationController.Instance.OpenMouth(Enums.OpenMouthReason.Medicine);
                            }
                            else
                            {
                                AnimationController.Instance.PlayRefuseAnimation(false, actualBuyItem.Amount, true);
                            }
                            
                            // At tutorial checkpoint 8 the medicine is used directly and the
                            // hygiene end animation starts; the return skips the drop or buy step
                            // below.
                            if(FirstThreeMinutesController.Instance.IsInTutorial() && FirstThreeMinutesController.Instance.CurrentCheckPoint == 8)
                            {
                                Player.Instance.UseItem(actualBuyItem, false);
                                FirstThreeMinutesController.Instance.StartHygieneEndAnimationForCheckPoint8();
                                return;
                            }
                        }
                        break;
                    
                    case ItemCategory.Potion:
                        if (actualBuyItem.PotionItem != null)
                        {
                            AnimationController.Instance.OpenMouth(Enums.OpenMouthReason.Potion);
                        }
                        break;

                    case ItemCategory.HungerUpgrade:
                    case ItemCategory.HygieneUpgrade:
                    case ItemCategory.FunUpgrade:
                        // close menu for upgrade animation (camera back to start position)
                        MenuAnimationHandler.Instance.CloseMenu(false, false);
                        break;
                }

                // This checks checkpoint 2 without checking IsInTutorial. At checkpoint 2 the item
                // is bought and used in one step; otherwise it is dropped and the selection is
                // refreshed.
                if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 2)
                {
                    FingerAnimationController.Instance.RemoveFingerAnimation();
                    Player.Instance.BuyAndUseItem(actualBuyItem); 
                }
                else
                {
                    Player.Instance.DropItem(actualBuyItem, true);
                    Inventory.Instance.InitSelectedItem(actualBuyItem, false);
                }

                break;

            // Upgrade
            case "Button_Upgrade":
                Item upItem = Inventory.Instance.ActualItem;
                // The item named by UnlockId is looked up; if the lookup returns null, the click
                // does nothing.
                Item unlockItem = ItemController.Instance.GetItemByID(upItem.UnlockId);
                if (unlockItem != null)
                {
                    // upgrade drops item
                    Player.Instance.DropItem(unlockItem, true);
                }
                break;

            // Use
            case "Button_Use":

                Item actualItem = Inventory.Instance.ActualItem;

                switch (actualItem.Category)
                {
                    case ItemCategory.Potion:
                        int potionID;
                        // If the potion would override an active one, the feedback panel opens and
                        // the potion is not used.
                        if (Player.Instance.CheckPotionOverride(actualItem.PotionItem, out potionID))
                        {
                            GUIController.Instance.OpenPotionFeedbackPanel();
                            return;
                        }
                        break;

                    // upgrade items
                    case ItemCategory.HungerUpgrade:
                    case ItemCategory.HygieneUpgrade:
                    case ItemCategory.FunUpgrade:
                        // close menu for upgrade animation (camera back to start position)
                        MenuAnimationHandler.Instance.CloseMenu(false, false);
                        // Upgrade items are dropped and the selection refreshed, then the return
                        // skips the tutorial and use steps below.
                        Player.Instance.DropItem(actualItem, true);
                        Inventory.Instance.InitSelectedItem(actualItem, false);
                        return;
                    case ItemCategory.ShelterCustomization:
                        // Only the shelter customization currently applied sends the frog to
                        // sleep; any other shelter item continues to the normal use path.
                        if (ItemController.Instance.IsCurrentCustomizedItem(actualItem.ID))
                        {
                            MenuAnimationHandler.Instance.CloseMenu(false, false);
                            // Energy is clamped to 0..99 before sleeping: 100 becomes 99 and -5
                            // becomes 0. The analytics event then logs StartNotForcedSleep for
                            // energy above 0 and StartForcedSleep for exactly 0.
                            NeedController.Instance.Energy = Mathf.Clamp(NeedController.Instance.Energy, 0f, 99f);
                            TimebreakerController.Instance.SetFrogToSleepInShelterFromMenuInteraction();
                            if (NeedController.Instance.Energy > 0f)
                            {
                                Analytics.LogEvent("Sleep", string.Empty, "StartNotForcedSleep", "Level", LevelController.Instance.GetCurrentLevel(), null, true, null);
                            }
                            else
                            {
                                Analytics.LogEvent("Sleep", string.Empty, "StartForcedSleep", "Level", LevelController.Instance.GetCurrentLevel(), null, true, null);
                            }
                            return;
                        }
                        break;
                }

                // tutorial
                if (FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    FingerAnimationController.Instance.RemoveFingerAnimation();
                    // At tutorial checkpoint 8 the item is used directly and the customization end
                    // animation starts, skipping the use branch below.
                    if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 8)
                    {
                        Player.Instance.UseItem(actualItem, false);
                        FirstThreeMinutesController.Instance.StartCustomizationEndAnimationForCheckPoint8();
                        return;
                    }
                }

                // use
                if (AnimatorController.Instance.IsInMenuPose() || FirstThreeMinutesController.Instance.IsInTutorial())
                {
                    // The item is used only in the menu pose or during the tutorial; in any other
                    // pose the current animation is asked to be interrupted and input reactivated,
                    // and the item is not used.
                    Player.Instance.UseItem(actualItem, false);
                    // After use, the selection is refreshed for every category except Minigame and
                    // Toy; a toy also clears the camera path's menu-position flag.
                    if (actualItem.Category != ItemCategory.Minigame && actualItem.Category != ItemCategory.Toy)
                    {
                        Inventory.Instance.InitSelectedItem(actualItem, false);
                    }
                    else if (actualItem.Category == ItemCategory.Toy)
                    {
                        CameraPathController.Instance.IsInMenuPosition = false;
                    }
                }
                else
                {
                    AnimationController.Instance.TryToInterruptAnimation(Enums.AnimationInterruption.ReactivateInput, Enums.IkModes.Animation);
                }
                break;

            case "Button_GoToShop":
                // The panel is invoked 0.5 s later whether or not the menu actually closes; the
                // invoked method is found by name.
                MenuAnimationHandler.Instance.TryToCloseMenu(false);
                Invoke("OpenShopPanel", 0.5f);
                break;

            case "Button_GoToFB":
                MenuAnimationHandler.Instance.TryToCloseMenu(false);
                Invoke("OpenDashboardSocialPanel", 0.5f);
                break;

            case "Button_Unlock":
                Item unItem = Inventory.Instance.ActualItem;

                #region override

                // override (potion)
                int overrideLevelIndex;
                // The && skips CheckPotionOverride for non-potions; a potion that would override
                // an active one opens the feedback panel instead of being dropped.
                if (unItem.Category == ItemCategory.Potion && Player.Instance.CheckPotionOverride(unItem.PotionItem, out overrideLevelIndex))
                {
                    GUIController.Instance.OpenPotionFeedbackPanel();
                    return;
                }

                #endregion

                Player.Instance.DropItem(unItem, true);
                break;

            // Remove
            case "Button_Remove":
                Item remItem = Inventory.Instance.ActualItem;
                // Customization categories are removed by category, and environment categories
                // reset the current environment customization; any other category does nothing.
                switch (remItem.Category)
                {
                    // customization items
                    case ItemCategory.Hat:
                    case ItemCategory.Glasses:
                    case ItemCategory.CustomizeSuits:
                    case ItemCategory.CustomizeColor:
                    case ItemCategory.CustomizeEyeColor:
                    case ItemCategory.EventHat:
                    case ItemCategory.EventGlasses:
                    case ItemCategory.EventSuit:
                    case ItemCategory.EventBodyColor:
                    case ItemCategory.EventEyeColor:
                        ItemController.Instance.RemoveCustomizationItem(remItem.Category);
                        break;

                    // customize environment item
                    case ItemCategory.LittleEnvCustomization:
                    case ItemCategory.MiddleEnvCustomization:
                    case ItemCategory.BigEnvCustomization:
                    case ItemCategory.EventMiddleEnvCustomization:
                    case ItemCategory.EventBigEnvCustomization:
                        EnvironmentCustomizationController.Instance.ResetCurrentEnvironmentCustomization();
                        break;
                }
                break;

            // Promo Buy
            case "Button_PromoBuy":
                // Works like the non-tutorial buy path, drop then refresh the selection, but with
                // no category-specific animation.
                Player.Instance.UseButtonPressed = true;
                Item prActualItem = Inventory.Instance.ActualItem;
                Player.Instance.DropItem(prActualItem, true);
                Inventory.Instance.InitSelectedItem(prActualItem, false);
                break;

            // Multimedia Feature
            case "Button_Main_MultimediaFeature":

                // While the stop-record button is shown, this click is ignored.
                if (ScreenshotVideoGUIController.Instance.StopRecordButton.activeSelf)
                {
                    return;
                }

                // && binds tighter than ||, so this is (LipSync exists and recording is available)
                // or running in the editor; the editor counts as available even without LipSync.
                bool isVideoRecordingAvailable = LipSync.Instance && LipSync.Instance.IsVideoRecordingAvailable() || Application.isEditor;

                // If the controller is missing, media-menu setup is skipped but both selection
                // panels still open.
                if (MultimediaFeatureController.Instance)
                {
                    MultimediaFeatureController.Instance.InitMediaMenu(isVideoRecordingAvailable);
                }

                MainMenuController.Instance.OpenFotoVideoPreInventory();

                ScreenshotVideoGUIController.Instance.OpenScreenshotVideoSelection(isVideoRecordingAvailable);
                break;

            default:

                // Any button name without a case here only logs a warning with that name.
                DebugController.LogWarning("ToDo: " + name + " Insert Buttonfunktion!");
                break;
        }
    }

    /// <summary>
    /// Hides the top, lower top and bottom buttons, then shows the start panel until
    /// StartTaskQuestSeen is true and the regular task quest panel after that.
    /// </summary>
    private void ShowStartTaskQuestPanel()
    {
        StartCoroutine(MenuAnimationHandler.Instance.SetTopButtonsToInvisible(0));
        MenuAnimationHandler.Instance.SetLowerTopButtonsToInvisible();
        StartCoroutine(MenuAnimationHandler.Instance.SetBottomButtonsToInvisible(0));

        if (!GUIController.Instance.StartTaskQuestSeen)
        {
            GUIController.Instance.OpenStartTaskQuestPanel();
        }
        else
        {
            GUIController.Instance.OpenTaskQuestPanel();
        }
    }

    /// <summary>
    /// These wrappers are the method names passed to Invoke above, so each name must match its
    /// Invoke string exactly.
    /// </summary>
    private void OpenStagePanel()
    {
        GUIController.Instance.OpenStageManagerPanel();
    }

    private void OpenCoinPanel()
    {
        GUIController.Instance.OpenCoinManagerPanel();
    }

    private void OpenKarmaPanel()
    {
        GUIController.Instance.OpenKarmaManagerPanel();
    }

    private void OpenShopPanel()
    {
        GUIController.Instance.OpenSpecialPackageShop();
    }

    private void OpenDashboardSocialPanel()
    {
        GUIController.Instance.OpenDashboardSocialGUI();
    }

    private void OpenFreeCreditsPanel()
    {
        GUIController.Instance.OpenFreeCreditsPanel();
    }

    #endregion


}
