/*
 * Decides when the feedback bubble is shown, which icon it carries, and what a tap on it opens.
 * Requests come by item category, by wish item, by explicit icon, or from the daily-bonus and
 * app-of-the-day checks that run on each DaytimeController.OnTimeChanged. The category,
 * daily-bonus and app-of-the-day requests must first pass CanShowFeedbackBubble and other state
 * checks. Every request stores actualItemCategory, and most also store bubbleItemString, before
 * calling FeedbackBubble.Instance.ActivateBubble. GoToCategory later reads those two fields to
 * choose a menu or, for category None, an action. Hiding goes through the static
 * HideFeedbackBubble event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Implements a system for displaying feedback bubble for the player
/// to, for example, motivate him to buy some food if the player has
/// not bought any food for a day.
/// </summary>
public class BubbleFeedbackAnimationController : MonoBehaviour
{
    /// <summary>
    /// withEffect defaults to true; HideBubble passes false.
    /// </summary>
    public delegate void OnHideFeedbackBubbleHandler(bool withEffect = true);
    public static event OnHideFeedbackBubbleHandler HideFeedbackBubble;
	
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one other code reaches.
	/// </summary>
	public static BubbleFeedbackAnimationController Instance;
	public bool ActivateBubbleSystem;
    /// <summary>
    /// Set by every request that activates a bubble; OpenCategory switches on it and SetBubble
    /// reads it to protect a visible medicine bubble.
    /// </summary>
    ItemCategory actualItemCategory;

    /// <summary>
    /// Name of the icon sprite last sent to the bubble; for category None, OpenCategory compares it
    /// against the daily-bonus and app-of-the-day icon names.
    /// </summary>
    string bubbleItemString;

    /// <summary>
    /// Once-per-lifetime flags for the app-of-the-day and daily-bonus bubbles; nothing in this
    /// class sets them back to false.
    /// </summary>
    private bool appOfDayBubbleSeen;
    private bool dailyBonusBubbleSeen;
	/// <summary>
	/// Delay in seconds that OpenCategory waits before acting on a category-None bubble.
	/// </summary>
	private float waitForInitTime = 0.1f;
	
	void Awake()
    {
        Instance = this;
        // Every daytime change re-runs the daily-bonus and app-of-the-day checks through
        // OnTimeChanged.
        DaytimeController.OnTimeChanged += new DaytimeController.OnTimeChangedHandler(OnTimeChanged);
    }

    private void OnTimeChanged(DateTime dateTime)
    {
        // The daily bonus takes precedence; the app-of-the-day bubble is only tried when
        // SetDailyBonusBubble returns false. That method also returns true when its checks pass
        // but the menu, sleep or timebreaker state stops the bubble.
        if (!SetDailyBonusBubble())
        {
            if (AppOfTheDayController.Instance.AppOfTheDayAvailable && LaunchController.Instance.ShowAppOfTheDay)
            {
                SetAppOfTheDayBubble();
            }
        }
    }

    /// <summary>
    /// Activates bubble with given item string.
	/// Feedback bubble could be activated by item not depending on hunger, fun or hygiene bars
    /// </summary>
    public void SetBubble(string itemName, ItemCategory itemCategory)
    {            
        actualItemCategory = itemCategory;
        bubbleItemString = itemName;
        // Skips every gate used by the category overload and always uses frame id 0 from the
        // GameUi atlas.
        FeedbackBubble.Instance.ActivateBubble(bubbleItemString, 0, UiAtlasSource.UiAtlasType.GameUi);
    }

    /// <summary>
    /// Activates bubble depending on item category.
    /// </summary>
    public void SetBubble(ItemCategory itemCategory, string itemString = "")
    {
		// The gates run in order and stop at the first failure: the frog collider must be enabled,
		// and a visible medicine bubble is never replaced.
		if(!FrogIk.Instance.IsFrogColliderEnabled)
			return;

        if (PanelIsVisible() && actualItemCategory == ItemCategory.Medicine)
            return;

        // Only a medicine bubble may be shown while the pet is ill, and a medicine bubble is never
        // shown while it is healthy.
        if (IllnessController.Instance.IsIll && (itemCategory != ItemCategory.Medicine))
            return;

        if (!IllnessController.Instance.IsIll && (itemCategory == ItemCategory.Medicine))
            return;

        if (CanShowFeedbackBubble())
        {
            actualItemCategory = itemCategory;

            // Maps the category to a GameUi icon; categories without a case here keep the previous
            // bubbleItemString.
            switch (itemCategory)
            {
                case ItemCategory.Food:
                    bubbleItemString = "iconFeed";
                    break;

                case ItemCategory.Sponge:
                    bubbleItemString = "iconHygine";
                    break;

                case ItemCategory.Medicine:
                    // An explicit itemString (for example a specific medicine icon) wins over the
                    // generic shop-medicine icon.
                    if (itemString != string.Empty)
                    {
                        bubbleItemString = itemString;
                        break;
                    }
                    else
                    {
                        bubbleItemString = "iconShopMedicine";
                        break;
                    }
               

                case ItemCategory.Minigame:
                    bubbleItemString = "iconFace05";
                    break;
                case ItemCategory.CustomizeSuits:
                    // Uses the caller's itemString as given, so an empty string is passed on
                    // unchanged.
                    bubbleItemString = itemString;
                    break;
                case ItemCategory.CustomizeColor:
                    bubbleItemString = "iconCustomization";
                    break;
                case ItemCategory.Glasses:
                    bubbleItemString = "iconShopGlasses";
                    break;
                case ItemCategory.Hat:
                    bubbleItemString = "iconShopHats";
                    break;
            }

            FeedbackBubble.Instance.ActivateBubble(bubbleItemString, 0, UiAtlasSource.UiAtlasType.GameUi);
        }
    }

    /// <summary>
    /// The ContextMenu entry makes this callable from the component's menu in the Unity inspector.
    /// </summary>
    [ContextMenu("TriggerAppOfTheDayBubble")]
    void TriggerAppOfTheDayBubble()
    {
        SetAppOfTheDayBubble();
    }

    /// <summary>
    /// Set the bubble for the App of Day Award.
    /// </summary>
    public bool SetAppOfTheDayBubble()
    {
        // Returns false without showing anything during the tutorial, after the bubble was already
        // seen once, or when no AppOfTheDayController exists.
        if(FirstThreeMinutesController.Instance.IsInTutorial())
            return false;
        
        if(appOfDayBubbleSeen)
            return false;

        if(AppOfTheDayController.Instance == null)
            return false;

		// The return value only reports whether CanShowFeedbackBubble passed. When it did but the
		// inner availability, menu, sleep or timebreaker check fails, the method still returns
		// true without showing the bubble or setting the seen flag.
		if (CanShowFeedbackBubble())
        {
			if(AppOfTheDayController.Instance.AppOfTheDayAvailable && MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !SleepController.Instance.IsSleeping && !TimebreakerController.Instance.IsInTimebreaker)
            {
                // Category None makes OpenCategory dispatch on the icon string, which opens the
                // free-credits panel for this icon.
                actualItemCategory = ItemCategory.None;
                bubbleItemString = "iconFreeCoinsKarma";
                FeedbackBubble.Instance.ActivateBubble(bubbleItemString, 0, UiAtlasSource.UiAtlasType.GameUi);
                appOfDayBubbleSeen = true;
            }
        }
		else
			return false;

		return true;
    }

    [ContextMenu("TriggerDailyBonusBubble")]
    void TriggerDailyBonusBubble()
    {
        SetDailyBonusBubble();
    }

    /// <summary>
    /// Set the bubble for the Daily Bonus.
    /// </summary>
    public bool SetDailyBonusBubble()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            return false;

        if(DailyBonusController.Instance == null)
            return false;

        if (!DailyBonusController.Instance.CanGetDailyBonus())
            return false;

        if (dailyBonusBubbleSeen)
            return false;

		if (CanShowFeedbackBubble())
        {
			if(MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed && !SleepController.Instance.IsSleeping && !TimebreakerController.Instance.IsInTimebreaker)
            {
                actualItemCategory = ItemCategory.None;
                // OpenCategory recognises this icon under category None and grants the daily
                // bonus.
                bubbleItemString = "iconWheelOfFortune";
                FeedbackBubble.Instance.ActivateBubble(bubbleItemString, 0, UiAtlasSource.UiAtlasType.GameUi);
                dailyBonusBubbleSeen = true;
                DebugController.Log("dailyBonusBubbleSeen = " + dailyBonusBubbleSeen);
            }
        }
		else
			return false;

		return true;
    }

    /// <summary>
    /// Activates the bubble and shows speak popup hint from the hedgehog.
    /// </summary>
    public void SetBubbleForHedgehog(int textCounter)
    {
        // Uses the counter-based ActivateBubble overload and skips every gate in this class.
        FeedbackBubble.Instance.ActivateBubble(textCounter);
    }

    /// <summary>
    /// Tests if the feedback bubble can be shown.
    /// </summary>
    public bool CanShowFeedbackBubble()
    {
        // Returns false at the first blocking state (system switched off, tutorial, minigame,
        // challenge, toy session, timebreaker, open menu, level-up, open panel, dark background,
        // or bottom buttons unavailable) and true only when none applies. LipSync is the only
        // instance checked for null first.
        if (!ActivateBubbleSystem)
            return false;

        if(FirstThreeMinutesController.Instance.IsInTutorial())
            return false;

        if(AnimationController.Instance.IsPlayingMinigames)
            return false;
		
		if(BonusBoostController.Instance.ActualBonusBoostMode == BonusBoostController.BonusBoostMode.IsInChallenge)
			return false;
		
		if(ToyController.Instance.PlayingWithToySession)
			return false;

        if (TimebreakerController.Instance.GetIsInTimebreaker())
            return false;

        if (MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.Closed)
            return false;

        if (GUIController.Instance.IsGuiPreparedForLevelUp())
            return false;

        if (GUIController.Instance.IsAnyPanelOpen())
            return false;

        if (GUIController.Instance.DarkBackground.activeSelf)
            return false;

        if(!GUIController.Instance.BottomButtonsAreAvailable())
            return false;

		if(LipSync.Instance != null && LipSync.Instance.IsRecordingVideo)
			return false;

        return true;
    }

    /// <summary>
    /// Hides the bubble if the close button got clicked. Hides with 'false' parameter, because there is no effect called
    /// </summary>
    public void HideBubble()
    {
        // Raises the static event with false, so subscribers hide the bubble without their effect.
        HideFeedbackBubble(false);
    }

    public void GoToCategory()
    {
        // Runs as a coroutine because the category-None branch of OpenCategory waits before
        // acting.
        StartCoroutine(OpenCategory());
    }

    IEnumerator OpenCategory()
    {
		// While any panel is open, waits one frame and ends without opening anything.
		if(GUIController.Instance.IsAnyPanelOpen())
		{
			yield return null;
			yield break;
		}
		
		// In the tutorial, the bother animation and finger hint are removed first. At checkpoints
		// 3 and 4 the tap advances the tutorial instead of opening a menu.
		if(FirstThreeMinutesController.Instance.IsInTutorial())
		{
			AnimationController.Instance.SetBotherAnimation(false);
			FingerAnimationController.Instance.RemoveFingerAnimation();
            if(FirstThreeMinutesController.Instance.CurrentCheckPoint == 3 || FirstThreeMinutesController.Instance.CurrentCheckPoint == 4)
            {
                FirstThreeMinutesController.Instance.GoToNextStageAndInitUpgradePackage();
                yield break;
            }
		}
		
		switch (actualItemCategory)
		{
			case ItemCategory.None:
				// After the waitForInitTime delay (0.1 s by default), the icon string decides the
				// action; any other icon does nothing.
				yield return new WaitForSeconds(waitForInitTime);
			    if (bubbleItemString == "iconFreeCoinsKarma")
			    {
			      GUIController.Instance.OpenFreeCreditsPanel();
			    }
                if (bubbleItemString == "iconWheelOfFortune")
                {
                  DailyBonusController.Instance.GiveDailyBonus();
                }

				break;
			
			case ItemCategory.Food:
				MainMenuController.Instance.InitMenu(ItemCategory.Food, -1, false);
				break;
			
			case ItemCategory.Sponge:
				MainMenuController.Instance.InitMenu(ItemCategory.Sponge, -1, false);
				break;
			
			case ItemCategory.Medicine:
				MainMenuController.Instance.InitMenu(ItemCategory.Medicine, -1, false);
				break;
			
			case ItemCategory.Toy:
                MainMenuController.Instance.InitMenu(ItemCategory.Toy, -1, false);
				break;
			
			case ItemCategory.Minigame:
				MainMenuController.Instance.InitMenu(ItemCategory.Minigame, -1, false);
				break;
            // Both customization categories open the BigEnvCustomization menu, show the hedgehog
            // in customization state, and make the walker jump out of the scene.
            case ItemCategory.MiddleEnvCustomization:
            case ItemCategory.BigEnvCustomization:
                HedgehogController.Instance.ShowHedgehog(2, 0, HedgehogController.HedgehogState.Customization);
                MainMenuController.Instance.InitMenu(ItemCategory.BigEnvCustomization, -1, false);
                Walker.Instance.JumpOutOfScene(1, true, -4);
                break;
            default:
                // Any other category, such as CustomizeSuits, Glasses or Hat, opens the menu for
                // the stored category.
                MainMenuController.Instance.InitMenu(actualItemCategory, -1, false);
                break;
		}
    }

    public ItemCategory ActualItemCategory
    {
        get { return actualItemCategory; }
    }

    /// <summary>
    /// Returns if the wish bubble is active
    /// </summary>
    public bool PanelIsVisible()
    {
        // Reports the bubble's own active state, so it is true whatever request activated it.
        return FeedbackBubble.Instance.FeedbackBubbleIsActive;
    }

    public void SetWishBubble(int wishItemId)
    {
        // Takes its category from the item itself, passes the item id and uses the Item atlas. It
        // leaves bubbleItemString unchanged and skips the gates used by the category overload.
        var item = ItemController.Instance.GetItemByID(wishItemId);
        actualItemCategory = item.Category;
        DebugController.Log("Showing bubble to display wish of item("+ wishItemId +" | "+item.Category+" | "+item.IconName+")");
        FeedbackBubble.Instance.ActivateBubble(item.IconName, wishItemId, UiAtlasSource.UiAtlasType.Item);
    }
}
