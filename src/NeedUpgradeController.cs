/*
 * Tracks which hunger, hygiene and fun upgrade items have been applied. It keeps one list of item
 * IDs and one current item for each need. StartUpgrade records a new ID, points the current item
 * at it, and swaps the matching environment slot to a prefab chosen by that list's length. It then
 * asks ItemController to unlock the upgrade. The lists are written to PlayerPrefs as JSON under
 * NeedUpgradesDone and read back in LoadValues, which can instead rebuild each list from a second
 * key that holds only a current ID per need. SerializeValues and DeserializeValues move the stored
 * string in and out of a larger JSON object without touching the live lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class NeedUpgradeController : MonoBehaviour, ISaveController {

	#region Enums

	#endregion // Enums
	
	#region Inspector

	#endregion // Inspector

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	[System.NonSerialized]
	public static NeedUpgradeController Instance;

	/// <summary>
	/// Prefix for the slot prefab names. SetUpgradeCustomization appends the upgrade count minus
	/// one and "_Pref", so two done hunger upgrades give Food_Table_Upgrade_01_Pref.
	/// </summary>
	private const string HungerUpgradePrefabName = "Food_Table_Upgrade_0";
	private const string HygieneUpgradePrefabName = "Hygiene_Shower_Upgrade_0";
	private const string FunUpgradePrefabName = "Fun_Robot_Upgrade_0";

	private Item currentHungerItem;
	private Item currentHygieneItem;
	private Item currentFunItem;

	public string AudioPathApplyItem;

	/// <summary>
	/// IDs of applied upgrades per need, in the order they were added. Their Count picks the
	/// prefab, and StartUpgrade and the first LoadValues branch check Contains before adding.
	/// </summary>
	private List<int> doneHungerUpgrades = new List<int>();
	private List<int> doneHygieneUpgrades = new List<int>();
	private List<int> doneFunUpgrades = new List<int>();
	
	#region MonoBehaviour

	private void Awake() {
		Instance = this;

		// Starting items from ItemParser, used until an upgrade or a load replaces them.
		currentHungerItem = ItemParser.GetDefaultHungerUpgradeItem();
		currentHygieneItem = ItemParser.GetDefaultHygieneUpgradeItem();
		currentFunItem = ItemParser.GetDefaultFunUpgradeItem ();
	}

	#endregion // MonoBehaviour

	/// <summary>
	/// Resolves the ID through ItemController and does nothing for an ID it does not know.
	/// </summary>
	public void StartUpgradeInTutorial(int itemId) {
		Item itemToUpgrade = ItemController.Instance.GetItemByID(itemId);
		if (itemToUpgrade != null) {
			StartUpgrade (itemToUpgrade);
		}
	}

	/// <summary>
	/// Each category branch returns early if the ID is already in its list, so re-applying an
	/// upgrade changes no slot and does not unlock or log again. The ID is added before
	/// SetUpgradeCustomization runs, so the prefab index reflects the new count. Fun upgrades also
	/// report a TaskType.Upgrade check to TaskQuestController.
	/// </summary>
	public void StartUpgrade (Item upgradeItem) {
		EffectType effectType = EffectType.None;

		switch (upgradeItem.Category) {
			case ItemCategory.HungerUpgrade:
				if (doneHungerUpgrades.Contains (upgradeItem.ID)) {
					return;
				}

				doneHungerUpgrades.Add (upgradeItem.ID);

				SetUpgradeCustomization (EffectType.Hunger, true);

				currentHungerItem = upgradeItem;
				effectType = EffectType.Hunger;

				SetUpgradeCustomization (effectType, withEffect: true);
			break;

			case ItemCategory.HygieneUpgrade:
				if (doneHygieneUpgrades.Contains (upgradeItem.ID)) {
					return;
				}

				doneHygieneUpgrades.Add (upgradeItem.ID);

				currentHygieneItem = upgradeItem;
				effectType = EffectType.Hygiene;

				SetUpgradeCustomization (effectType, withEffect: true);
			break;

			case ItemCategory.FunUpgrade:
				if (doneFunUpgrades.Contains (upgradeItem.ID)) {
					return;
				}

				doneFunUpgrades.Add (upgradeItem.ID);

				TaskQuestController.Instance.CheckTask(TaskType.Upgrade, upgradeItem.ID, 0);

				currentFunItem = upgradeItem;
				effectType = EffectType.Fun;

				SetUpgradeCustomization (effectType, withEffect: true);
			break;
		}

		// Reached for any category. For a category outside the three cases, effectType stays None
		// and no list or slot changes.
		ItemController.Instance.UnlockUpgrade(effectType, upgradeItem.ID);

		// Logs the category name and the current level, with ".Title" stripped from the item name.
		Analytics.LogEvent (upgradeItem.Category.ToString (), "Item", "Upgraded", "Level", LevelController.Instance.GetCurrentLevel (), new string[]{ "Item:" + upgradeItem.ItemName.Replace (".Title", string.Empty) });
	}

	/// <summary>
	/// Looks up the slot for the need and builds the prefab name from the list count, so callers
	/// update the list first. Live upgrades pass withEffect true; loads pass false.
	/// </summary>
	private void SetUpgradeCustomization (EffectType effectType, bool withEffect) {
		// Set current upgrade level to environment.
		EnvironmentCustomizationSlot customizationObject = null;
		System.Text.StringBuilder gameObjectName = new System.Text.StringBuilder();

		switch (effectType) {
			case EffectType.Hunger:
				customizationObject = EnvironmentCustomizationController.Instance.GetEnvironmentSlotOfType (EnvironmentCustomizationSlotType.HungerUpgradeSlot);
				gameObjectName.Append (HungerUpgradePrefabName);
				gameObjectName.Append (doneHungerUpgrades.Count - 1);
				gameObjectName.Append ("_Pref");
				break;

			case EffectType.Hygiene:
				customizationObject = EnvironmentCustomizationController.Instance.GetEnvironmentSlotOfType (EnvironmentCustomizationSlotType.HygieneUpgradeSlot);
				gameObjectName.Append (HygieneUpgradePrefabName);
				gameObjectName.Append (doneHygieneUpgrades.Count - 1);
				gameObjectName.Append ("_Pref");
				break;
			
			case EffectType.Fun:
				customizationObject = EnvironmentCustomizationController.Instance.GetEnvironmentSlotOfType (EnvironmentCustomizationSlotType.FunUpgradeSlot);
				gameObjectName.Append (FunUpgradePrefabName);
				gameObjectName.Append (doneFunUpgrades.Count - 1);
				gameObjectName.Append ("_Pref");
				break;
		}

		// The name stays empty only when effectType matches none of the three cases, such as None.
		// A missing slot also skips the change.
		if (customizationObject != null && !string.IsNullOrEmpty(gameObjectName.ToString())) {
			customizationObject.CustomizeSlotByName (gameObjectName.ToString(), withEffect, effectType);
		}
	}

	#region ISaveController implementation

	/// <summary>
	/// Nothing is written while FirstThreeMinutesController reports the tutorial.
	/// </summary>
	public void SaveValues () {
		if (FirstThreeMinutesController.Instance.IsInTutorial()) {
			return;
		}

		// Stores each list as an array of IDs under Hunger, Hygiene and Fun.
		JSONObject jsonRooms = new JSONObject(JSONObject.Type.ARRAY);

		JSONObject jsonHunger = new JSONObject(JSONObject.Type.ARRAY);
		for (int i=0; i<doneHungerUpgrades.Count; i++) {
			jsonHunger.Add (doneHungerUpgrades[i]);
		}
		jsonRooms.AddField ("Hunger", jsonHunger);

		JSONObject jsonHygiene = new JSONObject(JSONObject.Type.ARRAY);
		for(int i=0; i<doneHygieneUpgrades.Count; i++) {
			jsonHygiene.Add (doneHygieneUpgrades[i]);
		}
		jsonRooms.AddField ("Hygiene", jsonHygiene);

		JSONObject jsonFun = new JSONObject(JSONObject.Type.ARRAY);
		for(int i=0; i<doneFunUpgrades.Count; i++) {
			jsonFun.Add (doneFunUpgrades[i]);
		}
		jsonRooms.AddField ("Fun", jsonFun);

		PlayerPrefs.SetString("NeedUpgradesDone",jsonRooms.ToString());
	}

	/// <summary>
	/// Merges saved IDs into the lists, skips any already present, and unlocks each newly added ID.
	/// The slot is then set without effect for each need whose key exists.
	/// </summary>
	public void LoadValues (bool afterPause=false) {
		string upgrades = PlayerPrefs.GetString ("NeedUpgradesDone");
		if (!string.IsNullOrEmpty (upgrades)) {
			JSONObject jsonObject = new JSONObject(upgrades);

			JSONObject jsonHunger = jsonObject.GetField("Hunger");
			if (jsonHunger != null) {
				for(int i=0; i<jsonHunger.list.Count; i++) {
					int id = (int)jsonHunger [i].n;
					if (!doneHungerUpgrades.Contains (id)) {
						doneHungerUpgrades.Add (id);
						ItemController.Instance.UnlockUpgrade (EffectType.Hunger, id);
					}
				}

				SetUpgradeCustomization(EffectType.Hunger, withEffect: false);
			}

			JSONObject jsonHygiene = jsonObject.GetField ("Hygiene");
			if (jsonHygiene != null) {
				for(int i=0; i<jsonHygiene.list.Count; i++) {
					int id = (int)jsonHygiene [i].n;
					if (!doneHygieneUpgrades.Contains (id)) {
						doneHygieneUpgrades.Add (id);
						ItemController.Instance.UnlockUpgrade(EffectType.Hygiene, id);
					}
				}

				SetUpgradeCustomization(EffectType.Hygiene, withEffect: false);
			}

			JSONObject jsonFun = jsonObject.GetField ("Fun");
			if (jsonFun != null) {
				for(int i=0; i<jsonFun.list.Count; i++) {
					int id = (int)jsonFun[i].n;
					if (!doneFunUpgrades.Contains(id)) {
						doneFunUpgrades.Add (id);
						ItemController.Instance.UnlockUpgrade(EffectType.Fun, id);
					}
				}

				SetUpgradeCustomization(EffectType.Fun, withEffect: false);
			}
		} else {
			// Read only when NeedUpgradesDone is empty. This key holds a current item per need,
			// which LoadUpgrade reads, and each list is rebuilt as every ID from the base up to
			// that current ID.
			string savedNeedUpgrades = PlayerPrefs.GetString("NeedUpgrades", string.Empty);
			if (!string.IsNullOrEmpty(savedNeedUpgrades))
			{
				JSONObject jsonObject = new JSONObject(savedNeedUpgrades);

				JSONObject jsonHunger = jsonObject.GetField("Hunger");
				if (jsonHunger != null) {
					LoadUpgrade (jsonHunger, ref currentHungerItem);

					// For example, a current ID of 30003 gives upgradeCount 3 and adds 30001,
					// 30002 and 30003, while an ID at or below 30000 adds none. Only the current
					// ID is unlocked below.
					int upgradeCount = currentHungerItem.ID - 30000;
					for (int i=1; i<=upgradeCount; i++) {
						doneHungerUpgrades.Add (30000 + i);
					}

					SetUpgradeCustomization(EffectType.Hunger, withEffect: false);
					ItemController.Instance.UnlockUpgrade(EffectType.Hunger, currentHungerItem.ID);
				}

				JSONObject jsonHygiene = jsonObject.GetField ("Hygiene");
				if (jsonHygiene != null) {
					LoadUpgrade(jsonHygiene, ref currentHygieneItem);

					int upgradeCount = currentHygieneItem.ID - 31000;
					for (int i=1; i<=upgradeCount; i++) {
						doneHygieneUpgrades.Add (31000 + i);
					}

					SetUpgradeCustomization(EffectType.Hygiene, withEffect: false);
					ItemController.Instance.UnlockUpgrade(EffectType.Hygiene, currentHygieneItem.ID);
				}

				JSONObject jsonFun = jsonObject.GetField ("Fun");
				if (jsonFun != null) {
					LoadUpgrade (jsonFun, ref currentFunItem);

					int upgradeCount = currentFunItem.ID - 32000;
					for (int i=1; i<=upgradeCount; i++) {
						doneFunUpgrades.Add (32000 + i);
					}

					SetUpgradeCustomization(EffectType.Fun, withEffect: false);
					ItemController.Instance.UnlockUpgrade(EffectType.Fun, currentFunItem.ID);
				}
			}
		}
	}

	/// <summary>
	/// Sets the current item from currentID when ItemController knows that ID, then replaces it
	/// with the upgradeID item when inUpdate is true. Unknown IDs leave the previous item in place.
	/// </summary>
	private void LoadUpgrade (JSONObject jsonObject, ref Item currentNeedUpgrade) {
		int currentID = (int)jsonObject.GetField("currentID").n;
		Item hungerUpgrade = ItemController.Instance.GetItemByID (currentID);
		if (hungerUpgrade != null) {
			currentNeedUpgrade = hungerUpgrade;
		}

		if (jsonObject.HasField ("inUpdate")) {
			bool inUpdate = jsonObject.GetField ("inUpdate").b;
			if (inUpdate) {
				// Current upgrade was faulty saved, apply update.
				int upgradeID = (int) jsonObject.GetField ("upgradeID").n;
				Item actualHungerItem = ItemController.Instance.GetItemByID (upgradeID);
				if (actualHungerItem != null) {
					currentNeedUpgrade = actualHungerItem;
				}
			}
		}
	}

	/// <summary>
	/// Copies the stored JSON string URL-escaped, so it travels as a single string field. The live
	/// lists are not read, so changes not yet written by SaveValues are left out.
	/// </summary>
	public void SerializeValues(ref JSONObject json)
	{
		json.AddField ("NeedUpgradesDone", WWW.EscapeURL(PlayerPrefs.GetString ("NeedUpgradesDone", string.Empty)));
	}

	/// <summary>
	/// Only rewrites PlayerPrefs. The lists change when LoadValues next reads the key.
	/// </summary>
	public void DeserializeValues(JSONObject json)
	{
		if (json.HasField ("NeedUpgradesDone"))
		{
			PlayerPrefs.SetString("NeedUpgradesDone", WWW.UnEscapeURL(json.GetField("NeedUpgradesDone").str));
		}
	}

	#endregion
}
