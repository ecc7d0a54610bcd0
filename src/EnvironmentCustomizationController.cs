/*
 * Tracks the scene's environment customization slots, the item each slot shows, and the
 * level-based stage decorations. Slots are collected by tag when LaunchController raises
 * InitAwake, and again after a delay when slots are recustomized; most lookups then filter that
 * list by stage ID and slot type. Slots report their items back through
 * RefreshUsedEnvCustomizations, and the items on the slots drive the XP boost sum, PlayerPrefs
 * saving and JSON loading. A current slot and a mode value track what the player is editing. Stage
 * decorations are swapped in from prefabs chosen by character level and the current event.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentCustomizationController : MonoBehaviour, ISaveController
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one kept.
    /// </summary>
    public static EnvironmentCustomizationController Instance;

    public delegate void OnEnvCustomizationRemovedHandler();
    public delegate void OnShelterCustomizationChangedHandler();

    public enum EnvironmentCustomizationMode
    {
        None,
        Environment,
        Slot
    }

    /// <summary>
    /// Raised after the current slot's customization is reset.
    /// </summary>
    public static event OnEnvCustomizationRemovedHandler OnEnvCustomizationRemoved;
    /// <summary>
    /// Raised after a shelter slot is customized through CustomizeShelterEnvSlot.
    /// </summary>
    public static event OnShelterCustomizationChangedHandler OnShelterCustomizationChanged;

    /// <summary>
    /// Effect prefabs that slots spawn at their own position when an item is placed with effects;
    /// the middle one is used for middle-size items and the big one for the other categories that
    /// get an effect.
    /// </summary>
    public GameObject CustomizeSlotMiddleFx;
    public GameObject CustomizeSlotBigFx;
    
    /// <summary>
    /// Layers the raycast in TouchIsOverCustomizationSlot can hit; ray, hit and distance are
    /// scratch fields that only that method reuses.
    /// </summary>
    public LayerMask CustomizationLayer;
    private Ray ray;
    private RaycastHit hit;
    private float distance;

    public List<EnvironmentCustomizationSlot> EnvironmentCustomizationSlots;
    /// <summary>
    /// Objects tagged LevelBasedEnv; each is matched to an EnvCustSlot direction by the end of its
    /// name.
    /// </summary>
    private GameObject[] levelBasedGameObjects;

    /// <summary>
    /// Maps slot ID to the item ID that slot shows. Slots fill it by calling
    /// RefreshUsedEnvCustomizations, an entry is overwritten on change, and the recustomization
    /// coroutine replays it.
    /// </summary>
    private Dictionary<int, int> usedEnvCustomizations = new Dictionary<int, int>();

    /// <summary>
    /// Slot that customization and preview calls act on; while it is null, several methods pick one
    /// through GetSlotForCurrentStage.
    /// </summary>
    private EnvironmentCustomizationSlot currentEnvironmentCustomizationSlot = null;
    private EnvironmentCustomizationMode currentEnvironmentCustomizationMode = EnvironmentCustomizationMode.None;

    /// <summary>
    /// Environment level id (0 to 5) that LoadStageForCurrentLevel built last; the starting value
    /// -1 forces the first build.
    /// </summary>
    private int currentStageLevel = -1;

    void Awake()
    {
        Instance = this;
        // Slot discovery waits for the launch controller's InitAwake event instead of running
        // here.
        LaunchController.InitAwake += InitAwake;
    }

    void InitAwake()
    {
        // A new list is created, so a repeated InitAwake does not add duplicate slots.
        EnvironmentCustomizationSlots = new List<EnvironmentCustomizationSlot>();
        SearchEnvironmentSlots();
        SearchLevelBasedSlots();

        currentEnvironmentCustomizationMode = EnvironmentCustomizationMode.None;
    }

    private void SearchEnvironmentSlots()
    {
        // Only tagged objects that also carry an EnvironmentCustomizationSlot component are added.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("EnvironmentCustomizationSlot"))
        {
            EnvironmentCustomizationSlot environmentCustomizationSlot = go.GetComponent<EnvironmentCustomizationSlot>();
            if (environmentCustomizationSlot != null)
            {
                EnvironmentCustomizationSlots.Add(environmentCustomizationSlot);
            }
        }
    }

    private void SearchLevelBasedSlots()
    {
        levelBasedGameObjects = GameObject.FindGameObjectsWithTag("LevelBasedEnv");
    }

    public GameObject GetEnvCustLevelBasedSlot(Enums.EnvCustSlot stageDirection)
    {
        // Returns the first object whose name ends with the direction name, for example a name
        // ending in "North" for EnvCustSlot.North; null when no name matches.
        foreach (GameObject go in levelBasedGameObjects)
        {
            if (go.name.EndsWith(stageDirection.ToString()))
            {
                return go;
            }
        }
        return null;
    }


    public void ReCustomizeSlots()
    {
        StartCoroutine(StartRecustomization());
    }

    private System.Collections.IEnumerator StartRecustomization()
    {
        // The list stays empty through the one-second wait, so slot lookups during that time find
        // nothing; the slots are then found again by tag.
        EnvironmentCustomizationSlots.Clear();

        yield return new WaitForSeconds(1f);

        SearchEnvironmentSlots();
        SearchLevelBasedSlots();

        // Recustomizing makes each slot call RefreshUsedEnvCustomizations on the live dictionary,
        // so the loop walks a copy rather than the dictionary it changes.
        Dictionary<int, int> recustomize = new Dictionary<int, int>();
        foreach (KeyValuePair<int, int> kvp in usedEnvCustomizations)
        {
            recustomize.Add(kvp.Key, kvp.Value);
        }
        foreach (int key in recustomize.Keys)
        {
            ReCustomizeEnvSlots(key, recustomize[key]);
        }
    }

    /// <summary>
    /// Only the first slot with this ID is changed, without effects; an unknown ID does nothing.
    /// </summary>
    private void ReCustomizeEnvSlots(int slotID, int itemID)
    {
        foreach (EnvironmentCustomizationSlot environmentCustomizationSlot in EnvironmentCustomizationSlots)
        {
            if (environmentCustomizationSlot.GetSlotID() == slotID)
            {
                environmentCustomizationSlot.CustomizeEnvironmentSlot(itemID, false);
                break;
            }
        }
    }

    public void CustomizeUpgradeSlotToGivenLevel(EnvironmentCustomizationSlot environmentCustomizationSlot, int itemId)
    {
        environmentCustomizationSlot.CustomizeEnvironmentSlot(itemId, true);
    }

    /// <summary>
    /// Adds or overwrites, so each slot keeps at most one entry.
    /// </summary>
    public void RefreshUsedEnvCustomizations(int slotID, int itemID)
    {
        if (usedEnvCustomizations.ContainsKey(slotID))
        {
            usedEnvCustomizations[slotID] = itemID;
        }
        else
        {
            usedEnvCustomizations.Add(slotID, itemID);
        }
    }

    /// <summary>
    /// True when any slot is recorded as showing this item.
    /// </summary>
    public bool CheckIsUsedEnvCustomization(int itemID)
    {
        return usedEnvCustomizations.ContainsValue(itemID);
    }

    public List<EnvironmentCustomizationSlot> GetEnvironmentCustomizationObjectIdsOfCurrentStage()
    {
        List<EnvironmentCustomizationSlot> environmentCustomizationSlotsOfCurrentStage = new List<EnvironmentCustomizationSlot>();

        foreach (EnvironmentCustomizationSlot environmentCustomizationSlot in EnvironmentCustomizationSlots)
        {
            // Compares each slot's SceneID with the StageID of the actual stage.
            if (environmentCustomizationSlot.GetSceneID() == StageController.Instance.GetActualStage().StageID)
            {
                environmentCustomizationSlotsOfCurrentStage.Add(environmentCustomizationSlot);
            }
        }

        return environmentCustomizationSlotsOfCurrentStage;
    }

    public EnvironmentCustomizationSlot GetEnvironmentSlotOfType(EnvironmentCustomizationSlotType slotType)
    {
        // Ignores the stage and returns the first slot of the type anywhere in the list.
        foreach (EnvironmentCustomizationSlot environmentCustomizationSlot in EnvironmentCustomizationSlots)
        {
            if (environmentCustomizationSlot.GetEnvironmentCustomizationSlotType() == slotType)
            {
                return environmentCustomizationSlot;
            }
        }

        return null;
    }

    /// <summary>
    /// Falls back to the first slot in the list when the current stage has no slot of this type;
    /// a shelter lookup falls back to any shelter slot; an empty list or no shelter slot gives null.
    /// </summary>
    private EnvironmentCustomizationSlot GetSlotForCurrentStage(EnvironmentCustomizationSlotType slotType = EnvironmentCustomizationSlotType.UniversalEnvironmentSlot)
    {
        DebugController.Log("GetSlotForCurrentStage(" + slotType + ")");
        var currentStage = StageController.Instance.GetActualStage();

        foreach (EnvironmentCustomizationSlot environmentCustomizationSlot in EnvironmentCustomizationSlots)
        {
            if (environmentCustomizationSlot.GetSceneID() == currentStage.StageID && environmentCustomizationSlot.GetEnvironmentCustomizationSlotType() == slotType)
            {
                return environmentCustomizationSlot;
            }
        }
        // A shelter lookup uses the shelter slot of any stage (null if none); other types fall
        // back to the first slot, and an empty list gives null.
        if (slotType == EnvironmentCustomizationSlotType.ShelterSlot)
            return GetEnvironmentSlotOfType(slotType);
        if (EnvironmentCustomizationSlots.Count == 0)
            return null;
        return EnvironmentCustomizationSlots[0];
    }

    public void CustomizeCurrentEnvSlot(int itemID)
    {
        // when no slot was previously selected, we select one automatically
        if (currentEnvironmentCustomizationSlot == null)
            currentEnvironmentCustomizationSlot = this.GetSlotForCurrentStage();

        currentEnvironmentCustomizationSlot.CustomizeEnvironmentSlot(itemID);

        // The slot is customized first; an item ID that ItemController does not know then skips
        // both the animation and the boost recalculation.
        var xpBoostItem = ItemController.Instance.GetItemByID(itemID);
        if (xpBoostItem == null)
            return;

        // The XP animation plays only for items with a positive XpBoost effect, but the total is
        // recalculated for every known item, because the replaced item may have carried a boost.
        if(xpBoostItem.GetEffectValueForType(EffectType.XpBoost) > 0)
            ItemInfoBar.Instance.StartEnvXpAnimation();

        CalcXpBoostOfEnvCustomizations();
    }

    public void CustomizeShelterEnvSlot(int itemID)
    {
        // Prefers the current stage's shelter slot and falls back to the first shelter slot of any
        // stage.
        EnvironmentCustomizationSlot shelterEnvironmentCustomizationSlot = this.GetSlotForCurrentStage(EnvironmentCustomizationSlotType.ShelterSlot);
        // Null only when no stage has a shelter slot.
        if (shelterEnvironmentCustomizationSlot == null)
            return;
        // Shelter changes are drawn with effects, and listeners are notified before the XP
        // handling.
        shelterEnvironmentCustomizationSlot.CustomizeEnvironmentSlot(itemID, true);
        if (OnShelterCustomizationChanged != null) {
            OnShelterCustomizationChanged();
        }

        var xpBoostItem = ItemController.Instance.GetItemByID(itemID);
        if (xpBoostItem == null)
            return;

        if (xpBoostItem.GetEffectValueForType(EffectType.XpBoost) > 0)
            ItemInfoBar.Instance.StartEnvXpAnimation();

        CalcXpBoostOfEnvCustomizations();
    }

    public void CustomizeSlotForPreview(Item item, EnvironmentCustomizationSlotType slotType = EnvironmentCustomizationSlotType.UniversalEnvironmentSlot)
    {
        // when no slot was previously selected, we select one automatically by the given slot-type
        if (currentEnvironmentCustomizationSlot == null || currentEnvironmentCustomizationSlot.SlotType != slotType)
            currentEnvironmentCustomizationSlot = this.GetSlotForCurrentStage(slotType);

        // Preview only swaps the displayed model; the slot's stored item and the used map stay
        // unchanged.
        currentEnvironmentCustomizationSlot.CustomizeEnvironmentSlotForPreview(item.ID);
    }

    public void SetCurrentEnvironmentCustomizationSlot(EnvironmentCustomizationSlot slot)
    {
        // The mode switches to Slot even when no list entry matches.
        SetCurrentEnvironmentCustomizationMode(EnvironmentCustomizationMode.Slot);
        foreach (var environmentCustomizationSlot in EnvironmentCustomizationSlots)
        {
            // A match needs the same type and slot ID; the last match in list order becomes
            // current, and with no match the previous current slot stays.
            if (environmentCustomizationSlot.SlotType != slot.SlotType)
                continue;
            if (slot.GetSlotID() == environmentCustomizationSlot.GetSlotID())
                currentEnvironmentCustomizationSlot = environmentCustomizationSlot;
        }
    }

    public void SetCurrentEnvironmentCustomizationSlotInCurrentStage(EnvironmentCustomizationSlotType slotType)
    {
        SetCurrentEnvironmentCustomizationMode(EnvironmentCustomizationMode.Slot);
        foreach (var environmentCustomizationSlot in EnvironmentCustomizationSlots)
        {
            if (environmentCustomizationSlot.SlotType != slotType)
                continue;
            // Takes the last slot of this type whose SceneID equals the actual stage's StageID.
            if (StageController.Instance.GetActualStage().StageID == environmentCustomizationSlot.GetSceneID())
                currentEnvironmentCustomizationSlot = environmentCustomizationSlot;
        }
    }

    public int GetCurrentEnvCustomizationID()
    {
        // Returns -1 when nothing is selected, the same value a slot holds when it has no item.
        if(currentEnvironmentCustomizationSlot == null)
            return -1;
        return currentEnvironmentCustomizationSlot.GetCustomizedItemID();
    }

    public int GetCurrentShelterCustomizationID()
    {
        EnvironmentCustomizationSlot shelterEnvironmentCustomizationSlot = GetEnvironmentSlotOfType(EnvironmentCustomizationSlotType.ShelterSlot);
        // Uses Unity's object truth test, so a destroyed slot also gives -1.
        if (shelterEnvironmentCustomizationSlot)
        {
            return shelterEnvironmentCustomizationSlot.GetCustomizedItemID();
        }
        return -1;
    }

    public GameObject GetShelterSlotGameObject()
    {
        // Unlike GetCurrentShelterCustomizationID, this prefers the current stage's shelter slot.
        EnvironmentCustomizationSlot shelterEnvironmentCustomizationSlot = this.GetSlotForCurrentStage(EnvironmentCustomizationSlotType.ShelterSlot);
        return shelterEnvironmentCustomizationSlot ? shelterEnvironmentCustomizationSlot.gameObject : null;
    }

    public void ResetCurrentEnvironmentCustomization()
    {
        // The entry is removed before the reset; for slot types whose reset places a fallback
        // item, the slot adds an entry back through RefreshUsedEnvCustomizations.
        usedEnvCustomizations.Remove(currentEnvironmentCustomizationSlot.GetSlotID());

        currentEnvironmentCustomizationSlot.ResetCustomizeEnvironmentSlot();
        
        if (OnEnvCustomizationRemoved != null)
        {
            OnEnvCustomizationRemoved();
        }

        // Recomputed after the listeners run, so the total no longer counts the removed item.
        CalcXpBoostOfEnvCustomizations();
    }

    public int GetCameraRotateDirectionForCurrentCustomizationSlot()
    {
        // Uses the same automatic selection as CustomizeCurrentEnvSlot before asking the slot for
        // its direction.
        if (currentEnvironmentCustomizationSlot == null)
            currentEnvironmentCustomizationSlot = this.GetSlotForCurrentStage();
        return currentEnvironmentCustomizationSlot.GetCameraRotateDirectionForCurrentCustomizationSlot();
    }

	public void ReCustomizeCurrentEnvSlot()
	{
		// Rebuilds the slot's model from its stored item, without effects.
		currentEnvironmentCustomizationSlot.ReCustomizeSlot();
	}

    public EnvironmentCustomizationSlot CurrentEnvironmentCustomizationSlot
    {
        get
        {
            return currentEnvironmentCustomizationSlot;
        }
    }

    public void SetCurrentEnvironmentCustomizationMode(EnvironmentCustomizationMode mode)
    {
        currentEnvironmentCustomizationMode = mode;
    }

    public EnvironmentCustomizationMode GetCurrentEnvironmentCustomizationMode()
    {
        return currentEnvironmentCustomizationMode;
    }

    public bool IsInEnvironmentCustomizationSlotMenu()
    {
        // True only in Slot mode; None and Environment give false.
        switch (currentEnvironmentCustomizationMode)
        {
            case EnvironmentCustomizationMode.Slot:
                return true;
            default:
                return false;
        }
    }

    public List<EnvironmentCustomizationSlot> GetCustomizationSlots()
    {
        // Returns the live list, so callers see and can change the controller's own slots.
        return EnvironmentCustomizationSlots;
    }

    public bool TouchIsOverCustomizationSlot()
    {
        // Mouse pixel coordinates are divided by the screen size to get viewport coordinates from
        // 0 to 1; for example (540, 960) on a 1080x1920 screen becomes (0.5, 0.5).
        ray = Camera.main.ViewportPointToRay(new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, 0));

        distance = Mathf.Infinity;

        // Only the nearest hit on CustomizationLayer counts, and it must carry the slot tag, so a
        // nearer collider on that layer with another tag gives false.
        if (Physics.Raycast(ray, out hit, distance, CustomizationLayer))
        {
            if (hit.collider.tag == "EnvironmentCustomizationSlot")
            {
                return true;
            }
        }
        return false;
    }

    private void CalcXpBoostOfEnvCustomizations()
    {
        // Adds up the XpBoost effect of each slot's item: boosts of 15 and 10 give 25, which is
        // passed on as 0.25; slots whose item ID is unknown add nothing.
        int xpBoostValue = 0;
        foreach (EnvironmentCustomizationSlot slot in EnvironmentCustomizationSlots)
        {
            int itemId = slot.GetCustomizedItemID();
            var item = ItemController.Instance.GetItemByID(itemId);
            if (item != null)
                xpBoostValue += item.GetEffectValueForType(EffectType.XpBoost);
        }
        // The 100.0f divisor makes this a float division; integer division would turn 25 into 0.
        LevelController.Instance.SetEnvXpBoost(xpBoostValue / 100.0f);
    }

    public void LoadValues(bool afterPause = false) {
        // Stage decorations are rebuilt unless the game is resuming from a pause; saved slot items
        // are applied and the XP boost is recomputed afterwards.
        if (!afterPause) {
            LoadStageForCurrentLevel(LevelController.Instance.GetCurrentLevel());
        }

        // During the tutorial, saved customizations are not applied and the XP boost is not
        // recomputed.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            return;
        string envSelections = PlayerPrefs.GetString("EnvCustomizations");
        if (!string.IsNullOrEmpty(envSelections))
        {
            // Expects an object whose "customizations" array holds objects with numeric slotID and
            // itemID; an entry missing either field is skipped.
            JSONObject json = new JSONObject(envSelections);
            JSONObject envCustomizations = json.GetField("customizations");
            if (envCustomizations != null) {
                for (int i = 0; i < envCustomizations.list.Count; i++)
                {
                    JSONObject customization = envCustomizations.list[i];
                    JSONObject slotIdField = customization.GetField("slotID");
                    JSONObject itemIdField = customization.GetField("itemID");
                    if (slotIdField != null && itemIdField != null)
                    {
                        // JSON numbers are held as floats and cut down to int here.
                        int slotId = (int) slotIdField.n;
                        int itemId = (int) itemIdField.n;
                        CustomizeSlotOnLoad(slotId, itemId);
                    }
                }
            }
        }
        CalcXpBoostOfEnvCustomizations();
    }

    private void CustomizeSlotOnLoad(int slotID, int itemID)
    {
        // Applies the item without effects to the first slot with this ID; a saved ID with no
        // matching slot is dropped.
        foreach (EnvironmentCustomizationSlot environmentCustomizationSlot in EnvironmentCustomizationSlots)
        {
            if (environmentCustomizationSlot.GetSlotID() == slotID)
            {
                environmentCustomizationSlot.CustomizeEnvironmentSlot(itemID, false);
                return;
            }
        }
    }

    public void SaveValues()
    {
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);

        JSONObject customizationList = new JSONObject(JSONObject.Type.ARRAY);

        // Every slot is written, including those with no item, which are saved with itemID -1.
        foreach (EnvironmentCustomizationSlot environmentSlot in EnvironmentCustomizationSlots)
        {
            int slotId = environmentSlot.GetSlotID();
            int itemId = environmentSlot.GetCustomizedItemID();
            JSONObject customization = new JSONObject();
            customization.AddField("slotID", slotId);
            customization.AddField("itemID", itemId);
            customizationList.Add(customization);
        }
        json.AddField("customizations", customizationList);
        PlayerPrefs.SetString("EnvCustomizations", json.ToString());
    }

    public void SerializeValues(ref JSONObject json)
    {
        // The saved JSON string is URL-escaped before it is embedded as a field value;
        // DeserializeValues reverses this.
        json.AddField("EnvCustomizations", WWW.EscapeURL(PlayerPrefs.GetString("EnvCustomizations", string.Empty)));
    }

    public void DeserializeValues(JSONObject json)
    {
        // Only PlayerPrefs is updated; the slots change when LoadValues runs afterwards, and a
        // missing field leaves the stored value as it is.
        if (json.HasField("EnvCustomizations"))
            PlayerPrefs.SetString("EnvCustomizations", WWW.UnEscapeURL(json.GetField("EnvCustomizations").str));
    }

    public void VisitFrog(VisitFrogData frogData)
    {
        // Each slot's SlotID must be a key in this map, because the dictionary indexer throws
        // KeyNotFoundException for a missing key.
        Dictionary<int, int> envCustomizations = frogData.EnvCustomizations.EnvCustomizations;
        foreach (EnvironmentCustomizationSlot environmentSlot in EnvironmentCustomizationSlots)
        {
            int itemID = envCustomizations[environmentSlot.SlotID];
            environmentSlot.VisitFrog(itemID);
        }
    }

    public void ReCustomizeAllSlots()
    {
        // Redraws each slot from its stored item, without effects.
        foreach (var environmentSlot in EnvironmentCustomizationSlots)
        {
            environmentSlot.ReCustomizeSlot();
        }
    }

    public void LoadStageForCurrentLevel(int level)
    {
        // Skips the rebuild when the environment level id has not changed; id 0 fails the
        // greater-than-zero test, so levels below 5 rebuild on every call.
        if (currentStageLevel > 0 && currentStageLevel == GetEnvLevelIdForCharacterLevel(level)) {
            return;
        }

        currentStageLevel = GetEnvLevelIdForCharacterLevel(level);
        // Each index is cast to the enum, which relies on EnvCustSlot values running from 0 to
        // count minus 1; Event is skipped here and handled with the event variants afterwards.
        for (int i = 0; i < System.Enum.GetNames(typeof(Enums.EnvCustSlot)).Length; ++i) {
            var slotType = (Enums.EnvCustSlot)i;
            if (slotType == Enums.EnvCustSlot.Event) {
                continue;
            }
            UpdateEnvSlot(slotType);
        }
        UpdateEnvSlotForEvent();
    }

    /// <summary>
    /// Builds the prefab name from the slot, a two-digit level and an optional event suffix: North
    /// at level 3 gives "Waterfall_Hills_Stage_North_Level_03_Pref", and Foliage at level 3 with
    /// event E gives "Waterfall_Hills_Platform_Foliage_E_Level_03_Pref". The direction names ignore
    /// the event.
    /// </summary>
    public static string GetEnvUpdateAssetName(Enums.EnvCustSlot slotType, int level, Enums.EnvEvents eventType) {
        string result;
        string eventAppendix = (eventType == Enums.EnvEvents.None) ? string.Empty : "_" + eventType;
        switch (slotType) {
        case Enums.EnvCustSlot.North:
        case Enums.EnvCustSlot.East:
        case Enums.EnvCustSlot.South:
        case Enums.EnvCustSlot.West:
            result = "Waterfall_Hills_" + "Stage_" + slotType + "_Level_" + level.ToString("D2") + "_Pref";
            break;
        case Enums.EnvCustSlot.Foliage:
            result = "Waterfall_Hills_" + "Platform_Foliage" + eventAppendix + "_Level_" + level.ToString("D2") + "_Pref";
            break;

        case Enums.EnvCustSlot.Event:
            result = "Waterfall_Hills_" + "Stage" + eventAppendix + "_Level_" + level.ToString("D2") + "_Pref";
            break;

        default:
            // Any slot value not handled above throws.
            throw new System.Exception("Unknown EnvCustSlot Type: " + slotType);
        }
        return result;
    }

    private void UpdateEnvSlot(Enums.EnvCustSlot slotType) {
        int curLevel = currentStageLevel;
        GameObject stageItemPrefab;

        // Tries the current level first, then each lower level down to 0: if the level 3 prefab is
        // missing, level 2 is used with a warning; if none exists, an error is logged and the slot
        // is left as it is.
        while (true)
        {
            string prefabAssetName = GetEnvUpdateAssetName(slotType, curLevel, Enums.EnvEvents.None);
            stageItemPrefab = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, prefabAssetName);
            if (stageItemPrefab == null) {
                --curLevel;
                if (curLevel >= 0) {
                    DebugController.LogWarning("Unable to find prefab '" + prefabAssetName + "' of slotType " + slotType + ", fallback to level " + curLevel + " asset!");
                } else {
                    Debug.LogError("Unable to find prefab '" + prefabAssetName + "' of slotType " + slotType + "!");
                    return;
                }
            } else {
                break;
            }
        }

        GameObject slot = GetEnvCustLevelBasedSlot(slotType);
        // The slot is cleared and refilled only when both the prefab and its level-based object
        // are found.
        if (slot == null)
        {
            Debug.LogError("Unable to find '" + slotType + "' slot to set new level based env customization!");
        }
        else
        {
            CustomizeStageEnvSlot(stageItemPrefab, slot, false);
        }
    }

    private void UpdateEnvSlotForEvent() {
        Enums.EnvEvents curEvent = LaunchController.Instance.CurrentEvent;
        // Without an active event, the Foliage and Event slots keep their level-based content.
        if (curEvent == Enums.EnvEvents.None) {
            return;
        }
        int curLevel = currentStageLevel;

        GameObject slot;
        string prefabAssetName;
        GameObject stageItemPrefab;

        slot = GetEnvCustLevelBasedSlot(Enums.EnvCustSlot.Foliage);
        // Unlike UpdateEnvSlot, no lower-level fallback is tried here.
        prefabAssetName = GetEnvUpdateAssetName(Enums.EnvCustSlot.Foliage, curLevel, curEvent);
        stageItemPrefab = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, prefabAssetName);
        // The event Foliage prefab replaces the one UpdateEnvSlot just placed, because the slot is
        // cleared first.
        CustomizeStageEnvSlot(stageItemPrefab, slot, false);
        
        slot = GetEnvCustLevelBasedSlot(Enums.EnvCustSlot.Event);
        prefabAssetName = GetEnvUpdateAssetName(Enums.EnvCustSlot.Event, curLevel, curEvent);
        stageItemPrefab = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, prefabAssetName);
        CustomizeStageEnvSlot(stageItemPrefab, slot, false);
    }

    private void CustomizeStageEnvSlot(GameObject stageItemPrefab, GameObject slot, bool addToSlot)
    {
        // With addToSlot false, the slot's existing children are cleared first; every caller here
        // passes false.
        if (!addToSlot)
        {
            Helpers.ClearSlot(slot);
        }

        // The copy takes the slot's position and rotation and is then parented to the slot,
        // keeping that world pose.
        GameObject stageItem = Instantiate(stageItemPrefab, slot.transform.position, stageItemPrefab.transform.rotation) as GameObject;
        stageItem.transform.eulerAngles = slot.transform.eulerAngles;
        stageItem.transform.parent = slot.transform;
    }

    private int GetEnvLevelIdForCharacterLevel(int level) {
        // Maps character level to environment level id: below 5 gives 0, 5 to 9 gives 1, 10 to 19
        // gives 2, 20 to 39 gives 3, 40 to 69 gives 4, and 70 and up gives 5; for example, level
        // 12 gives 2.
        if (level < 5) {
            return 0;
        }
        if (level < 10) {
            return 1;
        }
        if (level < 20) {
            return 2;
        }
        if (level < 40) {
            return 3;
        }
        if (level < 70) {
            return 4;
        }
        return 5;
    }

    public List<EnvironmentCustomizationSlot> GetStageCustomizationSlotsForStageId(int stageId) {
        List<EnvironmentCustomizationSlot> result = new List<EnvironmentCustomizationSlot>();
        foreach (var slot in EnvironmentCustomizationSlots) {
            // Uses the same filter as GetEnvironmentCustomizationObjectIdsOfCurrentStage, but with
            // the stage ID passed in.
            if (slot.SceneID == stageId) {
                result.Add(slot);
            }
        }
        return result;
    }

    public List<EnvironmentCustomizationSlot> GetCurrentStageCustomizationSlots() {
        List<EnvironmentCustomizationSlot> result = new List<EnvironmentCustomizationSlot>();
        foreach (var slot in EnvironmentCustomizationSlots) {
            // Compares SceneID with the actual stage index rather than with StageID, which the
            // other current-stage lookups use.
            if (slot.SceneID == StageController.Instance.GetActualStageIndex()) {
                result.Add(slot);
            }
        }
        return result;
    }
}
