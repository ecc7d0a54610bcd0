/*
 * Keeps the game's item catalogues in one dictionary per category, keyed by item ID, and controls
 * what the player character wears. When LaunchController raises InitAwake, ImportStandardItems
 * fills the dictionaries from an XML balancing asset. LoadValues then restores amounts, lock and
 * new flags, and the worn hat, glasses, suit, body colour and eye colour from PlayerPrefs JSON,
 * and SaveValues writes them back. The Customize methods set the current fields and call the
 * Create methods, which swap prefabs under scene objects found by slot tag. Static events tell
 * listeners about colour, suit texture, amount and new-item changes. Level-ups and upgrades unlock
 * items through UnlockType and UnlockId, and GetItemByID finds an item's dictionary from its
 * numeric ID range.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// Singleton MonoBehaviour: whichever instance runs Awake last becomes Instance. Most public
/// methods assume ImportStandardItems and LoadValues have already run, because they read the
/// current fields and the default colour entries without null checks.
/// </summary>
public class ItemController : MonoBehaviour, ISaveController
{
    /// <summary>
    /// Handler types for the static events below. Listeners subscribe through the class, so they
    /// need no reference to the component.
    /// </summary>
    public delegate void OnBodyColorsChangedHandler(ColorItem colorItem);

    public delegate void OnCustomizationChangedHandler();

    public delegate void OnEyeColorsChangedHandler(ColorItem colorItem);

    public delegate void OnInventarAmountChangedHandler(Item item);

    public delegate void OnItemStateChangedHandler(ItemCategory itemCategory);

    public delegate void OnSuitChangedHandler(Texture suitTexture);

    /// <summary>
    /// Per-item record filled by CheckMinColorDeltaEDistanceOfCategory. MinColorDeltaE stays -1
    /// until at least three other items are found at or beyond some tested distance, and
    /// NumberOfDiffOtherColors holds that count.
    /// </summary>
    private class ColorDeltaEItem
    {
        public string ItemName;
        public int ItemId;
        public int MinColorDeltaE = -1;
        public int NumberOfDiffOtherColors;
    }

    private const int toleranceToUnlockNextUpgrade = 2;

    /// <summary>
    /// Set in Awake. Other classes call through it, and so do OnItemSelected and UnlockItem in this
    /// class.
    /// </summary>
    public static ItemController Instance;

    /// <summary>
    /// Fallback XML that ImportStandardItems uses when LaunchController has no Balancing text asset
    /// named Items.
    /// </summary>
    public TextAsset DefaultItemsTextAsset;

    public TextAsset DefaultEventItemsTextAsset;

    /// <summary>
    /// ID of the default body colour. LoadValues, CustomizeBodyColor(int, bool) and
    /// CustomizeEyeColor(int, bool) index their dictionaries with the default IDs directly, so the
    /// imported XML must contain this ID and the eye colour default below, or those lookups throw
    /// KeyNotFoundException.
    /// </summary>
    public int DEFAULT_ITEM_BODY_COLOR = 16001;

    public int DEFAULT_ITEM_EYE_COLOR = 17001;

    /// <summary>
    /// Overwritten in Awake with ItemParser's defaults, so inspector values have no effect. Each
    /// default is the "nothing worn" value for its slot, and the Create methods compare against its
    /// ID to decide whether FX play.
    /// </summary>
    public Item DEFAULT_ITEM_HAT;

    public Item DEFAULT_ITEM_GLASSES;

    public Item DEFAULT_ITEM_SUIT;

    /// <summary>
    /// Effect prefabs spawned at the matching slot when a non-default item is put on with withFx
    /// set. The eye colour change reuses CustomizeGlassesFx.
    /// </summary>
    public GameObject CustomizeGlassesFx;

    public GameObject CustomizeHatFx;

    public GameObject CustomizeSuitsFx;

    public GameObject CustomizeBodyFx;

    /// <summary>
    /// One dictionary per category, keyed by item ID. GetItemListByCategory and GetItemListByItemID
    /// are the two routes into them, and they must stay consistent with each other and with the tag
    /// names read in ImportStandardItems.
    /// </summary>
    private Dictionary<int, Item> foodItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> minigameItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> toyItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> spongeItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> medicineItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> potionItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> hatItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> glassesItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> suitItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> bodyColorItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> eyeColorItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> middleEnvCustomizations = new Dictionary<int, Item>();

    private Dictionary<int, Item> bigEnvCustomizations = new Dictionary<int, Item>();

    private Dictionary<int, Item> shelterCustomizations = new Dictionary<int, Item>();

    private Dictionary<int, Item> hungerUpgradeItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> hygieneUpgradeItems = new Dictionary<int, Item>();

    private Dictionary<int, Item> funUpgradeItems = new Dictionary<int, Item>();

    /// <summary>
    /// Texture of the worn or previewed suit. CreateSuit unloads the previous texture before
    /// loading the next, so this field references at most one suit texture.
    /// </summary>
    private Texture suitTexture;

    /// <summary>
    /// Last object created in each slot by InstantiateClothPart, which destroys it before placing
    /// the next one. The fields are passed by ref so that method can replace them.
    /// </summary>
    private GameObject currentHatPrefab;

    private GameObject currentGlassesPrefab;

    private GameObject currentSpinePrefab;

    private GameObject currentHipPrefab;

    private GameObject currentBeardPrefab;

    private GameObject currentNosePrefab;

    private GameObject currentFootLeftPrefab;

    private GameObject currentFootRightPrefab;

    private GameObject currentHandLeftPrefab;

    private GameObject currentHandRightPrefab;

    /// <summary>
    /// What the player actually wears, as opposed to what a preview shows. LoadValues sets these
    /// five to defaults before reading saves. Many methods dereference them (ClothItem,
    /// ItemEffects) without checks, so they must be set before customisation or protection queries
    /// run.
    /// </summary>
    private Item currentCustomizationHat;

    private Item currentCustomizationGlasses;

    private Item currentCustomizationSuit;

    private Item currentCustomizationColor;

    private Item currentEyeColor;

    /// <summary>
    /// Set only through SetCurrentCustomizationShelterID and not written by
    /// SaveCurrentCustomizationItems. GetCurrentCustomizationShelterID returns -1 while it is null.
    /// </summary>
    private Item currentShelter;

    /// <summary>
    /// Level bands used by GetLastUpgradeItem to pick an upgrade tier. x and y are inclusive lower
    /// and upper bounds: 0-9, 10-19 and 20-40. Levels outside all three bands get tier 0.
    /// </summary>
    private Vector2 upgradeRange1 = new Vector2(0f, 9f);

    private Vector2 upgradeRange2 = new Vector2(10f, 19f);

    private Vector2 upgradeRange3 = new Vector2(20f, 40f);

    /// <summary>
    /// Categories with at least one item flagged IsNew. Stays null until
    /// FillListOfCategoriesWithNewItems runs from LoadValues;
    /// IsCategoryInListOfCategoriesWithNewItems treats null as empty.
    /// </summary>
    private List<ItemCategory> categoriesWithNewItems;

    /// <summary>
    /// Set when a suit preview cleared the hat or glasses slot. The next preview of a suit without
    /// that part uses the flag to rebuild the worn hat or glasses there.
    /// </summary>
    private bool previewSuitHatDone;

    private bool previewSuitGlassesDone;

    /// <summary>
    /// Raised with the loaded texture by CreateSuit and with null by RemoveCurrentSuit.
    /// </summary>
    public static event OnSuitChangedHandler OnSuitChanged;

    public static event OnBodyColorsChangedHandler OnBodyColorsChanged;

    public static event OnEyeColorsChangedHandler OnEyeColorChanged;

    public static event OnCustomizationChangedHandler OnCustomizationChanged;

    /// <summary>
    /// Raised only by RemoveItem. AddItem changes Amount without raising it.
    /// </summary>
    public static event OnInventarAmountChangedHandler OnInventarAmountChanged;

    /// <summary>
    /// Raised with ItemCategory.None after a full rebuild of categoriesWithNewItems, and with the
    /// specific category when that category enters or leaves the list.
    /// </summary>
    public static event OnItemStateChangedHandler OnItemStateChanged;

    /// <summary>
    /// Only registers for InitAwake here. The item dictionaries stay empty until LaunchController
    /// raises that event, so nothing that reads them may run earlier. The default hat, glasses and
    /// suit come from ItemParser, not from the catalogue.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        LaunchController.InitAwake += InitAwake;
        LevelController.OnLevelValuesChanged += OnLevelValuesChanged;
        DEFAULT_ITEM_HAT = ItemParser.GetDefaultHatItem();
        DEFAULT_ITEM_GLASSES = ItemParser.GetDefaultGlassesItem();
        DEFAULT_ITEM_SUIT = ItemParser.GetDefaultSuitItem();
    }

    /// <summary>
    /// Imports the catalogue before subscribing to inventory selection, so selections are handled
    /// only once the items exist.
    /// </summary>
    private void InitAwake()
    {
        ImportItems();
        Inventory.OnItemSelected += OnItemSelected;
    }

    /// <summary>
    /// Skipped when no AchievementController exists. The category is passed as the achievement's
    /// int parameter; silent is true when called from LoadValues and false when called from
    /// AddItem.
    /// </summary>
    private void TriggerCustomizeAchievements(ItemCategory itemCategory, bool silent)
    {
        if (AchievementController.Instance != null)
        {
            AchievementController.Instance.CheckAchievement(AchievementType.Customize, (int) itemCategory, 0, silent);
        }
    }

    /// <summary>
    /// Lists the effect types that would be active if newItem were worn: newItem's own effects,
    /// plus the worn hat's and glasses' effects unless newItem replaces that slot, plus the worn
    /// suit's effects only when newItem is a hat or glasses and the suit leaves that slot free.
    /// Duplicates are kept, so a type can appear more than once. Example: worn suit without a hat
    /// part plus a new hat gives new hat + suit + worn glasses effects.
    /// </summary>
    public List<EffectType> GetCurrentProtectionTypesIfItemIsReplaced(Item newItem)
    {
        List<EffectType> list = new List<EffectType>();
        for (int i = 0; i < newItem.ItemEffects.Count; i++)
        {
            list.Add(newItem.ItemEffects[i].EffectType);
        }
        // A new suit replaces the worn suit, so the worn suit's effects are left out.
        if (newItem.Category != ItemCategory.CustomizeSuits && newItem.Category != ItemCategory.EventSuit)
        {
            // The worn suit counts only when it has no part in the new item's slot. A suit with a
            // hat part would be taken off by CustomizeHat, so its effects would no longer apply.
            if ((newItem.Category == ItemCategory.Hat || newItem.Category == ItemCategory.EventHat) && currentCustomizationSuit.ClothItem != null && !currentCustomizationSuit.ClothItem.HasHatPart || (newItem.Category == ItemCategory.Glasses || newItem.Category == ItemCategory.EventGlasses) && currentCustomizationSuit.ClothItem != null && !currentCustomizationSuit.ClothItem.HasGlassesPart)
            {
                for (int j = 0; j < currentCustomizationSuit.ItemEffects.Count; j++)
                {
                    list.Add(currentCustomizationSuit.ItemEffects[j].EffectType);
                }
            }
        }
        if (newItem.Category != ItemCategory.Hat && newItem.Category != ItemCategory.EventHat)
        {
            for (int k = 0; k < currentCustomizationHat.ItemEffects.Count; k++)
            {
                list.Add(currentCustomizationHat.ItemEffects[k].EffectType);
            }
        }
        if (newItem.Category != ItemCategory.Glasses && newItem.Category != ItemCategory.EventGlasses)
        {
            for (int l = 0; l < currentCustomizationGlasses.ItemEffects.Count; l++)
            {
                list.Add(currentCustomizationGlasses.ItemEffects[l].EffectType);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns silently for unknown IDs. Adds to Amount without checking Locked and without raising
    /// OnInventarAmountChanged, then re-checks customisation achievements for the item's category.
    /// </summary>
    public void AddItem(int itemID, int amount = 1)
    {
        Item itemByID = GetItemByID(itemID);
        if (itemByID != null)
        {
            itemByID.Amount = itemByID.Amount + amount;
            TriggerCustomizeAchievements(itemByID.Category, silent: false);
        }
    }

    /// <summary>
    /// Refuses to go below zero: with Amount 1, RemoveItem(id, 2) changes nothing and raises no
    /// event. Listeners are notified only after a removal succeeds.
    /// </summary>
    public void RemoveItem(int itemID, int amount = 1)
    {
        Item itemByID = GetItemByID(itemID);
        if (itemByID != null && itemByID.Amount - amount >= 0)
        {
            itemByID.Amount = itemByID.Amount - amount;
            if (OnInventarAmountChanged != null)
            {
                OnInventarAmountChanged(itemByID);
            }
        }
    }

    /// <summary>
    /// Sets the amount to exactly one, overwriting any stored amount (3 becomes 1), then unlocks
    /// the item through Item.Unlock(true).
    /// </summary>
    public void AddCompensationItem(int itemID)
    {
        Item itemByID = GetItemByID(itemID);
        if (itemByID != null)
        {
            itemByID.Amount = 1;
            itemByID.Unlock(true);
        }
    }

    /// <summary>
    /// Resets the amount and locks the item. If the item is being worn, RemoveCustomizationItem
    /// puts its slot back to the default, which plays FX and raises OnCustomizationChanged.
    /// </summary>
    public void RevokeItem(int itemID)
    {
        Item itemByID = GetItemByID(itemID);
        if (itemByID != null)
        {
            itemByID.Amount = 0;
            itemByID.Locked = true;
            if (IsCurrentCustomizedItem(itemID))
            {
                RemoveCustomizationItem(itemByID.Category);
            }
        }
    }

    /// <summary>
    /// Overrides price and currency on the in-memory item; a price of zero or below leaves both
    /// unchanged. SaveItem does not write price or currency, so the change lasts until the
    /// catalogue is imported again.
    /// </summary>
    public void ChangeItemPriceForPromotion(int id, int price, Currency currency)
    {
        Item itemByID = GetItemByID(id);
        if (itemByID != null && price > 0)
        {
            itemByID.Price = price;
            itemByID.Currency = currency;
        }
    }

    /// <summary>
    /// Owned means the item is known, unlocked and has an amount above zero. An unlocked item with
    /// Amount 0 is not owned.
    /// </summary>
    public bool OwnItem(int itemID)
    {
        Item itemByID = GetItemByID(itemID);
        return itemByID != null && !itemByID.Locked && itemByID.Amount > 0;
    }

    /// <summary>
    /// Uses the same ownership test as OwnItem across one category. Expects a category that
    /// GetItemListByCategory maps to a dictionary.
    /// </summary>
    public int CountOwndItemsOfcategory(ItemCategory itemCategory)
    {
        Dictionary<int, Item> itemListByCategory = GetItemListByCategory(itemCategory);
        int num = 0;
        foreach (Item value in itemListByCategory.Values)
        {
            if (!value.Locked && value.Amount > 0)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Reapplies the stored look without FX. The suit goes first because CustomizeSuit resets hat
    /// or glasses to the default when the suit covers that slot. Hat and glasses are rebuilt only
    /// when the suit leaves their slot free, so they never replace the suit's own parts.
    /// </summary>
    public void ReCustomize()
    {
        CustomizeBodyColor(withFx: false);
        CustomizeEyeColor(withFx: false);
        CustomizeSuit(withFx: false);
        if (!currentCustomizationSuit.ClothItem.HasGlassesPart)
        {
            CustomizeGlasses(withFx: false);
        }
        if (!currentCustomizationSuit.ClothItem.HasHatPart)
        {
            CustomizeHat(withFx: false);
        }
    }

    /// <summary>
    /// Checks all six current IDs. An unset field yields -1, so an itemID of -1 matches whenever
    /// any of them is unset, for example the shelter before SetCurrentCustomizationShelterID is
    /// called.
    /// </summary>
    public bool IsCurrentCustomizedItem(int itemID)
    {
        if (GetCurrentCustomizationHatID() == itemID)
        {
            return true;
        }
        if (GetCurrentCustomizationGlassesID() == itemID)
        {
            return true;
        }
        if (GetCurrentCustomizationColorID() == itemID)
        {
            return true;
        }
        if (GetCurrentCustomizationSuitID() == itemID)
        {
            return true;
        }
        if (GetCurrentCustomizationEyeColorID() == itemID)
        {
            return true;
        }
        return GetCurrentCustomizationShelterID() == itemID;
    }

    /// <summary>
    /// Eye and body colour always return true with the current ID, even when it is the default.
    /// Suit, glasses and hat return true only when a non-default item is worn. Every other case
    /// sets customizedID to -1 and returns false.
    /// </summary>
    public bool HasCustomizationOn(ItemCategory itemCategory, out int customizedID)
    {
        switch (itemCategory)
        {
            case ItemCategory.CustomizeEyeColor:
                customizedID = GetCurrentCustomizationEyeColorID();
                return true;
            case ItemCategory.CustomizeColor:
                customizedID = GetCurrentCustomizationColorID();
                return true;
            case ItemCategory.CustomizeSuits:
                if (GetCurrentCustomizationSuitID() != DEFAULT_ITEM_SUIT.ID)
                {
                    customizedID = GetCurrentCustomizationSuitID();
                    return true;
                }
                break;
            case ItemCategory.Glasses:
                if (GetCurrentCustomizationGlassesID() != DEFAULT_ITEM_GLASSES.ID)
                {
                    customizedID = GetCurrentCustomizationGlassesID();
                    return true;
                }
                break;
            case ItemCategory.Hat:
                if (GetCurrentCustomizationHatID() != DEFAULT_ITEM_HAT.ID)
                {
                    customizedID = GetCurrentCustomizationHatID();
                    return true;
                }
                break;
        }
        customizedID = -1;
        return false;
    }

    /// <summary>
    /// Array order is suit, hat, glasses.
    /// </summary>
    public Protection[] GetCurrentWeatherProtection()
    {
        return new Protection[]
        {
            currentCustomizationSuit.GetprotectionValues(),
            currentCustomizationHat.GetprotectionValues(),
            currentCustomizationGlasses.GetprotectionValues()
        };
    }

    /// <summary>
    /// Sums one effect type over the three worn items; for example suit 2, hat 0 and glasses 1 give
    /// 3. Body and eye colours are not counted.
    /// </summary>
    public int GetCurrentWeatherProtection(EffectType protectionType)
    {
        int num = 0;
        num += currentCustomizationSuit.GetEffectValueForType(protectionType);
        num += currentCustomizationHat.GetEffectValueForType(protectionType);
        return num + currentCustomizationGlasses.GetEffectValueForType(protectionType);
    }

    /// <summary>
    /// Shows another frog's look without changing the player's own current fields. Colours are sent
    /// only through the events, and hat, glasses and suit are built directly by the Create methods.
    /// Because the stored fields are untouched, ReCustomize brings the player's own look back. The
    /// suit is built last, so a suit with hat or glasses parts takes over those slots.
    /// </summary>
    public void VisitFrog(VisitFrogData frogData)
    {
        if (frogData.FrogCustomizations == null)
        {
            return;
        }
        // The result is dereferenced below without a null check, so the visit data must carry IDs
        // that exist in the catalogue.
        Item itemByID = GetItemByID(frogData.FrogCustomizations.EyeColorID);
        if (OnEyeColorChanged != null)
        {
            OnEyeColorChanged(itemByID.ColorItem);
        }
        itemByID = GetItemByID(frogData.FrogCustomizations.BodyColorID);
        if (OnBodyColorsChanged != null)
        {
            OnBodyColorsChanged(itemByID.ColorItem);
        }
        itemByID = GetItemByID(frogData.FrogCustomizations.GlassesID);
        CreateGlasses(itemByID, withFx: false);
        itemByID = GetItemByID(frogData.FrogCustomizations.HatID);
        CreateHat(itemByID, withFx: false);
        itemByID = GetItemByID(frogData.FrogCustomizations.SuitID);
        CreateSuit(itemByID, withFx: false);
    }

    /// <summary>
    /// Handles inventory selection by showing a preview only; current fields are unchanged, and a
    /// choice is kept through the Customize(int, bool) methods. Selections raised during
    /// re-initialisation (reInit true) are ignored. Minigame items refresh the high score, using
    /// the item ID cast to MiniGame. Environment items go to EnvironmentCustomizationController's
    /// preview slot.
    /// </summary>
    private void OnItemSelected(Item item, bool reInit)
    {
        if (reInit)
        {
            return;
        }
        switch (item.Category)
        {
            case ItemCategory.Glasses:
            case ItemCategory.EventGlasses:
                CustomizeGlassesPreview(item);
                break;
            case ItemCategory.Hat:
            case ItemCategory.EventHat:
                CustomizeHatPreview(item);
                break;
            case ItemCategory.CustomizeSuits:
            case ItemCategory.EventSuit:
                CustomizeSuitPreview(item);
                break;
            case ItemCategory.CustomizeColor:
                CustomizeBodyColorPreview(item);
                break;
            case ItemCategory.CustomizeEyeColor:
                Instance.CustomizeEyeColorPreview(item);
                break;
            case ItemCategory.Minigame:
                HighScoreController.Instance.UpdateHighScore((MiniGame) item.ID);
                break;
            case ItemCategory.LittleEnvCustomization:
            case ItemCategory.MiddleEnvCustomization:
            case ItemCategory.BigEnvCustomization:
            case ItemCategory.EventMiddleEnvCustomization:
            case ItemCategory.EventBigEnvCustomization:
                EnvironmentCustomizationController.Instance.CustomizeSlotForPreview(item, EnvironmentCustomizationSlotType.UniversalEnvironmentSlot);
                break;
            case ItemCategory.ShelterCustomization:
                EnvironmentCustomizationController.Instance.CustomizeSlotForPreview(item, EnvironmentCustomizationSlotType.ShelterSlot);
                break;
        }
    }

    /// <summary>
    /// Resets the slot of the given category to its default with FX. OnCustomizationChanged is
    /// raised at the end for every category, including ones with no case here.
    /// </summary>
    public void RemoveCustomizationItem(ItemCategory itemCategory)
    {
        switch (itemCategory)
        {
            case ItemCategory.Hat:
            case ItemCategory.EventHat:
            {
                currentCustomizationHat = DEFAULT_ITEM_HAT;
                CustomizeHat(withFx: true);
                break;
            }
            case ItemCategory.Glasses:
            case ItemCategory.EventGlasses:
            {
                currentCustomizationGlasses = DEFAULT_ITEM_GLASSES;
                CustomizeGlasses(withFx: true);
                break;
            }
            case ItemCategory.CustomizeSuits:
            case ItemCategory.EventSuit:
            {
                // Mesh-based suits keep their parts in separate slot objects, so each part's slot
                // is cleared explicitly before the default suit is built. Spine has no case here;
                // CustomizeSuit clears it through ClearSuitSlots.
                Item arg = currentCustomizationSuit;
                if (arg.ClothItem.ClothType == ClothType.TextureMesh || arg.ClothItem.ClothType == ClothType.Mesh)
                {
                    foreach (ClothPart clothPart in arg.ClothItem.ClothParts)
                    {
                        switch (clothPart.ItemSlot)
                        {
                            case ItemSlot.Hat:
                            {
                                GameObject gameObject = GameObject.FindGameObjectWithTag("SlotHat");
                                Helpers.ClearSlot(gameObject);
                                break;
                            }
                            case ItemSlot.Glasses:
                            {
                                GameObject gameObject2 = GameObject.FindGameObjectWithTag("SlotGlasses");
                                Helpers.ClearSlot(gameObject2);
                                break;
                            }
                            case ItemSlot.Hip:
                            {
                                GameObject gameObject3 = GameObject.FindGameObjectWithTag("SlotHip");
                                Helpers.ClearSlot(gameObject3);
                                break;
                            }
                            case ItemSlot.Beard:
                            {
                                GameObject gameObject4 = GameObject.FindGameObjectWithTag("SlotBeard");
                                Helpers.ClearSlot(gameObject4);
                                break;
                            }
                            case ItemSlot.Nose:
                            {
                                GameObject gameObject5 = GameObject.FindGameObjectWithTag("SlotNose");
                                Helpers.ClearSlot(gameObject5);
                                break;
                            }
                            case ItemSlot.FootLeft:
                            {
                                GameObject gameObject6 = GameObject.FindGameObjectWithTag("SlotFootLeft");
                                Helpers.ClearSlot(gameObject6);
                                break;
                            }
                            case ItemSlot.FootRight:
                            {
                                GameObject gameObject7 = GameObject.FindGameObjectWithTag("SlotFootRight");
                                Helpers.ClearSlot(gameObject7);
                                break;
                            }
                            case ItemSlot.HandLeft:
                            {
                                GameObject gameObject8 = GameObject.FindGameObjectWithTag("SlotHandLeft");
                                Helpers.ClearSlot(gameObject8);
                                break;
                            }
                            case ItemSlot.HandRight:
                            {
                                GameObject gameObject9 = GameObject.FindGameObjectWithTag("SlotHandRight");
                                Helpers.ClearSlot(gameObject9);
                                break;
                            }
                        }
                    }
                }
                // CustomizeSuit(withFx) resets hat or glasses only if the default suit itself has
                // those parts, so the worn hat and glasses fields keep their items here.
                currentCustomizationSuit = DEFAULT_ITEM_SUIT;
                CustomizeSuit(withFx: true);
                break;
            }
            case ItemCategory.CustomizeColor:
            case ItemCategory.EventBodyColor:
                currentCustomizationColor = GetItemByID(DEFAULT_ITEM_BODY_COLOR);
                CustomizeBodyColor(withFx: true);
                break;
            case ItemCategory.CustomizeEyeColor:
            case ItemCategory.EventEyeColor:
                currentEyeColor = GetItemByID(DEFAULT_ITEM_EYE_COLOR);
                CustomizeEyeColor(withFx: true);
                break;
        }
        if (OnCustomizationChanged != null)
        {
            OnCustomizationChanged();
        }
    }

    /// <summary>
    /// Preview only: raises the event with the item's colour and leaves currentEyeColor unchanged.
    /// </summary>
    public void CustomizeEyeColorPreview(Item item)
    {
        if (OnEyeColorChanged != null)
        {
            OnEyeColorChanged(item.ColorItem);
        }
    }

    /// <summary>
    /// IDs missing from eyeColorItems, such as -1 from an unset save field, fall back to the
    /// default eye colour. The default itself must exist in the dictionary.
    /// </summary>
    public void CustomizeEyeColor(int itemID, bool withFx)
    {
        currentEyeColor = eyeColorItems[DEFAULT_ITEM_EYE_COLOR];
        if (eyeColorItems.ContainsKey(itemID))
        {
            currentEyeColor = eyeColorItems[itemID];
        }
        CustomizeEyeColor(withFx);
    }

    /// <summary>
    /// The event, the FX and OnCustomizationChanged all sit inside the listener check, so with no
    /// OnEyeColorChanged subscriber this only keeps the field the caller already set.
    /// </summary>
    private void CustomizeEyeColor(bool withFx)
    {
        if (OnEyeColorChanged != null)
        {
            OnEyeColorChanged(currentEyeColor.ColorItem);
            // The default colour gets no FX. The effect spawns at the glasses slot's position.
            if (withFx && currentEyeColor.ID != DEFAULT_ITEM_EYE_COLOR)
            {
                Vector3 position = GameObject.FindGameObjectWithTag("SlotGlasses").transform.position;
                Object.Instantiate(CustomizeGlassesFx, position, Quaternion.identity);
            }
            if (withFx && OnCustomizationChanged != null)
            {
                OnCustomizationChanged();
            }
        }
    }

    /// <summary>
    /// -1 means nothing is set. SaveCurrentCustomizationItems writes it unchanged, and on load the
    /// Customize(int, bool) methods map any unknown ID, -1 included, back to the default.
    /// </summary>
    public int GetCurrentCustomizationEyeColorID()
    {
        if (currentEyeColor == null)
        {
            return -1;
        }
        return currentEyeColor.ID;
    }

    public int GetCurrentCustomizationShelterID()
    {
        if (currentShelter == null)
        {
            return -1;
        }
        return currentShelter.ID;
    }

    /// <summary>
    /// Items of any other category are rejected with a warning, and the previous shelter is kept.
    /// </summary>
    public void SetCurrentCustomizationShelterID(Item shelterItem)
    {
        if (shelterItem.Category != ItemCategory.ShelterCustomization)
        {
            DebugController.LogWarning("Unable to set currentShelter, because itemID " + shelterItem.ID + " is from of the wrong type!");
            return;
        }
        currentShelter = shelterItem;
    }

    /// <summary>
    /// Returns default(Color), with all channels zero, until LoadValues has set the eye colour.
    /// </summary>
    public Color GetCurrentCustomizationEyeColor()
    {
        if (currentEyeColor == null)
        {
            return default(Color);
        }
        return currentEyeColor.ColorItem.Color;
    }

    /// <summary>
    /// Preview only: currentCustomizationColor is unchanged.
    /// </summary>
    public void CustomizeBodyColorPreview(Item item)
    {
        if (OnBodyColorsChanged != null)
        {
            OnBodyColorsChanged(item.ColorItem);
        }
    }

    /// <summary>
    /// IDs missing from bodyColorItems fall back to the default body colour, which must exist in
    /// the dictionary.
    /// </summary>
    public void CustomizeBodyColor(int itemID, bool withFx)
    {
        currentCustomizationColor = bodyColorItems[DEFAULT_ITEM_BODY_COLOR];
        if (bodyColorItems.ContainsKey(itemID))
        {
            currentCustomizationColor = bodyColorItems[itemID];
        }
        CustomizeBodyColor(withFx);
    }

    /// <summary>
    /// As with the eye colour, everything here, FX included, runs only when OnBodyColorsChanged has
    /// a listener. Unlike the eye colour, the FX also plays for the default colour, and
    /// OnCustomizationChanged is raised only together with the FX.
    /// </summary>
    private void CustomizeBodyColor(bool withFx)
    {
        if (OnBodyColorsChanged != null)
        {
            OnBodyColorsChanged(currentCustomizationColor.ColorItem);
            if (withFx)
            {
                Vector3 position = GameObject.FindGameObjectWithTag("SlotSpine").transform.position;
                Object.Instantiate(CustomizeBodyFx, position, Quaternion.identity);
                if (OnCustomizationChanged != null)
                {
                    OnCustomizationChanged();
                }
            }
        }
    }

    public int GetCurrentCustomizationColorID()
    {
        if (currentCustomizationColor == null)
        {
            return -1;
        }
        return currentCustomizationColor.ID;
    }

    public Color GetCurrentCustomizationColor()
    {
        if (currentCustomizationColor == null)
        {
            return default(Color);
        }
        return currentCustomizationColor.ColorItem.Color;
    }

    /// <summary>
    /// Previews a hat without changing currentCustomizationHat. If the worn suit owns the hat slot,
    /// the whole suit is removed from view. Otherwise the worn glasses are rebuilt, unless the suit
    /// owns the glasses slot, which undoes any glasses preview left from before.
    /// </summary>
    public void CustomizeHatPreview(Item hatItem)
    {
        if (currentCustomizationSuit.ClothItem.HasHatPart)
        {
            RemoveCurrentSuit();
        }
        else if (!currentCustomizationSuit.ClothItem.HasGlassesPart)
        {
            CreateGlasses(currentCustomizationGlasses, false);
        }
        CreateHat(hatItem, withFx: false);
    }

    /// <summary>
    /// Unknown IDs fall back to the default hat. OnCustomizationChanged is raised here, after
    /// CustomizeHat(bool), only when withFx is true.
    /// </summary>
    public void CustomizeHat(int itemID, bool withFx)
    {
        currentCustomizationHat = DEFAULT_ITEM_HAT;
        if (hatItems.ContainsKey(itemID))
        {
            currentCustomizationHat = hatItems[itemID];
        }
        CustomizeHat(withFx);
        
        if (withFx && OnCustomizationChanged != null)
        {
            OnCustomizationChanged();
        }
    }

    /// <summary>
    /// Builds each hat part into the SlotHat object, loading the asset by part name through
    /// LaunchController. Parts meant for any other slot are skipped with a warning. Building the
    /// default hat also replaces whatever the slot held.
    /// </summary>
    private void CreateHat(Item hatItem, bool withFx)
    {
        foreach (ClothPart clothPart in hatItem.ClothItem.ClothParts)
        {
            ItemSlot itemSlot = clothPart.ItemSlot;
            if (itemSlot != ItemSlot.Hat)
            {
                DebugController.LogWarning("Slot '" + clothPart.ItemSlot + "' is wrong! Cloth has no hat Slot");
                continue;
            }
            GameObject gameObject = GameObject.FindGameObjectWithTag("SlotHat");
            GameObject gameObjectAsset = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Item, clothPart.ClothPartName);
            // FX plays only for a non-default hat and only when withFx is set.
            if (withFx && hatItem.ID != DEFAULT_ITEM_HAT.ID)
            {
                Vector3 position = GameObject.FindGameObjectWithTag("SlotHat").transform.position;
                Object.Instantiate(CustomizeHatFx, position, Quaternion.identity);
            }
            InstantiateClothPart(gameObject, gameObjectAsset, ref currentHatPrefab);
        }
    }

    /// <summary>
    /// A suit that owns the hat slot is taken off completely before the hat is built, so a hat and
    /// a hat-bearing suit are never worn together. The default suit is assigned to the field but
    /// not built.
    /// </summary>
    private void CustomizeHat(bool withFx)
    {
        if (currentCustomizationSuit.ClothItem.HasHatPart)
        {
            RemoveCurrentSuit();
            currentCustomizationSuit = DEFAULT_ITEM_SUIT;
        }
        CreateHat(currentCustomizationHat, withFx);
    }

    /// <summary>
    /// Returns the worn hat, never a previewed one.
    /// </summary>
    public Item GetCurrentCustomizedHat()
    {
        return currentCustomizationHat;
    }

    public int GetCurrentCustomizationHatID()
    {
        if (currentCustomizationHat == null)
        {
            return -1;
        }
        return currentCustomizationHat.ID;
    }

    /// <summary>
    /// Mirror of CustomizeHatPreview for glasses: a suit owning the glasses slot is removed from
    /// view; otherwise the worn hat is rebuilt unless the suit owns the hat slot.
    /// </summary>
    public void CustomizeGlassesPreview(Item glassesItem)
    {
        if (currentCustomizationSuit.ClothItem.HasGlassesPart)
        {
            RemoveCurrentSuit();
        }
        else if (!currentCustomizationSuit.ClothItem.HasHatPart)
        {
            CreateHat(currentCustomizationHat, false);
        }
        CreateGlasses(glassesItem, withFx: false);
    }

    /// <summary>
    /// Mirror of CustomizeHat(bool) for glasses. This method raises OnCustomizationChanged itself
    /// when withFx is set.
    /// </summary>
    private void CustomizeGlasses(bool withFx)
    {
        if (currentCustomizationSuit.ClothItem.HasGlassesPart)
        {
            RemoveCurrentSuit();
            currentCustomizationSuit = DEFAULT_ITEM_SUIT;
        }
        CreateGlasses(currentCustomizationGlasses, withFx);
        if (withFx && OnCustomizationChanged != null)
        {
            OnCustomizationChanged();
        }
    }

    /// <summary>
    /// Same flow as CreateHat, using the SlotGlasses object, currentGlassesPrefab and the default
    /// glasses ID for the FX check.
    /// </summary>
    private void CreateGlasses(Item glassesItem, bool withFx)
    {
        foreach (ClothPart clothPart in glassesItem.ClothItem.ClothParts)
        {
            ItemSlot itemSlot = clothPart.ItemSlot;
            if (itemSlot != ItemSlot.Glasses)
            {
                DebugController.LogWarning("Slot '" + clothPart.ItemSlot + "' is wrong! Cloth has no hat Slot");
                continue;
            }
            GameObject gameObject = GameObject.FindGameObjectWithTag("SlotGlasses");
            GameObject gameObjectAsset = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Item, clothPart.ClothPartName);
            if (withFx && glassesItem.ID != DEFAULT_ITEM_GLASSES.ID)
            {
                Vector3 position = GameObject.FindGameObjectWithTag("SlotGlasses").transform.position;
                Object.Instantiate(CustomizeGlassesFx, position, Quaternion.identity);
            }
            InstantiateClothPart(gameObject, gameObjectAsset, ref currentGlassesPrefab);
        }
    }
    
    public Item GetCurrentCustomizedGlasses()
    {
        return currentCustomizationGlasses;
    }

    /// <summary>
    /// Unknown IDs fall back to the default glasses. OnCustomizationChanged comes from
    /// CustomizeGlasses(bool).
    /// </summary>
    public void CustomizeGlasses(int itemID, bool withFx)
    {
        currentCustomizationGlasses = DEFAULT_ITEM_GLASSES;
        if (glassesItems.ContainsKey(itemID))
        {
            currentCustomizationGlasses = glassesItems[itemID];
        }
        CustomizeGlasses(withFx);
    }

    public int GetCurrentCustomizationGlassesID()
    {
        if (currentCustomizationGlasses == null)
        {
            return -1;
        }
        return currentCustomizationGlasses.ID;
    }

    /// <summary>
    /// Clears the hat, glasses and beard slots only if the worn suit has those parts, then clears
    /// every suit-only slot, and sends null to OnSuitChanged to drop the suit texture.
    /// currentCustomizationSuit is left unchanged; callers assign the replacement afterwards.
    /// </summary>
    private void RemoveCurrentSuit()
    {
        if (currentCustomizationSuit.ClothItem.HasHatPart)
        {
            GameObject gameObject = GameObject.FindGameObjectWithTag("SlotHat");
            Helpers.ClearSlot(gameObject);
        }
        if (currentCustomizationSuit.ClothItem.HasGlassesPart)
        {
            GameObject gameObject2 = GameObject.FindGameObjectWithTag("SlotGlasses");
            Helpers.ClearSlot(gameObject2);
        }
        if (currentCustomizationSuit.ClothItem.HasBeardPart)
        {
            GameObject gameObject3 = GameObject.FindGameObjectWithTag("SlotBeard");
            Helpers.ClearSlot(gameObject3);
        }
        ClearSuitSlots();
        if (OnSuitChanged != null)
        {
            OnSuitChanged(null);
        }
    }

    /// <summary>
    /// Previews a suit while keeping the worn hat and glasses wherever the previewed suit leaves
    /// their slots free. Example: preview a suit with a hat part (slot cleared, flag set), then one
    /// without (flag seen, worn hat rebuilt, flag reset). Suit-only slots are cleared before the
    /// preview suit is built.
    /// </summary>
    public void CustomizeSuitPreview(Item suitItem)
    {
        if (suitItem.ClothItem.HasHatPart)
        {
            GameObject gameObject = GameObject.FindGameObjectWithTag("SlotHat");
            Helpers.ClearSlot(gameObject);
            previewSuitHatDone = true;
        }
        else if (previewSuitHatDone)
        {
            CreateHat(currentCustomizationHat, false);
            previewSuitHatDone = false;
        }
        if (suitItem.ClothItem.HasGlassesPart)
        {
            GameObject gameObject2 = GameObject.FindGameObjectWithTag("SlotGlasses");
            Helpers.ClearSlot(gameObject2);
            previewSuitGlassesDone = true;
        }
        else if (previewSuitGlassesDone)
        {
            CreateGlasses(currentCustomizationGlasses, false);
            previewSuitGlassesDone = false;
        }
        ClearSuitSlots();
        CreateSuit(suitItem, withFx: false);
    }

    /// <summary>
    /// Runs after currentCustomizationSuit is set. A suit with a hat or glasses part resets that
    /// current field to the default, since the suit's own part fills the slot. Slots are cleared
    /// before the new suit is built so parts of the old suit do not remain.
    /// </summary>
    private void CustomizeSuit(bool withFx)
    {
        if (currentCustomizationSuit.ClothItem.HasHatPart)
        {
            currentCustomizationHat = DEFAULT_ITEM_HAT;
        }
        if (currentCustomizationSuit.ClothItem.HasGlassesPart)
        {
            currentCustomizationGlasses = DEFAULT_ITEM_GLASSES;
        }
        ClearSuitSlots();
        CreateSuit(currentCustomizationSuit, withFx);
        if (withFx && OnCustomizationChanged != null)
        {
            OnCustomizationChanged();
        }
    }

    /// <summary>
    /// Clears the eight body slots that only suits use, skipping any tag with no object in the
    /// scene. Hat and glasses slots are not touched, so worn hats and glasses survive.
    /// </summary>
    private void ClearSuitSlots()
    {
        GameObject gameObject = GameObject.FindGameObjectWithTag("SlotHip");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
        gameObject = GameObject.FindGameObjectWithTag("SlotSpine");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
        gameObject = GameObject.FindGameObjectWithTag("SlotBeard");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
        gameObject = GameObject.FindGameObjectWithTag("SlotNose");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
        gameObject = GameObject.FindGameObjectWithTag("SlotFootLeft");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
        gameObject = GameObject.FindGameObjectWithTag("SlotFootRight");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
        gameObject = GameObject.FindGameObjectWithTag("SlotHandLeft");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
        gameObject = GameObject.FindGameObjectWithTag("SlotHandRight");
        if (gameObject != null)
        {
            Helpers.ClearSlot(gameObject);
        }
    }

    /// <summary>
    /// Loads the suit texture named by ClothName and hands it to OnSuitChanged, then builds each
    /// cloth part into the slot its ItemSlot names, tracking each in its own prefab field. Parts
    /// with an unhandled slot are logged and skipped. A null ClothParts list builds a texture-only
    /// suit.
    /// </summary>
    private void CreateSuit(Item suitItem, bool withFx)
    {
        // Releases the previous texture before loading the next. On the first call the field still
        // holds null.
        Resources.UnloadAsset(suitTexture);
        suitTexture = LaunchController.Instance.GetTextureAsset(AssetTyp.Item, suitItem.ClothItem.ClothName);
        if (OnSuitChanged != null)
        {
            OnSuitChanged(suitTexture);
        }
        if (suitItem.ClothItem.ClothParts != null)
        {
            foreach (ClothPart clothPart in suitItem.ClothItem.ClothParts)
            {
                GameObject gameObject;
                GameObject gameObjectAsset = LaunchController.Instance.GetGameObjectAsset(AssetTyp.Item, clothPart.ClothPartName);
                switch (clothPart.ItemSlot)
                {
                    case ItemSlot.Hat:
                        gameObject = GameObject.FindGameObjectWithTag("SlotHat");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentHatPrefab);
                        break;
                    case ItemSlot.Glasses:
                        gameObject = GameObject.FindGameObjectWithTag("SlotGlasses");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentGlassesPrefab);
                        break;
                    case ItemSlot.Hip:
                        gameObject = GameObject.FindGameObjectWithTag("SlotHip");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentHipPrefab);
                        break;
                    case ItemSlot.Spine:
                        gameObject = GameObject.FindGameObjectWithTag("SlotSpine");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentSpinePrefab);
                        break;
                    case ItemSlot.Beard:
                        gameObject = GameObject.FindGameObjectWithTag("SlotBeard");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentBeardPrefab);
                        break;
                    case ItemSlot.Nose:
                        gameObject = GameObject.FindGameObjectWithTag("SlotNose");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentNosePrefab);
                        break;
                    case ItemSlot.FootLeft:
                        gameObject = GameObject.FindGameObjectWithTag("SlotFootLeft");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentFootLeftPrefab);
                        break;
                    case ItemSlot.FootRight:
                        gameObject = GameObject.FindGameObjectWithTag("SlotFootRight");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentFootRightPrefab);
                        break;
                    case ItemSlot.HandLeft:
                        gameObject = GameObject.FindGameObjectWithTag("SlotHandLeft");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentHandLeftPrefab);
                        break;
                    case ItemSlot.HandRight:
                        gameObject = GameObject.FindGameObjectWithTag("SlotHandRight");
                        InstantiateClothPart(gameObject, gameObjectAsset, ref currentHandRightPrefab);
                        break;
                    default:
                        DebugController.LogWarning("Slot '" + clothPart.ItemSlot + "' is wrong or not set!");
                        break;
                }
            }
        }
        // FX plays at the spine slot only for a non-default suit with withFx set.
        if (withFx && suitItem.ID != DEFAULT_ITEM_SUIT.ID)
        {
            Vector3 position = GameObject.FindGameObjectWithTag("SlotSpine").transform.position;
            Object.Instantiate(CustomizeSuitsFx, position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Empties the slot and destroys the object tracked in currentCloth. When both the asset and
    /// the slot exist, it then creates a copy, parents it to the slot and resets its rotation,
    /// local position and scale. If either is missing, the slot is left empty.
    /// </summary>
    private void InstantiateClothPart(GameObject slot, GameObject newCloth, ref GameObject currentCloth)
    {
        Helpers.ClearSlot(slot);
        Destroy(currentCloth);
        if (newCloth != null && slot != null)
        {
            currentCloth = (GameObject) Instantiate(newCloth, Vector3.zero, new Quaternion(0f, 0f, 0f, 0f));
            currentCloth.transform.parent = slot.transform;
            currentCloth.transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
            currentCloth.transform.localPosition = Vector3.zero;
            currentCloth.transform.localScale = Vector3.one;
        }
    }

    public Item GetCurrentCustomizedSuit()
    {
        return currentCustomizationSuit;
    }

    /// <summary>
    /// Takes the old suit off first, while currentCustomizationSuit still names it, so
    /// RemoveCurrentSuit knows which hat, glasses and beard slots it used. Unknown IDs fall back to
    /// the default suit.
    /// </summary>
    public void CustomizeSuit(int itemID, bool withFx)
    {
        RemoveCurrentSuit();
        currentCustomizationSuit = DEFAULT_ITEM_SUIT;
        if (suitItems.ContainsKey(itemID))
        {
            currentCustomizationSuit = suitItems[itemID];
        }
        CustomizeSuit(withFx);
    }

    public int GetCurrentCustomizationSuitID()
    {
        if (currentCustomizationSuit == null)
        {
            return -1;
        }
        return currentCustomizationSuit.ID;
    }

    /// <summary>
    /// Finds the dictionary from the ID's range, then the entry. Returns null for IDs outside every
    /// range or never imported.
    /// </summary>
    public Item GetItemByID(int itemID)
    {
        Dictionary<int, Item> itemListByItemID = GetItemListByItemID(itemID);
        if (itemListByItemID != null && itemListByItemID.ContainsKey(itemID))
        {
            return itemListByItemID[itemID];
        }
        return null;
    }

    /// <summary>
    /// Maps a category to its dictionary. Event categories, LittleEnvCustomization and None hit the
    /// default case, which logs a warning and returns null.
    /// </summary>
    public Dictionary<int, Item> GetItemListByCategory(ItemCategory itemCategory)
    {
        switch (itemCategory)
        {
            case ItemCategory.Food:
                return foodItems;
            case ItemCategory.Minigame:
                return minigameItems;
            case ItemCategory.Toy:
                return toyItems;
            case ItemCategory.Sponge:
                return spongeItems;
            case ItemCategory.Medicine:
                return medicineItems;
            case ItemCategory.Potion:
                return potionItems;
            case ItemCategory.Hat:
                return hatItems;
            case ItemCategory.Glasses:
                return glassesItems;
            case ItemCategory.CustomizeSuits:
                return suitItems;
            case ItemCategory.CustomizeColor:
                return bodyColorItems;
            case ItemCategory.CustomizeEyeColor:
                return eyeColorItems;
            case ItemCategory.MiddleEnvCustomization:
                return middleEnvCustomizations;
            case ItemCategory.BigEnvCustomization:
                return bigEnvCustomizations;
            case ItemCategory.HungerUpgrade:
                return hungerUpgradeItems;
            case ItemCategory.HygieneUpgrade:
                return hygieneUpgradeItems;
            case ItemCategory.FunUpgrade:
                return funUpgradeItems;
            case ItemCategory.ShelterCustomization:
                return shelterCustomizations;
            default:
                DebugController.LogWarning("No returnvalue itemCategory " + itemCategory);
                return null;
        }
    }

    /// <summary>
    /// For each colour item, counts the other items whose LAB distance is at least the current
    /// threshold, starting at 0. While three or more qualify, it records threshold and count,
    /// raises the threshold by 10 and repeats the same item. Example with distances 5, 15, 25, 35:
    /// threshold 0 gives 4, 10 gives 3, 20 gives 2, so the recorded MinColorDeltaE is 10 with
    /// NumberOfDiffOtherColors 3.
    /// </summary>
    public void CheckMinColorDeltaEDistanceOfCategory(ItemCategory itemCategory)
    {
        int minColorDeltaE = 0;
        var itemList = new List<Item>();
        Dictionary<int, Item> itemListByCategory = GetItemListByCategory(itemCategory);
        foreach (Item value in itemListByCategory.Values)
        {
            itemList.Add(value);
        }
        // One record per item ID, created the first time the outer loop reaches that item and
        // updated on each repeat.
        var results = new Dictionary<int, ColorDeltaEItem>();
        for (int i = 0; i < itemList.Count; i++)
        {
            if (!results.ContainsKey(itemList[i].ID))
            {
                results.Add(itemList[i].ID, new ColorDeltaEItem {ItemId = itemList[i].ID, ItemName = itemList[i].ItemName});
            }
            int num2 = 0;
            for (int j = 0; j < itemList.Count; j++)
            {
                // "Not too similar" means distance at or above the threshold, since
                // ColorItemsToSimilar tests distance below it.
                if (i != j && !ColorItemsToSimilar(itemList[i].ID, itemList[j].ID, minColorDeltaE))
                {
                    num2++;
                }
            }
            if (num2 >= 3)
            {
                results[itemList[i].ID].MinColorDeltaE = minColorDeltaE;
                results[itemList[i].ID].NumberOfDiffOtherColors = num2;
                minColorDeltaE += 10;
                // Undoes the for-loop increment so the same item is tested again at the higher
                // threshold.
                i--;
            }
            else
            {
                // Fewer than three far-enough items ends the search for this item, and the next
                // item starts again from 0.
                minColorDeltaE = 0;
            }
        }
    }

    /// <summary>
    /// Chooses the source dictionary from the upgrade ID: 30001-30999 food, 31001-31999 sponges,
    /// 32001-32999 toys. The bounds are exclusive, so 30000 itself returns an empty list. Only
    /// items unlocked by exactly this upgrade are returned.
    /// </summary>
    public List<Item> GetUnlockItemForUpgrade(int upgradeItemID)
    {
        var list = new List<Item>();
        if (30000 < upgradeItemID && upgradeItemID < 31000)
        {
            GetUnlockItemsByUpgrade(ref foodItems, ref list, upgradeItemID);
        }
        if (31000 < upgradeItemID && upgradeItemID < 32000)
        {
            GetUnlockItemsByUpgrade(ref spongeItems, ref list, upgradeItemID);
        }
        if (32000 < upgradeItemID && upgradeItemID < 33000)
        {
            GetUnlockItemsByUpgrade(ref toyItems, ref list, upgradeItemID);
        }
        return list;
    }

    /// <summary>
    /// Appends matches to the caller's list; it only adds entries and never reassigns the ref
    /// parameters.
    /// </summary>
    private void GetUnlockItemsByUpgrade(ref Dictionary<int, Item> dict, ref List<Item> list, int upgradeItemID)
    {
        foreach (Item value in dict.Values)
        {
            if (value.UnlockType == UnlockType.Upgrade && value.UnlockId == upgradeItemID)
            {
                list.Add(value);
            }
        }
    }

    /// <summary>
    /// Unlike GetUnlockItemForUpgrade, this collects every upgrade-unlocked item whose UnlockId is
    /// at or below the given id, meaning all tiers up to it. The 32000 range here reads
    /// toyItems.
    /// </summary>
    public List<Item> GetUnlockItemForLastUpgrade(int upgradeItemID)
    {
        var list = new List<Item>();
        if (30000 < upgradeItemID && upgradeItemID < 31000)
        {
            GetAllUnlockItemsUpgrade(ref foodItems, ref list, upgradeItemID);
        }
        if (31000 < upgradeItemID && upgradeItemID < 32000)
        {
            GetAllUnlockItemsUpgrade(ref spongeItems, ref list, upgradeItemID);
        }
        if (32000 < upgradeItemID && upgradeItemID < 33000)
        {
            GetAllUnlockItemsUpgrade(ref toyItems, ref list, upgradeItemID);
        }
        return list;
    }

    /// <summary>
    /// UnlockId at or below the given ID: with 30003, items unlocked by 30001, 30002 and 30003 all
    /// match.
    /// </summary>
    private void GetAllUnlockItemsUpgrade(ref Dictionary<int, Item> dict, ref List<Item> list, int upgradeItemID)
    {
        foreach (Item value in dict.Values)
        {
            if (value.UnlockType == UnlockType.Upgrade && value.UnlockId <= upgradeItemID)
            {
                list.Add(value);
            }
        }
    }

    /// <summary>
    /// Picks numberOfItems distinct random items from the category, skipping excluded IDs. If fewer
    /// candidates remain than requested, all of them are returned with a warning. For body and eye
    /// colours, a candidate is set aside when its colour is within minColorDeltaE of
    /// itemIdsToExclude[0] or of an item already picked.
    /// </summary>
    public List<Item> GetListOfRandomItemsOfCategory(ItemCategory itemCategory, int numberOfItems, int[] itemIdsToExclude, float minColorDeltaE = 0f)
    {
        var availableCandidats = new List<Item>();
        var colorItemsToExclude = new List<Item>();
        var selectedItems = new List<Item>();
        Dictionary<int, Item> itemListByCategory = GetItemListByCategory(itemCategory);
        foreach (Item value in itemListByCategory.Values)
        {
            if (!itemIdsToExclude.Contains(value.ID))
            {
                availableCandidats.Add(value);
            }
        }
        // Returning the whole pool here also guarantees the loop below can always reach
        // numberOfItems.
        if (availableCandidats.Count < numberOfItems)
        {
            DebugController.LogWarning("Unable to select " + numberOfItems + " unique items of category '" + itemCategory + "', there are only " + availableCandidats.Count + "!");
            return availableCandidats;
        }
        // When the pool runs dry, the set-aside colours come back and the threshold drops by 5,
        // never below 0, for example 12, 7, 2, 0. At 0 no colour counts as similar, so the loop
        // always finishes.
        while (selectedItems.Count < numberOfItems)
        {
            if (availableCandidats.Count == 0)
            {
                minColorDeltaE -= 5f;
                if (minColorDeltaE < 0f)
                {
                    minColorDeltaE = 0f;
                }
                foreach (Item colorItem in colorItemsToExclude)
                {
                    availableCandidats.Add(colorItem);
                }
                colorItemsToExclude.Clear();
            }
            int index = Random.Range(0, availableCandidats.Count);
            if (selectedItems.Contains(availableCandidats[index]))
            {
                continue;
            }
            if (itemCategory == ItemCategory.CustomizeColor || itemCategory == ItemCategory.CustomizeEyeColor)
            {
                // Colour categories need at least one excluded ID, because its first entry is the
                // reference colour to stay away from.
                if (ColorItemsToSimilar(itemIdsToExclude[0], availableCandidats[index].ID, minColorDeltaE))
                {
                    colorItemsToExclude.Add(availableCandidats[index]);
                    availableCandidats.Remove(availableCandidats[index]);
                    continue;
                }
                // Also keeps each new colour away from every colour already picked.
                if (selectedItems.Any((Item t) => ColorItemsToSimilar(availableCandidats[index].ID, t.ID, minColorDeltaE)))
                {
                    colorItemsToExclude.Add(availableCandidats[index]);
                    availableCandidats.Remove(availableCandidats[index]);
                    continue;
                }
            }
            selectedItems.Add(availableCandidats[index]);
            availableCandidats.Remove(availableCandidats[index]);
        }
        return selectedItems;
    }

    /// <summary>
    /// Compares two items' colours by LAB distance and returns true when the distance is below
    /// minColorDeltaE, so a threshold of 0 never reports similarity. A missing ColorItem on either
    /// side is logged and treated as not similar. Both IDs must resolve to items, since the results
    /// are dereferenced.
    /// </summary>
    private bool ColorItemsToSimilar(int id1, int id2, float minColorDeltaE)
    {
        Item itemByID = GetItemByID(id1);
        Item itemByID2 = GetItemByID(id2);
        if (itemByID.ColorItem == null)
        {
            DebugController.LogWarning("ColorItem of item '" + itemByID.ItemName + "' with id " + itemByID.ID + " is null!");
            return false;
        }
        if (itemByID2.ColorItem == null)
        {
            DebugController.LogWarning("ColorItem of item '" + itemByID2.ItemName + "' with id " + itemByID2.ID + " is null!");
            return false;
        }
        var a = new LABColor(itemByID.ColorItem.Color);
        var b = new LABColor(itemByID2.ColorItem.Color);
        return LABColor.Distance(a, b) < minColorDeltaE;
    }

    /// <summary>
    /// Picks a random ID from items whose UnlockId is at most level. With withPromoItems true only
    /// items with GameEventType None qualify; with false, items of any event type do.
    /// </summary>
    public int GetRandomItemForLevelAndCategory(ItemCategory itemCategory, int level, bool withPromoItems = true)
    {
        var list = new List<int>();
        Dictionary<int, Item> itemListByCategory = GetItemListByCategory(itemCategory);
        foreach (Item value in itemListByCategory.Values)
        {
            if (value.UnlockId <= level && (!withPromoItems || value.GameEventType == GameEventType.None))
            {
                list.Add(value.ID);
            }
        }
        if (itemCategory == ItemCategory.CustomizeSuits)
        {
            AddItem(14030);
            AddItem(14038);
        }
        // Random.Range with int bounds excludes the upper bound, so every index is valid. An empty
        // candidate list has no valid index, so the category must have at least one item that
        // passes the filter.
        int index = Random.Range(0, list.Count);
        return list[index];
    }

    /// <summary>
    /// Lower bounds are inclusive and upper bounds exclusive. Sponges cover 11000-11198 and
    /// medicine 11200-11398. IDs in the gaps, such as 11199, 13000-13999, 15000-15999, 20000-20999,
    /// 23000-23999 or 26000-29999, give null.
    /// </summary>
    private Dictionary<int, Item> GetItemListByItemID(int itemID)
    {
        if (10000 <= itemID && itemID < 11000)
        {
            return foodItems;
        }
        if (11000 <= itemID && itemID < 11199)
        {
            return spongeItems;
        }
        if (11200 <= itemID && itemID < 11399)
        {
            return medicineItems;
        }
        if (12000 <= itemID && itemID < 12500)
        {
            return hatItems;
        }
        if (12500 <= itemID && itemID < 13000)
        {
            return glassesItems;
        }
        if (14000 <= itemID && itemID < 15000)
        {
            return suitItems;
        }
        if (16000 <= itemID && itemID < 17000)
        {
            return bodyColorItems;
        }
        if (17000 <= itemID && itemID < 18000)
        {
            return eyeColorItems;
        }
        if (18000 <= itemID && itemID < 19000)
        {
            return minigameItems;
        }
        if (19000 <= itemID && itemID < 20000)
        {
            return toyItems;
        }
        if (21000 <= itemID && itemID < 22000)
        {
            return middleEnvCustomizations;
        }
        if (22000 <= itemID && itemID < 23000)
        {
            return bigEnvCustomizations;
        }
        if (24000 <= itemID && itemID < 25000)
        {
            return potionItems;
        }
        if (25000 <= itemID && itemID < 26000)
        {
            return shelterCustomizations;
        }
        if (30000 <= itemID && itemID < 31000)
        {
            return hungerUpgradeItems;
        }
        if (31000 <= itemID && itemID < 32000)
        {
            return hygieneUpgradeItems;
        }
        if (32000 <= itemID && itemID < 33000)
        {
            return funUpgradeItems;
        }
        return null;
    }

    /// <summary>
    /// True when at least one item would be shown. Non-event items always count. Event items count
    /// when owned (Amount above 0) or when their GameEventType is the running event and event time
    /// is active. An empty category gives false.
    /// </summary>
    public bool HasViewableItemsForCategory(ItemCategory category)
    {
        int num = 0;
        Dictionary<int, Item> itemListByCategory = GetItemListByCategory(category);
        foreach (Item value in itemListByCategory.Values)
        {
            if (value.ItemState == ItemState.Event)
            {
                if (value.Amount > 0)
                {
                    num++;
                }
                else
                {
                    bool flag = EventController.Instance.InEventTime();
                    GameEventType currentEventType = EventController.Instance.GetCurrentEventType();
                    if (currentEventType == value.GameEventType && flag)
                    {
                        num++;
                    }
                }
            }
            else
            {
                num++;
            }
        }
        return num > 0;
    }

    /// <summary>
    /// Returns false at the first known item that is still locked. Unknown IDs are ignored, and an
    /// empty list gives true.
    /// </summary>
    public bool CheckUserAlreadyOnwsItems(List<int> itemIds)
    {
        foreach (int itemId in itemIds)
        {
            Item itemByID = GetItemByID(itemId);
            if (itemByID != null && itemByID.Locked)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// An unmapped category (null dictionary) gives false; an empty dictionary gives true, since
    /// none of its items is locked.
    /// </summary>
    public bool HasAllItemsOfCategory(ItemCategory category)
    {
        Dictionary<int, Item> itemListByCategory = GetItemListByCategory(category);
        if (itemListByCategory == null)
        {
            return false;
        }
        foreach (Item value in itemListByCategory.Values)
        {
            if (value.Locked)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unmapped categories report no new items instead of failing.
    /// </summary>
    private bool IsAnyItemOfSelectedCategoryNew(ItemCategory itemCategory)
    {
        Dictionary<int, Item> itemListByCategory = GetItemListByCategory(itemCategory);
        if (itemListByCategory == null)
        {
            return false;
        }
        foreach (Item value in itemListByCategory.Values)
        {
            if (value.IsNew)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the list from scratch for thirteen categories, then raises OnItemStateChanged once
    /// with None. Event, upgrade and shelter categories are not checked here, but
    /// UpdateListOfCategoriesWithNewItems can add them later.
    /// </summary>
    private void FillListOfCategoriesWithNewItems()
    {
        categoriesWithNewItems = new List<ItemCategory>();
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Food))
        {
            categoriesWithNewItems.Add(ItemCategory.Food);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Medicine))
        {
            categoriesWithNewItems.Add(ItemCategory.Medicine);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Potion))
        {
            categoriesWithNewItems.Add(ItemCategory.Potion);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Sponge))
        {
            categoriesWithNewItems.Add(ItemCategory.Sponge);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Minigame))
        {
            categoriesWithNewItems.Add(ItemCategory.Minigame);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Toy))
        {
            categoriesWithNewItems.Add(ItemCategory.Toy);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.MiddleEnvCustomization))
        {
            categoriesWithNewItems.Add(ItemCategory.MiddleEnvCustomization);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.BigEnvCustomization))
        {
            categoriesWithNewItems.Add(ItemCategory.BigEnvCustomization);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Hat))
        {
            categoriesWithNewItems.Add(ItemCategory.Hat);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.Glasses))
        {
            categoriesWithNewItems.Add(ItemCategory.Glasses);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.CustomizeColor))
        {
            categoriesWithNewItems.Add(ItemCategory.CustomizeColor);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.CustomizeEyeColor))
        {
            categoriesWithNewItems.Add(ItemCategory.CustomizeEyeColor);
        }
        if (IsAnyItemOfSelectedCategoryNew(ItemCategory.CustomizeSuits))
        {
            categoriesWithNewItems.Add(ItemCategory.CustomizeSuits);
        }
        StateOfItemHasChanged(ItemCategory.None);
    }

    /// <summary>
    /// Keeps the list in step after one category's IsNew flags change. OnItemStateChanged is raised
    /// only when membership actually changes. The list must already exist, so
    /// FillListOfCategoriesWithNewItems has to run first.
    /// </summary>
    public void UpdateListOfCategoriesWithNewItems(ItemCategory itemCategory)
    {
        if (!categoriesWithNewItems.Contains(itemCategory))
        {
            if (IsAnyItemOfSelectedCategoryNew(itemCategory))
            {
                categoriesWithNewItems.Add(itemCategory);
                StateOfItemHasChanged(itemCategory);
            }
        }
        else if (!IsAnyItemOfSelectedCategoryNew(itemCategory))
        {
            categoriesWithNewItems.Remove(itemCategory);
            StateOfItemHasChanged(itemCategory);
        }
    }

    public void StateOfItemHasChanged(ItemCategory itemCategory)
    {
        if (OnItemStateChanged != null)
        {
            OnItemStateChanged(itemCategory);
        }
    }

    public bool IsCategoryInListOfCategoriesWithNewItems(ItemCategory itemCategory)
    {
        if (categoriesWithNewItems == null)
        {
            return false;
        }
        return categoriesWithNewItems.Contains(itemCategory);
    }

    /// <summary>
    /// Returns IDs of unlocked, non-event items whose Price lies within min and max, both
    /// inclusive; min 0 and max 50 keeps prices 0 and 50. Categories without a case return null,
    /// not an empty list.
    /// </summary>
    public List<int> GetUnlockItemIdsOfRangeAndCategory(ItemCategory itemCategory, int min, int max)
    {
        switch (itemCategory)
        {
            case ItemCategory.Food:
                return GetUnlockedItemIdsWithRange(foodItems, min, max);
            case ItemCategory.Toy:
                return GetUnlockedItemIdsWithRange(toyItems, min, max);
            case ItemCategory.Minigame:
                return GetUnlockedItemIdsWithRange(minigameItems, min, max);
            case ItemCategory.Sponge:
                return GetUnlockedItemIdsWithRange(spongeItems, min, max);
            case ItemCategory.Medicine:
                return GetUnlockedItemIdsWithRange(medicineItems, min, max);
            case ItemCategory.Potion:
                return GetUnlockedItemIdsWithRange(potionItems, min, max);
            case ItemCategory.Hat:
                return GetUnlockedItemIdsWithRange(hatItems, min, max);
            case ItemCategory.Glasses:
                return GetUnlockedItemIdsWithRange(glassesItems, min, max);
            case ItemCategory.CustomizeSuits:
                return GetUnlockedItemIdsWithRange(suitItems, min, max);
            case ItemCategory.CustomizeColor:
                return GetUnlockedItemIdsWithRange(bodyColorItems, min, max);
            case ItemCategory.CustomizeEyeColor:
                return GetUnlockedItemIdsWithRange(eyeColorItems, min, max);
            case ItemCategory.MiddleEnvCustomization:
                return GetUnlockedItemIdsWithRange(middleEnvCustomizations, min, max);
            case ItemCategory.BigEnvCustomization:
                return GetUnlockedItemIdsWithRange(bigEnvCustomizations, min, max);
            default:
                return null;
        }
    }

    private static List<int> GetUnlockedItemIdsWithRange(Dictionary<int, Item> dictionary, int minValue, int maxValue)
    {
        var list = new List<int>();
        foreach (Item value in dictionary.Values)
        {
            if (!value.Locked && minValue <= value.Price && value.Price <= maxValue && value.GameEventType == GameEventType.None)
            {
                list.Add(value.ID);
            }
        }
        return list;
    }

    /// <summary>
    /// Same categories as the method above, without the price and event filters, so event items are
    /// included.
    /// </summary>
    public List<int> GetUnlockedItemIdsOfCategory(ItemCategory itemCategory)
    {
        switch (itemCategory)
        {
            case ItemCategory.Food:
                return GetUnlockedItemIds(foodItems);
            case ItemCategory.Toy:
                return GetUnlockedItemIds(toyItems);
            case ItemCategory.Minigame:
                return GetUnlockedItemIds(minigameItems);
            case ItemCategory.Sponge:
                return GetUnlockedItemIds(spongeItems);
            case ItemCategory.Medicine:
                return GetUnlockedItemIds(medicineItems);
            case ItemCategory.Potion:
                return GetUnlockedItemIds(potionItems);
            case ItemCategory.Hat:
                return GetUnlockedItemIds(hatItems);
            case ItemCategory.Glasses:
                return GetUnlockedItemIds(glassesItems);
            case ItemCategory.CustomizeSuits:
                return GetUnlockedItemIds(suitItems);
            case ItemCategory.CustomizeColor:
                return GetUnlockedItemIds(bodyColorItems);
            case ItemCategory.CustomizeEyeColor:
                return GetUnlockedItemIds(eyeColorItems);
            case ItemCategory.MiddleEnvCustomization:
                return GetUnlockedItemIds(middleEnvCustomizations);
            case ItemCategory.BigEnvCustomization:
                return GetUnlockedItemIds(bigEnvCustomizations);
            default:
                return null;
        }
    }

    private List<int> GetUnlockedItemIds(Dictionary<int, Item> dictionary)
    {
        // The order follows the dictionary's enumeration, which for sorted categories follows
        // PositionInList.
        List<int> list = (from item in dictionary.Values
            where !item.Locked
            select item.ID).ToList();
        return list;
    }

    /// <summary>
    /// Unknown IDs log an error and change nothing. Item.Unlock gets the inverse of equip. An item
    /// equipped straight away also loses its New flag, and its category's new-items state is
    /// refreshed.
    /// </summary>
    public void UnlockItem(int itemID, bool equip = false)
    {
        Item itemByID = GetItemByID(itemID);
        if (itemByID != null)
        {
            itemByID.Locked = true;
            itemByID.Unlock(!equip);
            if (equip)
            {
                itemByID.IsNew = false;
                Instance.UpdateListOfCategoriesWithNewItems(itemByID.Category);
            }
        }
        else
        {
            Debug.LogError("Item with ID:" + itemID + " not found for unlock!");
        }
    }

    /// <summary>
    /// Unlocks every item in the effect's consumable dictionary whose UnlockId equals the upgrade
    /// ID. Any other effect type unlocks nothing.
    /// </summary>
    public void UnlockUpgrade(EffectType effectType, int id)
    {
        switch (effectType)
        {
            case EffectType.Hunger:
                UnlockForUpgradeEffect(ref foodItems, id);
                break;
            case EffectType.Hygiene:
                UnlockForUpgradeEffect(ref spongeItems, id);
                break;
            case EffectType.Fun:
                UnlockForUpgradeEffect(ref toyItems, id);
                break;
        }
        // The refresh runs even when nothing was unlocked, as long as an Inventory instance
        // exists.
        if (Inventory.Instance)
        {
            Inventory.Instance.ReInitActualItem();
        }
    }

    /// <summary>
    /// Matches on UnlockId alone, not UnlockType, and updates each unlocked item's inventory entry
    /// while the inventory exists.
    /// </summary>
    private void UnlockForUpgradeEffect(ref Dictionary<int, Item> dict, int id)
    {
        foreach (Item value in dict.Values)
        {
            if (value.UnlockId == id)
            {
                value.Unlock(true);
                if (Inventory.Instance)
                {
                    Inventory.Instance.UpdateInventoryItem(value, true);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first item, in dictionary order, that this upgrade unlocks for the effect. Other
    /// effect types search a new empty dictionary and give null.
    /// </summary>
    public Item GetFirstItemOfNextUpgradeLevel(EffectType effectType, int upgradeItemId)
    {
        var dictionary = new Dictionary<int, Item>();
        switch (effectType)
        {
            case EffectType.Hunger:
                dictionary = foodItems;
                break;
            case EffectType.Hygiene:
                dictionary = spongeItems;
                break;
            case EffectType.Fun:
                dictionary = toyItems;
                break;
        }
        if (dictionary == null)
        {
            return null;
        }
        foreach (Item value in dictionary.Values)
        {
            if (value.UnlockId == upgradeItemId)
            {
                return value;
            }
        }
        return null;
    }

    public Item GetUpgradeItemDependingOnLevel(EffectType effectType, int level)
    {
        return GetLastUpgradeItem(effectType, level);
    }

    /// <summary>
    /// Turns a level into an upgrade tier and returns that tier's upgrade item for the effect. Each
    /// band gives a base tier, raised by one when the level is within 2 of the band's top.
    /// Examples: level 5 gives 1, 7 gives 2 (7+2 reaches 9), 15 gives 2, 18 gives 3, 38 gives 4.
    /// </summary>
    private Item GetLastUpgradeItem(EffectType effectType, int level)
    {
        int num = 0;
        if (level >= upgradeRange1.x && level <= upgradeRange1.y)
        {
            num = 1;
            if (level + 2 >= upgradeRange1.y)
            {
                num = 2;
            }
        }
        else if (level >= upgradeRange2.x && level <= upgradeRange2.y)
        {
            num = 2;
            if (level + 2 >= upgradeRange2.y)
            {
                num = 3;
            }
        }
        else if (level >= upgradeRange3.x && level <= upgradeRange3.y)
        {
            num = 3;
            if (level + 2 >= upgradeRange3.y)
            {
                num = 4;
            }
        }
        // The tier is added to the effect's base ID (30000, 31000 or 32000). Levels outside 0-40
        // give tier 0, so the base ID itself is looked up.
        switch (effectType)
        {
            case EffectType.Hunger:
                return GetItemByID(30000 + num);
            case EffectType.Hygiene:
                return GetItemByID(31000 + num);
            case EffectType.Fun:
                return GetItemByID(32000 + num);
            default:
                return null;
        }
    }

    /// <summary>
    /// If the locked item is being worn, its slot goes back to the default without FX. ReCustomize
    /// then redraws the whole look for every category.
    /// </summary>
    private void UndressLockItem(ItemCategory category, int itemID)
    {
        switch (category)
        {
            case ItemCategory.CustomizeSuits:
                if (GetCurrentCustomizationSuitID() == itemID)
                {
                    CustomizeSuit(DEFAULT_ITEM_SUIT.ID, false);
                }
                break;
            case ItemCategory.CustomizeColor:
                if (GetCurrentCustomizationColorID() == itemID)
                {
                    CustomizeBodyColor(DEFAULT_ITEM_BODY_COLOR, false);
                }
                break;
            case ItemCategory.Glasses:
                if (GetCurrentCustomizationGlassesID() == itemID)
                {
                    CustomizeGlasses(DEFAULT_ITEM_GLASSES.ID, false);
                }
                break;
            case ItemCategory.Hat:
                if (GetCurrentCustomizationHatID() == itemID)
                {
                    CustomizeHat(DEFAULT_ITEM_HAT.ID, false);
                }
                break;
            case ItemCategory.CustomizeEyeColor:
                if (GetCurrentCustomizationEyeColorID() == itemID)
                {
                    CustomizeEyeColor(DEFAULT_ITEM_EYE_COLOR, false);
                }
                break;
        }
        ReCustomize();
    }

    /// <summary>
    /// Locks the item and takes it off if it is being worn. Unknown IDs log an error.
    /// </summary>
    public void LockItemById(int itemID)
    {
        Item itemByID = GetItemByID(itemID);
        if (itemByID != null)
        {
            itemByID.Locked = true;
            UndressLockItem(itemByID.Category, itemID);
        }
        else
        {
            Debug.LogError("Item with ID:" + itemID + " not found for lock!");
        }
    }

    /// <summary>
    /// Collects level-unlocked, non-event items from fourteen dictionaries whose UnlockId equals
    /// exactly this level. Toys, medicine and shelters are not included.
    /// </summary>
    public List<Reward> GetRewardItemsForLevelUp(int level)
    {
        var list = new List<Reward>();
        CreateRewardListForLevelUp(ref hungerUpgradeItems, ref list, level);
        CreateRewardListForLevelUp(ref hygieneUpgradeItems, ref list, level);
        CreateRewardListForLevelUp(ref funUpgradeItems, ref list, level);
        CreateRewardListForLevelUp(ref foodItems, ref list, level);
        CreateRewardListForLevelUp(ref minigameItems, ref list, level);
        CreateRewardListForLevelUp(ref spongeItems, ref list, level);
        CreateRewardListForLevelUp(ref hatItems, ref list, level);
        CreateRewardListForLevelUp(ref glassesItems, ref list, level);
        CreateRewardListForLevelUp(ref suitItems, ref list, level);
        CreateRewardListForLevelUp(ref bodyColorItems, ref list, level);
        CreateRewardListForLevelUp(ref eyeColorItems, ref list, level);
        CreateRewardListForLevelUp(ref potionItems, ref list, level);
        CreateRewardListForLevelUp(ref middleEnvCustomizations, ref list, level);
        CreateRewardListForLevelUp(ref bigEnvCustomizations, ref list, level);
        return list;
    }

    private static void CreateRewardListForLevelUp(ref Dictionary<int, Item> dict, ref List<Reward> rewards, int level)
    {
        foreach (Item value in dict.Values)
        {
            if (value.GameEventType == GameEventType.None && value.UnlockType == UnlockType.Level && value.UnlockId == level)
            {
                rewards.Add(new Reward(RewardType.Item, value.ID));
            }
        }
    }

    /// <summary>
    /// Same exact-level rule, limited to the seven customisation dictionaries, returning the Items
    /// themselves rather than rewards.
    /// </summary>
    public List<Item> GetRoadMapItemsForLevel(int level)
    {
        var list = new List<Item>();
        CreateItemListForLevel(ref hatItems, ref list, level);
        CreateItemListForLevel(ref glassesItems, ref list, level);
        CreateItemListForLevel(ref suitItems, ref list, level);
        CreateItemListForLevel(ref bodyColorItems, ref list, level);
        CreateItemListForLevel(ref eyeColorItems, ref list, level);
        CreateItemListForLevel(ref middleEnvCustomizations, ref list, level);
        CreateItemListForLevel(ref bigEnvCustomizations, ref list, level);
        return list;
    }

    private void CreateItemListForLevel(ref Dictionary<int, Item> dict, ref List<Item> list, int level)
    {
        foreach (Item value in dict.Values)
        {
            if (value.GameEventType == GameEventType.None && value.UnlockType == UnlockType.Level && value.UnlockId == level)
            {
                list.Add(value);
            }
        }
    }

    /// <summary>
    /// Only level-ups unlock items; other level value changes are ignored.
    /// </summary>
    private void OnLevelValuesChanged(int level, float xp, bool isLevelUp)
    {
        if (isLevelUp)
        {
            UnlockAllItemsToCurrentLevel(level);
        }
    }

    /// <summary>
    /// Unlocks every level-unlocked item up to and including level, so skipped levels catch up:
    /// reaching 5 also unlocks items for 3 and 4. Toys, medicine and shelters are not covered.
    /// </summary>
    public void UnlockAllItemsToCurrentLevel(int level)
    {
        UnlockItemForCurrentLevel(ref foodItems, level);
        UnlockItemForCurrentLevel(ref minigameItems, level);
        UnlockItemForCurrentLevel(ref spongeItems, level);
        UnlockItemForCurrentLevel(ref potionItems, level);
        UnlockItemForCurrentLevel(ref hatItems, level);
        UnlockItemForCurrentLevel(ref glassesItems, level);
        UnlockItemForCurrentLevel(ref suitItems, level);
        UnlockItemForCurrentLevel(ref bodyColorItems, level);
        UnlockItemForCurrentLevel(ref eyeColorItems, level);
        UnlockItemForCurrentLevel(ref middleEnvCustomizations, level);
        UnlockItemForCurrentLevel(ref bigEnvCustomizations, level);
        // Upgrade dictionaries are processed only outside the tutorial. Every matching upgrade
        // item, including ones unlocked on earlier level-ups, is passed to StartUpgrade again.
        if (!FirstThreeMinutesController.Instance.IsInTutorial())
        {
            UnlockItemForCurrentLevel(ref hungerUpgradeItems, level);
            UnlockItemForCurrentLevel(ref hygieneUpgradeItems, level);
            UnlockItemForCurrentLevel(ref funUpgradeItems, level);
        }
    }

    /// <summary>
    /// Locks every food item with an ID above 10003, then for each effect type unlocks the items of
    /// the upgrade tier matching the level, through UnlockUpgrade.
    /// </summary>
    public void UnlockAllItemsToCurrentLevelForExistingUsers(int level)
    {
        foreach (Item value in foodItems.Values)
        {
            if (value.ID > 10003)
            {
                value.Locked = true;
            }
        }
        UnlockAllItemsForGivenEffectType(EffectType.Hunger, level);
        UnlockAllItemsForGivenEffectType(EffectType.Hygiene, level);
        UnlockAllItemsForGivenEffectType(EffectType.Fun, level);
    }

    private void UnlockAllItemsForGivenEffectType(EffectType effectType, int level)
    {
        Item upgradeItemDependingOnLevel = GetUpgradeItemDependingOnLevel(effectType, level);
        if (upgradeItemDependingOnLevel != null)
        {
            UnlockUpgrade(effectType, upgradeItemDependingOnLevel.ID);
        }
    }

    /// <summary>
    /// Clears Locked directly instead of calling Item.Unlock.
    /// </summary>
    private void UnlockItemForCurrentLevel(ref Dictionary<int, Item> dict, int level)
    {
        foreach (Item value in dict.Values)
        {
            if (value.UnlockType == UnlockType.Level && value.UnlockId <= level)
            {
                value.Locked = false;
                if (value.Category == ItemCategory.FunUpgrade || value.Category == ItemCategory.HungerUpgrade || value.Category == ItemCategory.HygieneUpgrade)
                {
                    NeedUpgradeController.Instance.StartUpgrade(value);
                }
            }
        }
    }

    /// <summary>
    /// Writes three PlayerPrefs keys (Items, EnvItems and Customizations), each holding a JSON
    /// string. Locked items are not written, so on load they keep the state from the imported
    /// catalogue.
    /// </summary>
    public void SaveValues()
    {
        JSONObject json = SaveItems();
        PlayerPrefs.SetString("Items", json.ToString());
        JSONObject json2 = SaveEnvItems();
        PlayerPrefs.SetString("EnvItems", json2.ToString());
        JSONObject json3 = SaveCurrentCustomizationItems();
        PlayerPrefs.SetString("Customizations", json3.ToString());
    }

    /// <summary>
    /// Resets the worn items to defaults first, so keys missing from PlayerPrefs still leave a
    /// valid look. Items and EnvItems both go through LoadItems, since both are arrays of the same
    /// record shape. Afterwards achievements are re-checked silently and the new-items list is
    /// rebuilt.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        currentCustomizationHat = DEFAULT_ITEM_HAT;
        currentCustomizationColor = bodyColorItems[DEFAULT_ITEM_BODY_COLOR];
        currentEyeColor = eyeColorItems[DEFAULT_ITEM_EYE_COLOR];
        currentCustomizationSuit = DEFAULT_ITEM_SUIT;
        currentCustomizationGlasses = DEFAULT_ITEM_GLASSES;
        // Empty or missing keys are skipped, so a fresh install keeps the catalogue's values.
        string @string = PlayerPrefs.GetString("Items", string.Empty);
        if (!string.IsNullOrEmpty(@string))
        {
            var json = new JSONObject(@string);
            LoadItems(json);
        }
        string string2 = PlayerPrefs.GetString("EnvItems", string.Empty);
        if (!string.IsNullOrEmpty(string2))
        {
            var json2 = new JSONObject(string2);
            LoadItems(json2);
        }
        string string3 = PlayerPrefs.GetString("Customizations", string.Empty);
        if (!string.IsNullOrEmpty(string3))
        {
            var json3 = new JSONObject(string3);
            LoadCustomizationItems(json3);
        }
        TriggerCustomizeAchievements(ItemCategory.MiddleEnvCustomization, silent: true);
        TriggerCustomizeAchievements(ItemCategory.BigEnvCustomization, silent: true);
        TriggerCustomizeAchievements(ItemCategory.Hat, silent: true);
        TriggerCustomizeAchievements(ItemCategory.Glasses, silent: true);
        TriggerCustomizeAchievements(ItemCategory.CustomizeSuits, silent: true);
        TriggerCustomizeAchievements(ItemCategory.CustomizeColor, silent: true);
        TriggerCustomizeAchievements(ItemCategory.EventEyeColor, silent: true);
        FillListOfCategoriesWithNewItems();
    }

    /// <summary>
    /// Only Items and Customizations are URL-escaped into the JSON; EnvItems is not carried.
    /// </summary>
    public void SerializeValues(ref JSONObject json)
    {
        json.AddField("Items", WWW.EscapeURL(PlayerPrefs.GetString("Items", string.Empty)));
        json.AddField("Customizations", WWW.EscapeURL(PlayerPrefs.GetString("Customizations", string.Empty)));
    }

    /// <summary>
    /// Only writes the received strings back to PlayerPrefs. LoadValues must run afterwards for
    /// them to take effect.
    /// </summary>
    public void DeserializeValues(JSONObject json)
    {
        if (json.HasField("Items"))
        {
            PlayerPrefs.SetString("Items", WWW.UnEscapeURL(json.GetField("Items").str));
        }
        if (json.HasField("Customizations"))
        {
            PlayerPrefs.SetString("Customizations", WWW.UnEscapeURL(json.GetField("Customizations").str));
        }
    }

    /// <summary>
    /// Applies the saved id, amount, locked and new fields to catalogue items. Unknown IDs are
    /// skipped and absent fields keep their current value. Food items then get their amount
    /// refilled over time and their hunger effect recomputed.
    /// </summary>
    private void LoadItems(JSONObject jsonItems)
    {
        if (jsonItems == null)
        {
            return;
        }
        for (int i = 0; i < jsonItems.list.Count; i++)
        {
            JSONObject jSONObject = jsonItems.list[i];
            var id = (int) jSONObject.GetField("id").n;
            Item itemByID = GetItemByID(id);
            if (itemByID == null)
            {
                continue;
            }
            JSONObject field = jSONObject.GetField("amount");
            if (field != null)
            {
                itemByID.Amount = (int) field.n;
            }
            JSONObject field2 = jSONObject.GetField("locked");
            if (field2 != null)
            {
                itemByID.Locked = field2.b;
            }
            JSONObject field3 = jSONObject.GetField("new");
            if (field3 != null)
            {
                itemByID.IsNew = field3.b;
            }
            if (itemByID.Category != ItemCategory.Food)
            {
                continue;
            }
            // For food used before: if fewer than a random cap of 2 or 3 remain (the int upper
            // bound is exclusive), one is added after more than 15 minutes and another after more
            // than 30, then the amount is clamped to the cap. Example: amount 1, cap 3, 40 minutes
            // since use gives 3.
            if (Player.Instance.LastFoodItemUsed.ContainsKey(itemByID.ID))
            {
                var randomAmount = UnityEngine.Random.Range(2, 4);
                if (itemByID.Amount < randomAmount)
                {
                    if ((int) System.DateTime.Now.Subtract(Player.Instance.LastFoodItemUsed[itemByID.ID]).TotalMinutes > 15)
                    {
                        itemByID.Amount++;
                    }
                    if ((int) System.DateTime.Now.Subtract(Player.Instance.LastFoodItemUsed[itemByID.ID]).TotalMinutes > 30)
                    {
                        itemByID.Amount++;
                    }
                    itemByID.Amount = UnityEngine.Mathf.Clamp(itemByID.Amount, 0, randomAmount);
                }
            }
            else
            {
                // Food never used is set straight to 2 or 3, replacing the saved amount.
                itemByID.Amount = UnityEngine.Random.Range(2, 4);
            }
            // The hunger value is rebuilt from the item's original value on every load: the full
            // value through CalcMinFoodValue, half the input when one or none is left, and zero
            // when none is left.
            int originalHungerValue = itemByID.GetOrigialEffectValueForType(EffectType.Hunger);
            itemByID.SetEffectValueForType(EffectType.Hunger, NeedController.CalcMinFoodValue(originalHungerValue));
            if (itemByID.Amount <= 1)
            {
                itemByID.SetEffectValueForType(EffectType.Hunger, NeedController.CalcMinFoodValue(originalHungerValue / 2));
            }
            if (itemByID.Amount == 0)
            {
                itemByID.SetEffectValueForType(EffectType.Hunger, 0);
            }
        }
    }

    /// <summary>
    /// Null JSON resets every slot to its default. Otherwise each present field is applied in the
    /// order hat, glasses, body colour, eye colour, suit. Applying the suit last means a saved suit
    /// with a hat or glasses part resets those fields to the default.
    /// </summary>
    private void LoadCustomizationItems(JSONObject jsonCustomizations)
    {
        if (jsonCustomizations == null)
        {
            CustomizeHat(DEFAULT_ITEM_HAT.ID, false);
            CustomizeGlasses(DEFAULT_ITEM_GLASSES.ID, false);
            CustomizeSuit(DEFAULT_ITEM_SUIT.ID, false);
            CustomizeBodyColor(DEFAULT_ITEM_BODY_COLOR, false);
            CustomizeEyeColor(DEFAULT_ITEM_EYE_COLOR, false);
            return;
        }
        JSONObject field = jsonCustomizations.GetField("hat_id");
        if (field != null)
        {
            CustomizeHat((int) field.n, false);
        }
        field = jsonCustomizations.GetField("glasses_id");
        if (field != null)
        {
            CustomizeGlasses((int) field.n, false);
        }
        field = jsonCustomizations.GetField("color_id");
        if (field != null)
        {
            CustomizeBodyColor((int) field.n, false);
        }
        field = jsonCustomizations.GetField("eyecolor_id");
        if (field != null)
        {
            CustomizeEyeColor((int) field.n, false);
        }
        field = jsonCustomizations.GetField("body_id");
        if (field != null)
        {
            CustomizeSuit((int) field.n, false);
        }
    }

    /// <summary>
    /// Environment items go under their own key, EnvItems.
    /// </summary>
    private JSONObject SaveEnvItems()
    {
        JSONObject jSONObject = new JSONObject(JSONObject.Type.ARRAY);
        SaveItemList(ref middleEnvCustomizations, ref jSONObject);
        SaveItemList(ref bigEnvCustomizations, ref jSONObject);
        return jSONObject;
    }

    private JSONObject SaveEventItems()
    {
        return new JSONObject(JSONObject.Type.ARRAY);
    }

    /// <summary>
    /// Medicine and the three upgrade dictionaries are not saved here, and the environment
    /// dictionaries go through SaveEnvItems.
    /// </summary>
    private JSONObject SaveItems()
    {
        JSONObject jSONObject = new JSONObject(JSONObject.Type.ARRAY);
        SaveItemList(ref foodItems, ref jSONObject);
        SaveItemList(ref hatItems, ref jSONObject);
        SaveItemList(ref glassesItems, ref jSONObject);
        SaveItemList(ref suitItems, ref jSONObject);
        SaveItemList(ref spongeItems, ref jSONObject);
        SaveItemList(ref bodyColorItems, ref jSONObject);
        SaveItemList(ref eyeColorItems, ref jSONObject);
        SaveItemList(ref toyItems, ref jSONObject);
        SaveItemList(ref potionItems, ref jSONObject);
        SaveItemList(ref minigameItems, ref jSONObject);
        SaveItemList(ref shelterCustomizations, ref jSONObject);
        return jSONObject;
    }

    /// <summary>
    /// Only unlocked items are written, so every saved locked field is false.
    /// </summary>
    private void SaveItemList(ref Dictionary<int, Item> dict, ref JSONObject jsonItems)
    {
        foreach (Item value in dict.Values)
        {
            if (!value.Locked)
            {
                jsonItems.Add(SaveItem(value));
            }
        }
    }

    /// <summary>
    /// Field names must match the ones LoadItems reads: id, amount, locked, new.
    /// </summary>
    private JSONObject SaveItem(Item item)
    {
        JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
        jSONObject.AddField("id", item.ID);
        jSONObject.AddField("amount", item.Amount);
        jSONObject.AddField("locked", item.Locked);
        jSONObject.AddField("new", item.IsNew);
        return jSONObject;
    }

    /// <summary>
    /// Keys must match LoadCustomizationItems. Unset slots are written as -1, which maps back to
    /// the default on load.
    /// </summary>
    private JSONObject SaveCurrentCustomizationItems()
    {
        JSONObject jSONObject = new JSONObject(JSONObject.Type.OBJECT);
        jSONObject.AddField("hat_id", GetCurrentCustomizationHatID());
        jSONObject.AddField("glasses_id", GetCurrentCustomizationGlassesID());
        jSONObject.AddField("body_id", GetCurrentCustomizationSuitID());
        jSONObject.AddField("color_id", GetCurrentCustomizationColorID());
        jSONObject.AddField("eyecolor_id", GetCurrentCustomizationEyeColorID());
        return jSONObject;
    }

    private void ImportItems()
    {
        ImportStandardItems();
    }

    /// <summary>
    /// Reads the Items balancing XML, preferring the asset LaunchController supplies and falling
    /// back to DefaultItemsTextAsset. Each category is read from the first element with its tag
    /// name, and that element's children become items. Ten dictionaries are then reordered by
    /// PositionInList; food, toys, medicine, shelters and upgrades keep file order.
    /// </summary>
    public void ImportStandardItems()
    {
        TextAsset textAsset = LaunchController.Instance.GetTextAsset(AssetTyp.Balancing, "Items");
        if (textAsset == null)
        {
            textAsset = DefaultItemsTextAsset;
        }
        if (textAsset != null)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(textAsset.text);
            XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("Food");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(foodItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("Minigame");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(minigameItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("Sponge");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(spongeItems, elementsByTagName[0]);
            }
            // The XML tag for medicine is Medical.
            elementsByTagName = xmlDocument.GetElementsByTagName("Medical");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(medicineItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("Potion");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(potionItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("Toy");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(toyItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("Hat");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(hatItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("Glasses");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(glassesItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("CustomizeSuits");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(suitItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("CustomizeColor");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(bodyColorItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("CustomizeEyeColor");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(eyeColorItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("MiddleEnvCustomizations");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(middleEnvCustomizations, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("BigEnvCustomizations");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(bigEnvCustomizations, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("ShelterCustomizations");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(shelterCustomizations, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("HungerUpgrades");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(hungerUpgradeItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("HygieneUpgrades");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(hygieneUpgradeItems, elementsByTagName[0]);
            }
            elementsByTagName = xmlDocument.GetElementsByTagName("FunUpgrades");
            if (elementsByTagName.Count > 0)
            {
                ReadItemList(funUpgradeItems, elementsByTagName[0]);
            }
            SortItemDictionaryByPosition(ref spongeItems);
            SortItemDictionaryByPosition(ref hatItems);
            SortItemDictionaryByPosition(ref glassesItems);
            SortItemDictionaryByPosition(ref bodyColorItems);
            SortItemDictionaryByPosition(ref eyeColorItems);
            SortItemDictionaryByPosition(ref suitItems);
            SortItemDictionaryByPosition(ref minigameItems);
            SortItemDictionaryByPosition(ref middleEnvCustomizations);
            SortItemDictionaryByPosition(ref bigEnvCustomizations);
            SortItemDictionaryByPosition(ref potionItems);
        }
        else
        {
            DebugController.LogWarning("ItemTextAsset is null");
        }
    }

    /// <summary>
    /// Same rebuild as SortItemDictionaryByPosition, ordered by UnlockId.
    /// </summary>
    private static void SortItemDictionaryByLevel(ref Dictionary<int, Item> dict)
    {
        List<KeyValuePair<int, Item>> list = dict.ToList();
        list.Sort((firstPair, nextPair) => firstPair.Value.UnlockId.CompareTo(nextPair.Value.UnlockId));
        dict.Clear();
        for (int index = 0; index < list.Count; index++)
        {
            dict.Add(list[index].Key, list[index].Value);
        }
    }

    /// <summary>
    /// Sorts the pairs by PositionInList, then clears the dictionary and re-adds them so insertion
    /// order follows position. List.Sort is not stable, so items with equal positions can come out
    /// in any order.
    /// </summary>
    private static void SortItemDictionaryByPosition(ref Dictionary<int, Item> dict)
    {
        List<KeyValuePair<int, Item>> list = dict.ToList();
        list.Sort((firstPair, nextPair) => firstPair.Value.PositionInList.CompareTo(nextPair.Value.PositionInList));
        dict.Clear();
        for (int index = 0; index < list.Count; index++)
        {
            dict.Add(list[index].Key, list[index].Value);
        }
    }

    /// <summary>
    /// Parses each child node with ItemParser. A repeated ID keeps the first item and ignores later
    /// ones. Items are stored whatever their ID, but GetItemByID finds them only when the ID falls
    /// in the range mapped to this dictionary.
    /// </summary>
    private void ReadItemList(Dictionary<int, Item> itemList, XmlNode listNode)
    {
        XmlNodeList childNodes = listNode.ChildNodes;
        foreach (XmlNode item in childNodes)
        {
            Item item2 = ItemParser.ParseItem(item);
            if (!itemList.ContainsKey(item2.ID))
            {
                itemList.Add(item2.ID, item2);
            }
        }
    }
}
