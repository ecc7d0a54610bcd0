/*
 * Builds and drives the scrolling item carousel for one item category and reports the centered
 * item to listeners. InitInventory clears the grid and creates one prefab child per listed item,
 * twice each when there are fewer than six. It picks the child to center, then over the next
 * frames sorts, wraps and centers. When centering settles, OnCenterCallback makes the centered
 * child the selection, and InitSelectedItem raises OnItemSelected with reInit false;
 * ReInitActualItem and unlocking raise it with true. actualItem and inventoryItem carry the
 * current selection between these callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// reInitItem is true when an item already shown is being refreshed rather than newly selected.
    /// </summary>
    public delegate void OnItemSelectedHandler(Item item, bool reInitItem);
    public static event OnItemSelectedHandler OnItemSelected;

    /// <summary>
    /// Assigned in Awake; a later instance overwrites it.
    /// </summary>
    public static Inventory Instance;

    public UIPanel InventoryScrollPanel;
    public UIScrollView ScrollView;
    public UIGrid InventoryItems;
    public UIWrapContent WrapContent;
    public UICenterOnChild CenterOnChild;

    public Item ActualItem
    {
        get { return actualItem; }
        private set { actualItem = value; }
    }
    public GameObject InventoryItemPrefab;

    public GameObject CurrentCustomizedItem;

    /// <summary>
    /// Component of the child centered last; null when the centered object has none.
    /// </summary>
    private InventoryItem inventoryItem;
    /// <summary>
    /// Backing field of ActualItem; InitInventory sets it to null until something is selected.
    /// </summary>
    private Item actualItem;

    private ItemCategory currentItemCategory;
    /// <summary>
    /// Child to center after wrapping: the first created child unless a later one matches the
    /// requested ID.
    /// </summary>
    private GameObject objectToCenter;

    /// <summary>
    /// Item promotion read by each InitInventory; it decides whether event items with none owned
    /// are listed.
    /// </summary>
    private Promotion itemPromotion;

    // Use this for initialization
    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        // The NGUI callbacks are subscribed only while enabled.
        CenterOnChild.onCenter += OnCenterCallback;
        ScrollView.onStoppedMoving += OnStopScrollView;
        ScrollView.onDragStarted += OnStartDragScrollView;
    }

    private void OnDisable()
    {
        CenterOnChild.onCenter -= OnCenterCallback;
        ScrollView.onStoppedMoving -= OnStopScrollView;
        ScrollView.onDragStarted -= OnStartDragScrollView;
    }

    public GameObject GetCurrentCustomizationObject()
    {
        return CurrentCustomizedItem;
    }

    public void MoveItemToFrog()
    {
        // Nothing has been centered yet, or the centered object had no InventoryItem.
        if (inventoryItem == null)
        {
            return;
        }

        inventoryItem.MoveItemToFrog();
    }

    private void OnStopScrollView()
    {
        if (inventoryItem == null)
        {
            return;
        }
        // Started by name as a string coroutine; it punches the centered item's icon each time
        // scrolling stops.
        StartCoroutine("PlaySelectedItemScaleAnimation", inventoryItem.ItemIcon.gameObject);
    }

    private void OnStartDragScrollView()
    {
        FingerAnimationController.Instance.RemoveFingerAnimation();
    }

    private void OnCenterCallback(GameObject centeredObject)
    {
        // Kept even when null, so MoveItemToFrog and the scroll-stop handler then do nothing.
        inventoryItem = centeredObject.GetComponent<InventoryItem>();
        if (inventoryItem == null)
        {
            return;
        }

        Item item = inventoryItem.GetInventoryItem();
        if (item == null)
        {
            return;
        }

        if (actualItem != null)
        {
            // Centering the item that is already selected does nothing.
            if (actualItem.ID == item.ID)
            {
                return;
            }
            else
            {
                // Moving to another item of the same category first refreshes the previous item,
                // which raises OnItemSelected with reInit true for it.
                if (actualItem.Category == item.Category)
                {
                    ReInitActualItem();
                }
            }
        }

        InitSelectedItem(item);

        inventoryItem.HideRibbonInfos(true);
    }

    private IEnumerator PlaySelectedItemScaleAnimation(GameObject go)
    {
        // Stops any running tween and resets the scale so repeated punches do not add up.
        iTween.Stop(go);
        go.transform.localScale = Vector3.one;

        float tweenTime = 1f;
        if (go)
        {
            iTween.Stop(go);
            // Waits one frame after stopping, punches x and y by 0.7 for one second, then stops
            // whatever remains.
            yield return new WaitForEndOfFrame();
            iTween.PunchScale(go, iTween.Hash("amount", new Vector3(0.7f, 0.7f, 1f), "time", tweenTime));
        }
        yield return new WaitForSeconds(tweenTime);
        if (go)
        {
            iTween.Stop(go);
        }
    }

    public void ReInitActualItem()
    {
        if (actualItem == null)
        {
            return;
        }

        // Redraws the previous item's child, then notifies listeners with reInit true;
        // CategoryIndicator returns early on that flag.
        UpdateInventoryItem(actualItem);
        if (OnItemSelected != null)
        {
            OnItemSelected.Invoke(actualItem, true);
        }
    }

    public void InitSelectedItem(Item item, bool unlockItem = false)
    {
        // Selection is ignored while the menu is closed.
        if (MenuAnimationHandler.Instance.MenuState == MenuAnimationHandler.MenuStates.Closed)
        {
            return;
        }

        // Selecting the same item again is skipped, except in the frog, level and shelter
        // customization menus and the food menu, where it is announced again.
        if (actualItem != null && actualItem.ID == item.ID && MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.FrogCustomizationInventoryOpen && MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.LevelCustomizationInventoryOpen && MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.FoodInventoryOpen && MenuAnimationHandler.Instance.MenuState != MenuAnimationHandler.MenuStates.ShelterInventoryOpen)
        {
            return;
        }

        // Listeners run before actualItem changes, so during the event actualItem still holds the
        // previous selection.
        if (OnItemSelected != null)
        {
            OnItemSelected.Invoke(item, false);
        }

        // A new item loses its flag once selected; its category's new-item list and its child are
        // refreshed, with unlockItem passed through.
        if (item.IsNew)
        {
            item.IsNew = false;
            ItemController.Instance.UpdateListOfCategoriesWithNewItems(item.Category);
            UpdateInventoryItem(item, unlockItem);
        }

        actualItem = item;
    }

    public void InitInventory(ItemCategory itemCategory, int id = -1, bool recenterInventory = false, bool fromTaskGoToOrLevelUpButton = false)
    {
        // Clearing the selection makes the first centered item of the rebuilt list count as a new
        // selection rather than a repeat.
        actualItem = null;
        currentItemCategory = itemCategory;

        SpringPanel springPanelComponent = InventoryScrollPanel.gameObject.GetComponent<SpringPanel>();
        // Disabling an active SpringPanel halts a running scroll spring before the children are
        // replaced.
        if (springPanelComponent != null && springPanelComponent.enabled == true)
        {
            springPanelComponent.enabled = false;
        }

        // Also clears objectToCenter, which CreateInventoryItem needs to be null in order to take
        // its first child as the default.
        CleanInventory();

        CurrentCustomizedItem = null;

        currentItemCategory = itemCategory;
        Dictionary<int, Item> itemDictionary = ItemController.Instance.GetItemListByCategory(itemCategory);
        // With no dictionary the grid stays empty and nothing is centered.
        if (itemDictionary == null)
        {
            DebugController.LogWarning("Dictionary of " + itemCategory + " is null");
            return;
        }

        // Read before any items are created, because CreateInventoryItem checks it.
        itemPromotion = PromotionController.Instance.GetPromotionOfType(PromotionType.Items);

        // if there isn't a ID that refers to an object in the inventory
        if (id == -1)
        {
            // Without an explicit ID, center on the active wish's item if it belongs to this
            // category, otherwise on the item currently applied for it.
            if (WishController.Instance != null && WishController.Instance.HasActiveWish && WishController.Instance.WishItemCategory == itemCategory)
            {
                id = WishController.Instance.WishItemId;
            }
            else
            {
                switch (itemCategory)
                {
                    case ItemCategory.MiddleEnvCustomization:
                    case ItemCategory.BigEnvCustomization:
                        id = EnvironmentCustomizationController.Instance.GetCurrentEnvCustomizationID();
                        break;
                    case ItemCategory.ShelterCustomization:
                        id = EnvironmentCustomizationController.Instance.GetCurrentShelterCustomizationID();
                        break;
                    default:
                        // Only the out id from HasCustomizationOn is taken here.
                        ItemController.Instance.HasCustomizationOn(itemCategory, out id);
                        break;
                }
            }
        }

        // During the tutorial one fixed item is offered per checkpoint and scrolling is disabled;
        // at some checkpoints the first child's collider is removed, and the remaining checkpoints
        // leave the grid empty.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
        {
            if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 2)
            {
                CreateInventoryItem(ItemController.Instance.GetItemByID(10001), 10001, false);
            }
            else if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 3)
            {
                CreateInventoryItem(ItemController.Instance.GetItemByID(11001), 11001, false);
            }
            else if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 5)
            {
                CreateInventoryItem(ItemController.Instance.GetItemByID(18001), 18001, false);
                FirstThreeMinutesGuiController.Instance.DestroyColliderOfFirstChildOfInventoryItems();
            }
            else if (FirstThreeMinutesController.Instance.CurrentCheckPoint == 8)
            {
                if (itemCategory == ItemCategory.CustomizeSuits)
                {
                    CreateInventoryItem(ItemController.Instance.GetItemByID(14003), 14003, false);
                    FirstThreeMinutesGuiController.Instance.DestroyColliderOfFirstChildOfInventoryItems();
                }
                if (itemCategory == ItemCategory.Medicine)
                {
                    CreateInventoryItem(ItemController.Instance.GetItemByID(11202), 11202, false);
                    FirstThreeMinutesGuiController.Instance.DestroyColliderOfFirstChildOfInventoryItems();
                }
            }

            ScrollView.enabled = false;
        }
        else
        {
            // With fewer than six items each item is created twice, duplicates first; their "d"
            // prefix keeps them apart from the numbered originals when sorted.
            if (itemDictionary.Values.Count < 6)
            {
                foreach (Item item in itemDictionary.Values)
                {
                    CreateInventoryItem(item, id, true);
                }
            }

            // Originals are created after the duplicates, so a matching original replaces a
            // matching duplicate as the center target.
            foreach (Item item in itemDictionary.Values)
            {
                CreateInventoryItem(item, id);
            }

            ScrollView.enabled = true;
        }

        // Falls back to the first grid child when no created item claimed the center.
        if (objectToCenter == null && InventoryItems.transform.childCount > 0)
        {
            objectToCenter = InventoryItems.GetChild(0).gameObject;
        }

        WrapContent.cullContent = true;
        StartCoroutine(StartWrapContent());
    }

    private IEnumerator StartWrapContent()
    {
        yield return new WaitForEndOfFrame();
        // Sorting by name applies the zero-padded PositionInList order set in CreateInventoryItem.
        WrapContent.SortAlphabetically();
        yield return new WaitForEndOfFrame();
        // Each step runs at the end of a later frame, in order: sort, position the children, then
        // center.
        WrapContent.WrapContent();
        yield return new WaitForEndOfFrame();
        if (objectToCenter != null)
        {
            // CenterOn leads to CenterOnChild.onCenter and so to OnCenterCallback, which selects
            // this item.
            CenterOnChild.CenterOn(objectToCenter.transform);
        }
    }

    public void UpdateInventoryItem(Item item, bool unlockItem = false)
    {
        InventoryItem[] items = InventoryItems.GetComponentsInChildren<InventoryItem>();
        foreach (InventoryItem inventoryItem in items)
        {
            // Every child with this ID is re-initialized, a duplicate included; with unlockItem
            // each match also raises OnItemSelected with reInit true.
            if (inventoryItem.GetInventoryItem().ID == item.ID)
            {
                inventoryItem.InitInventoryItem(item);
                if (unlockItem)
                {
                    inventoryItem.ReInitInventoryItemAfterUnlock();
                    if (OnItemSelected != null)
                    {
                        OnItemSelected.Invoke(item, true);
                    }
                }
            }
        }
    }

    public void ReInitInventoryItemAfterBuyAndUse(Item item)
    {
        InventoryItem[] items = InventoryItems.GetComponentsInChildren<InventoryItem>();
        foreach (InventoryItem inventoryItem in items)
        {
            // Same matching as UpdateInventoryItem, but passes true as the second argument and
            // raises no event.
            if (inventoryItem.GetInventoryItem().ID == item.ID)
            {
                inventoryItem.InitInventoryItem(item, true);
            }
        }
    }

    public int GetActualCustomizedItemID(ItemCategory itemCategory)
    {
        // Event variants share the getter of their regular category; any category not listed
        // returns -1, the same "no ID" value InitInventory uses.
        switch (itemCategory)
        {
            case ItemCategory.CustomizeSuits:
            case ItemCategory.EventSuit:
                return ItemController.Instance.GetCurrentCustomizationSuitID();

            case ItemCategory.CustomizeEyeColor:
                return ItemController.Instance.GetCurrentCustomizationEyeColorID();

            case ItemCategory.CustomizeColor:
                return ItemController.Instance.GetCurrentCustomizationColorID();

            case ItemCategory.Hat:
            case ItemCategory.EventHat:
                return ItemController.Instance.GetCurrentCustomizationHatID();

            case ItemCategory.Glasses:
            case ItemCategory.EventGlasses:
                return ItemController.Instance.GetCurrentCustomizationGlassesID();

            case ItemCategory.LittleEnvCustomization:
            case ItemCategory.MiddleEnvCustomization:
            case ItemCategory.BigEnvCustomization:
            case ItemCategory.EventMiddleEnvCustomization:
            case ItemCategory.EventBigEnvCustomization:
                return EnvironmentCustomizationController.Instance.GetCurrentEnvCustomizationID();

            case ItemCategory.ShelterCustomization:
                return EnvironmentCustomizationController.Instance.GetCurrentShelterCustomizationID();
        }
        return -1;
    }

    private void CreateInventoryItem(Item item, int centerID, bool duplicate = false)
    {
        // Event items with none owned are listed only while the item promotion's key is that
        // event; with no promotion they are hidden.
        if (item.GameEventType != GameEventType.None && item.Amount <= 0)
        {
            if (itemPromotion != null)
            {
                if (itemPromotion.PromotionKey != item.GameEventType)
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }

        if (item.Category == ItemCategory.Potion)
        {
            // Age-changing potions are hidden while LevelController reports an evolution in
            // progress.
            switch (item.PotionItem.PotionEffect)
            {
                case PotionEffect.Adult:
                case PotionEffect.Knirps:
                case PotionEffect.Baby:
                    if (LevelController.Instance.InEvolution())
                    {
                        return;
                    }
                    break;
            }
        }

        GameObject go = NGUITools.AddChild(InventoryItems.gameObject, InventoryItemPrefab);
        // Positions below 10 get a leading zero so the alphabetical sort follows the numbers: 5
        // becomes "05" and sorts before "12".
        if (item.PositionInList < 10)
        {
            go.name = "0" + item.PositionInList;
        }
        else
        {
            go.name = string.Empty + item.PositionInList;
        }

        if (duplicate)
        {
            go.name = "d" + go.name;
        }

        // The first created child is the default center target; any later child with a matching ID
        // overrides it, so the last match wins.
        if (objectToCenter == null)
        {
            objectToCenter = go;
        }

        if (item.ID == centerID)
        {
            objectToCenter = go;
        }

        InventoryItem inventoryItemComponent = go.GetComponent<InventoryItem>();
        inventoryItemComponent.InitInventoryItem(item);
    }

    public void CleanInventory()
    {
        objectToCenter = null;
        Helpers.ClearSlot(InventoryItems.gameObject);
    }

    public void SetSelectedItem(Item item, bool unlockItem = false)
    {
        InitSelectedItem(item, unlockItem);
    }

    public ItemCategory GetCurrentItemCategory()
    {
        return currentItemCategory;
    }
}
