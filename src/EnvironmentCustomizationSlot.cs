/*
 * Holds one customization slot's item and builds its model as a child prefab. A request by item ID
 * is resolved according to the slot type, with fallback items for some types, then stored, drawn
 * and reported to the controller's used-item map. Preview, visit and by-name draws show a model
 * without changing the stored item. Each draw clears the slot's children first.
 */
using UnityEngine;

public class EnvironmentCustomizationSlot : MonoBehaviour
{
    /// <summary>
    /// Decides how item IDs are resolved in CustomizeEnvironmentSlot.
    /// </summary>
    public EnvironmentCustomizationSlotType SlotType;

    /// <summary>
    /// Key under which the controller saves and records this slot.
    /// </summary>
    public int SlotID;

    /// <summary>
    /// Stage this slot belongs to; it also picks the axis in
    /// GetCameraRotateDirectionForCurrentCustomizationSlot.
    /// </summary>
    public int SceneID;

    [SerializeField]
    private int customizedItem = -1;

	/// <summary>
	/// Item shown during a visit, kept apart from customizedItem.
	/// </summary>
	private int visitItemID;

	public void ReCustomizeSlot()
	{
		// Re-resolves the stored ID, so fallbacks apply again, and draws without effects.
		CustomizeEnvironmentSlot(customizedItem, false);
	}

    public void CustomizeEnvironmentSlot(int itemID, bool withEffect = true)
    {
        Item item = ItemController.Instance.GetItemByID(itemID);
        switch (SlotType)
        {
            case EnvironmentCustomizationSlotType.UniversalEnvironmentSlot:
                // An unknown ID gives null here; a universal slot then uses the default big item.
                if (item == null)
                    item = ItemParser.GetDefaultBigEnvItem();
                break;
            case EnvironmentCustomizationSlotType.HungerUpgradeSlot:
            case EnvironmentCustomizationSlotType.HygieneUpgradeSlot:
            case EnvironmentCustomizationSlotType.FunUpgradeSlot:
                // Upgrade slots ignore the call: nothing is drawn, stored or reported.
                return;
            case EnvironmentCustomizationSlotType.ShelterSlot:
                // Shelter slots accept only IDs from 25000 to 25999; any other ID, including an
                // unknown one, becomes item 25001.
                if (item == null || !(25000 <= item.ID && item.ID < 26000))
                    item = ItemController.Instance.GetItemByID(25001);
                break;
        }

        CustomizeEnvironmentSlot(item, withEffect);
        // Reports the stored ID after any fallback, not the requested one; for example, -1 on a
        // universal slot records the default item's ID.
        EnvironmentCustomizationController.Instance.RefreshUsedEnvCustomizations(SlotID, customizedItem);
    }

    public void CustomizeSlotByName(string prefabName, bool withEffect = true, EffectType effectType = EffectType.Health)
    {
        // Draws a prefab by asset name without storing an item; if no asset has that name, the
        // slot is left empty.
        Helpers.ClearSlot(gameObject);

                GameObject prefab = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, prefabName);
        
