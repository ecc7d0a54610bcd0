/*
 * Occasionally sets a wish for a random item. A check runs on every fifth OnTimeChanged event, and
 * from level 5 on, once per session, a 25% roll picks a category and an item. A task then waits
 * until a wish bubble can be shown. Passing the wished item to CheckWishFulfilled maxes fun, drops
 * XP and clears the wish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WishController : MonoBehaviour
{
	public static WishController Instance;
	bool didWishedThisSession = false;
	int minuteCounter = 0;
	public bool HasActiveWish {
		get {
			// A WishItemId of 0 means no wish.
			return !(WishItemId == 0);
		}
	}

	public int WishItemId { get; private set; }

	public ItemCategory WishItemCategory { get; private set; }

	TaskManagerTask showWishBubbleTask;

	void Start ()
	{
		Instance = this;
		DaytimeController.OnTimeChanged += OnTimeChanged;
	}

	void OnTimeChanged (DateTime time)
	{
		minuteCounter++;
		// Events 5, 10, 15 and so on trigger a check.
		if (minuteCounter%5 == 0) {
			CheckForNewWish ();
		}
	}

	[ContextMenu ("Make a wish")]
	public void CheckForNewWish ()
	{
		if (LevelController.Instance != null && LevelController.Instance.GetCurrentLevel () < 5) {
			return;
		}
		if (didWishedThisSession) {
			return;
		}
		if (!Helpers.RollTwoFaceDiceWithChance (0.25f)) {
			return;
		}
		ItemCategory[] categories = new[] {
			ItemCategory.Hat,
			ItemCategory.Glasses,
			ItemCategory.CustomizeSuits,
			ItemCategory.CustomizeColor,
			ItemCategory.CustomizeEyeColor,
			ItemCategory.MiddleEnvCustomization,
			ItemCategory.BigEnvCustomization,
			ItemCategory.ShelterCustomization
		};
		// The int Range excludes its upper bound, so all eight categories are possible.
		int randomCategoryId = UnityEngine.Random.Range (0, categories.Length);
		WishItemCategory = categories [randomCategoryId];
		WishItemId = ItemController.Instance.GetRandomItemForLevelAndCategory (WishItemCategory, LevelController.Instance.GetMaxLevel (), false);
		if (showWishBubbleTask != null && showWishBubbleTask.Running) {
			showWishBubbleTask.Stop ();
		}
		showWishBubbleTask = new TaskManagerTask (ShowWishBubble (), true);
		didWishedThisSession = true;
	}


	public void OnApplicationPause (bool pause)
	{
		if (!pause) {
			// Resuming allows a new wish this session and cancels a bubble still waiting to show.
			didWishedThisSession = false;
			if (showWishBubbleTask != null && showWishBubbleTask.Running) {
				showWishBubbleTask.Stop ();
			}
		}
	}

	public void CheckWishFulfilled(int itemId)
	{
		if (itemId == WishItemId) {
			NeedController.Instance.Fun = NeedController.Instance.GetFunMax ();
			// 20% of the XP required for the level, so a requirement of 250 gives 50.
			int xp = Mathf.RoundToInt (LevelController.Instance.GetRequiredXpForLevel () * 0.2f);
			SceneRewardsController.Instance.DropXpReward (xp);
			WishItemId = 0;
		}
	}

	IEnumerator ShowWishBubble ()
	{
		while (!CanShowWishBubble ()) {
			// Polls every 0.1 seconds until neither the tutorial nor a visible panel blocks the
			// bubble and a feedback bubble is allowed.
			yield return new WaitForSeconds (0.1f);
		}
		BubbleFeedbackAnimationController.Instance.SetWishBubble (WishItemId);
	}

	bool CanShowWishBubble ()
	{
		if (FirstThreeMinutesController.Instance.IsInTutorial ()) {
			return false;
		}
		if (BubbleFeedbackAnimationController.Instance.PanelIsVisible ()) {
			return false;
		}
		return BubbleFeedbackAnimationController.Instance.CanShowFeedbackBubble ();
	}
}
