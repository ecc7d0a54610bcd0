/*
 * Shows the effect panel for the selected inventory item: for food, a hunger percentage or, when
 * none is left, a countdown that updates once per second; for wearable categories, a row of
 * protection icons that punch in with shuffled delays. OnEnable subscribes to the amount-changed
 * and item-selected events, and OnDisable unsubscribes. The single timer field holds the running
 * countdown, and it is stopped before a new one replaces it. When the countdown expires, it
 * restores the item to one unit and re-enters the amount-changed handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InventoryEffectGUI : MonoBehaviour {
	public UILabel EffectLabel;
	public GameObject EffectItem;

	public GameObject Protection;
	public UISprite ProtectionMenuBackground;
	public UISprite ProtectionGreenBackground;
	public UIGrid ProtectionGrid;
	public GameObject ProtectionFreeze;
	public GameObject ProtectionPreciptation;
	public GameObject ProtectionSun;
	public GameObject ProtectionWind;

	private TaskManagerTask timer;

	private void OnEnable() {
		ItemController.OnInventarAmountChanged += OnInventarAmountChanged;
		Inventory.OnItemSelected += OnItemSelected;

		ProtectionFreeze.transform.localScale = Vector3.one;
		ProtectionSun.transform.localScale = Vector3.one;
		ProtectionPreciptation.transform.localScale = Vector3.one;
		ProtectionWind.transform.localScale = Vector3.one;
	}

	private void OnDisable() {
		ItemController.OnInventarAmountChanged -= OnInventarAmountChanged;
		Inventory.OnItemSelected -= OnItemSelected;
	}

	private void OnInventarAmountChanged(Item item) {
		if (item.Category == ItemCategory.Food) {
			iTween.PunchScale(EffectLabel.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 0.0f), "isLocal", true, "easetype", iTween.EaseType.easeInOutBack, "time", 0.5f));

			// Hunger effect as a share of max hunger, rounded up and clamped to 0–100; e.g. effect
			// 30 with max 200 shows "15%".
			EffectLabel.text = Mathf.Clamp(Mathf.CeilToInt(item.GetEffectValueForType(EffectType.Hunger) / NeedController.Instance.GetHungerMax() * 100.0f), 0, 100) + "%";
			EffectItem.GetComponent<UISprite>().spriteName = "iconFeed";

			// An empty food item swaps to the clock icon and counts 900 seconds from this item's
			// entry in LastFoodItemUsed.
			if (item.Amount == 0) {
				EffectItem.GetComponent<UISprite>().spriteName = "Icon_Memory_Time";
				EffectItem.SetActive(true);

				if (timer != null) {
					// Stopping the old task first keeps only one countdown writing to the label.
					timer.Stop();
				}

				timer = new TaskManagerTask(StartTimer(item, Player.Instance.LastFoodItemUsed[item.ID], 900), true);
			}

			AdjustEffectItemDependingOnEffectValue();
		}
	}

	private IEnumerator StartTimer(Item item, DateTime startTime, int duration) {
		while (true) {
			int timePassed = (int)DateTime.Now.Subtract(startTime).TotalSeconds;
			int timeLeft = duration - timePassed;

			// Could become negative because of clock time changes!
			if (timePassed < 0) {
				timeLeft = -1;
			}

			EffectLabel.text = Helpers.GetShortTimeSpanStringFromSeconds(timeLeft);

			// Expiry comes only once more than the full duration has passed; e.g. 901 seconds
			// elapsed gives -1 and refills the item.
			if (timeLeft < 0) {
				item.Amount = 1;

				for (int i = 0; i < item.ItemEffects.Count; i++) {
					if (item.ItemEffects[i].EffectType == EffectType.Hunger) {
						// The refilled unit gives half the original hunger value.
						item.SetEffectValueForType(EffectType.Hunger, item.ItemEffects[i].OriginalEffectValue / 2);
					}
				}

				// Re-running the handler redraws the percentage; Amount is now 1, so no new
				// countdown starts.
				OnInventarAmountChanged(item);

				break;
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	private void OnItemSelected(Item item, bool reInit) {
		// Re-init selections leave the current display and countdown untouched.
		if (reInit) {
			return;
		}

		ProtectionFreeze.SetActive(false);
		ProtectionSun.SetActive(false);
		ProtectionPreciptation.SetActive(false);
		ProtectionWind.SetActive(false);

		Protection.SetActive(false);

		if (timer != null) {
			timer.Stop();
		}
			
		if (item.Category == ItemCategory.EventHat || item.Category == ItemCategory.EventSuit || item.Category == ItemCategory.CustomizeSuits || item.Category == ItemCategory.Hat || item.Category == ItemCategory.Glasses || item.Category == ItemCategory.EventGlasses) {
			this.Protection.SetActive(true);

			// Each effect fewer than four narrows the backgrounds by 30; e.g. two effects give
			// widths 120 and 75.
			ProtectionMenuBackground.width = 180 - (4 - item.ItemEffects.Count) * 30;
			ProtectionGreenBackground.width = 135 - (4 - item.ItemEffects.Count) * 30;

			List<int> delays = new List<int>();

			// Builds the values 0 to Count, one more than there are effects, so each matching icon
			// takes a distinct value and shows after that many tenths of a second.
			for (int i = 0; i <= item.ItemEffects.Count; i++) {
				delays.Add(i);
			}

			Helpers.Shuffle<int>(delays);

			for (int i = 0; i < item.ItemEffects.Count; i++) {
				if (item.ItemEffects[i].EffectType == EffectType.ProtectionFreeze) {
					ProtectionFreeze.SetActive(true);
					StartCoroutine(PlayShowAnimation(ProtectionFreeze, delays[0] / 10.0f));
					delays.RemoveAt(0);
				}

				if (item.ItemEffects[i].EffectType == EffectType.ProtectionSun) {
					ProtectionSun.SetActive(true);
					StartCoroutine(PlayShowAnimation(ProtectionSun, delays[0] / 10.0f));
					delays.RemoveAt(0);
				}

				if (item.ItemEffects[i].EffectType == EffectType.ProtectionPrecipitation) {
					ProtectionPreciptation.SetActive(true);
					StartCoroutine(PlayShowAnimation(ProtectionPreciptation, delays[0] / 10.0f));
					delays.RemoveAt(0);
				}

				if (item.ItemEffects[i].EffectType == EffectType.ProtectionWind) {
					ProtectionWind.SetActive(true);
					StartCoroutine(PlayShowAnimation(ProtectionWind, delays[0] / 10.0f));
					delays.RemoveAt(0);
				}
			}

			// Runs after the icon visibility is settled, so the grid lays out the final set.
			ProtectionGrid.Reposition();

			ProtectionGreenBackground.spriteName = "bgFlagGreen";

			// The flag turns red when wearing this item would not keep the protection type of the
			// current illness challenge.
			if (!ItemController.Instance.GetCurrentProtectionTypesIfItemIsReplaced(item).Contains(IllnessController.Instance.CurrentIllnessChallengeProtectionType)) {
				ProtectionGreenBackground.spriteName = "bgFlagRed";
			}
		} else {
			// Non-wearables punch the whole panel instead.
			StartCoroutine(PlayShowLabelAnimation(this.gameObject, 0.0f));
		}

		if (item.Category == ItemCategory.Food) {
			if (item.Amount == 0) {
				EffectItem.GetComponent<UISprite>().spriteName = "Icon_Memory_Time";
				EffectItem.SetActive(true);

				// The timer was already stopped above, so this is the only countdown running.
				timer = new TaskManagerTask(StartTimer(item, Player.Instance.LastFoodItemUsed[item.ID], 900), true);
			}
		}
	}

	private IEnumerator PlayShowAnimation(GameObject go, float delay) {
		iTween.Stop(go);

		// Waits until the end of the frame and skips the punch while the bottom anchor is hidden.
		yield return new WaitForEndOfFrame();

		if (!GUIController.Instance.AnchorBottom.isVisible) {
			yield break;
		}

		// Resets the scale left by the stopped tween so the punch starts from normal size.
		go.transform.localScale = Vector3.one;
		iTween.PunchScale(go, iTween.Hash("delay", delay, "amount", new Vector3(2.0f, 1.0f, 0.0f), "time", 1.0f));
	}

	private IEnumerator PlayShowLabelAnimation(GameObject go, float delay) {
		iTween.Stop(go);

		yield return new WaitForEndOfFrame();

		if (!GUIController.Instance.AnchorBottom.isVisible) {
			yield break;
		}

		go.transform.localScale = Vector3.one;
		iTween.PunchScale(go, iTween.Hash("delay", delay, "amount", new Vector3(0.25f, 1.0f, 0.0f), "time", 1.0f));
	}

	private void AdjustEffectItemDependingOnEffectValue() {
		// Places the icon left of the label by its width plus a 15-unit gap; e.g. label at x 100
		// with width 40 puts the icon at x 45.
		float labelWidth = EffectLabel.width + 15.0f;

		EffectItem.transform.localPosition = new Vector3(EffectLabel.transform.localPosition.x - labelWidth, EffectItem.transform.localPosition.y, EffectItem.transform.localPosition.z);
	}
}