        if (prefab != null)
        {
            GameObject o = (GameObject)Instantiate(prefab);
            o.transform.parent = gameObject.transform;
            o.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
            o.transform.localPosition = Vector3.zero;
            o.transform.localScale = Vector3.one;

            if (withEffect)
            {
                o.transform.localScale = Vector3.one;
                // The placement effect is a one-second scale punch plus the big effect prefab; the
                // delighted setup runs in timebreaker unless the effect type is Energy.
                iTween.PunchScale(o, new Vector3(2f, 1f, 0), 1f);

                Instantiate(EnvironmentCustomizationController.Instance.CustomizeSlotBigFx, transform.position, Quaternion.identity);
                if (effectType != EffectType.Energy && TimebreakerController.Instance.IsInTimebreaker)
                {
                    AnimationController.Instance.SetupForDelightedByStateCustomization();
                }
            }
        }
    }

    public void CustomizeEnvironmentSlot(Item item, bool withEffect)
    {
        // The ID is stored before drawing, so it is kept even when no prefab is found.
        customizedItem = item.ID;
        CreateSlotItem(item, withEffect);
    }

    private void CreateSlotItem(Item item, bool withEffect)
    {
        Helpers.ClearSlot(gameObject);

        GameObject prefab = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, item.ScenaryItem.ScenaryItemName);
        if (prefab != null)
        {
            GameObject o = (GameObject)Instantiate(prefab);
            o.transform.parent = gameObject.transform;
            o.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
            o.transform.localPosition = Vector3.zero;
            o.transform.localScale = Vector3.one;

            if (withEffect)
            {
                // Middle items get the middle effect; big, upgrade and shelter categories get the
                // big one; other categories get no effect.
                switch (item.Category)
                {
                    case ItemCategory.MiddleEnvCustomization:
                        Instantiate(EnvironmentCustomizationController.Instance.CustomizeSlotMiddleFx, transform.position, Quaternion.identity);
                        break;
                    case ItemCategory.BigEnvCustomization:
                        Instantiate(EnvironmentCustomizationController.Instance.CustomizeSlotBigFx, transform.position, Quaternion.identity);
                        break;
                    case ItemCategory.HungerUpgrade:
                    case ItemCategory.HygieneUpgrade:
                    case ItemCategory.FunUpgrade:
                        Instantiate(EnvironmentCustomizationController.Instance.CustomizeSlotBigFx, transform.position, Quaternion.identity);
                        break;
                    case ItemCategory.ShelterCustomization:
                        Instantiate(EnvironmentCustomizationController.Instance.CustomizeSlotBigFx, transform.position, Quaternion.identity);
                        break;
                }
                if (item.Category != ItemCategory.ShelterCustomization && TimebreakerController.Instance.IsInTimebreaker)
                {
                    AnimationController.Instance.SetupForDelightedByStateCustomization();
                }
            }
        }

        // Runs whether or not a prefab was found and whether or not effects were requested.
        if (item.Category == ItemCategory.ShelterCustomization)
        {
            ItemController.Instance.SetCurrentCustomizationShelterID(item);
        }
    }

    public void CustomizeEnvironmentSlotForPreview(int itemID)
    {
        Item item = ItemController.Instance.GetItemByID(itemID);
        if (item != null)
            CustomizeEnvironmentSlotForPreview(item);
    }

    public void ResetCustomizeEnvironmentSlot()
    {
        customizedItem = -1;
        // Universal and shelter slots then draw and report their fallback item instead of staying
        // empty.
        CustomizeEnvironmentSlot(customizedItem, false);
    }

    private void CustomizeEnvironmentSlotForPreview(Item item)
    {
        Helpers.ClearSlot(gameObject);

        // Tries an animated variant first, so "X_Pref" becomes "X_Animation_Pref"; Replace changes
        // every "_Pref", and the plain name is used when the variant is missing.
        string animationItemName = item.ScenaryItem.ScenaryItemName.Replace("_Pref", "_Animation_Pref");

        GameObject prefab = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, animationItemName);
        if (prefab == null)
        {
            prefab = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Environment, item.ScenaryItem.ScenaryItemName);
        }

        if (prefab != null)
        {
            GameObject o = (GameObject)Instantiate(prefab);
            o.transform.parent = gameObject.transform;
            o.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
            o.transform.localPosition = Vector3.zero;
            o.transform.localScale = Vector3.one;

            DynamicEnvAnimationHandler dynEnvAnimHandler = o.GetComponent<DynamicEnvAnimationHandler>();
            // The placement animation plays only when the prefab carries the handler.
            if (dynEnvAnimHandler)
                dynEnvAnimHandler.PlayCustomizationAnimationAfterPlacement(true);
        }
    }

    public int GetCameraRotateDirectionForCurrentCustomizationSlot()
    {
        // Stages 0 to 3 use alternating axes and signs of the local position: in stage 0 a
        // negative x gives -1, and in stage 2 a positive x gives -1; other stages return 0.
        switch (SceneID)
        {
            case 0:
                return transform.localPosition.x < 0 ? -1 : 1;
            case 1:
                return transform.localPosition.y < 0 ? -1 : 1;
            case 2:
                return transform.localPosition.x > 0 ? -1 : 1;
            case 3:
                return transform.localPosition.y > 0 ? -1 : 1;
            default:
                return 0;
        }
    }

    public int GetCustomizedItemID()
    {
        return customizedItem;
    }

    public EnvironmentCustomizationSlotType GetEnvironmentCustomizationSlotType()
    {
        return SlotType;
    }

    public int GetSlotID()
    {
        return SlotID;
    }

    public int GetSceneID()
    {
        return SceneID;
    }

    public void VisitFrog(int itemID)
    {
        // The ID is kept even when it is unknown, while the model changes only for known items;
        // customizedItem is not touched.
        visitItemID = itemID;
        Item item = ItemController.Instance.GetItemByID(itemID);;
        if (item != null)
        {
            CreateSlotItem(item, false);
        }
    }
    public int GetVisitItemID()
    {
        return visitItemID;
    }
}
