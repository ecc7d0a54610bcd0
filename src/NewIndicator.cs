/*
 * Shows or hides ChildObjects depending on whether ItemController lists any of CurrentCategories
 * as having new items. Only an instance with MainCategory set listens to OnItemStateChanged. Every
 * instance rechecks when enabled and when SetCategory replaces its list. All checks end in
 * SetNewIndicator, which reads ItemController.Instance and toggles each child.
 */
using UnityEngine;

public class NewIndicator : MonoBehaviour {

    public ItemCategory[] CurrentCategories;
    public Transform[] ChildObjects;
    public bool MainCategory = false;

    private ItemCategory categoryToCheck;

    void Awake () {
        // Hides the children at start during the tutorial.
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            SetVisibility(false);

        // Only main-category indicators subscribe; removing an unsubscribed handler in OnDestroy
        // does nothing.
        if (MainCategory)
            ItemController.OnItemStateChanged += CheckCategories;
	}

    void OnDestroy()
    {
        ItemController.OnItemStateChanged -= CheckCategories;
    }

    void OnEnable()
    {
        CheckCategories();
    }
	
    void CheckCategories(ItemCategory itemCategory)
    {
        // An empty list never changes visibility.
        if (CurrentCategories.Length == 0)
            return;

        bool categoryInList = false;
        categoryToCheck = itemCategory;
        // ItemCategory.All matches any indicator. Otherwise the changed category must appear in
        // the list, so with {A, B} a change to C does nothing.
        if (itemCategory == ItemCategory.All)
        {
            categoryInList = true;
        }
        else
        {
            for (int i = 0; i < CurrentCategories.Length; i++)
            {
                if (CurrentCategories[i] == itemCategory)
                {
                    categoryInList = true;
                    break;
                }

                categoryInList = false;
            }
        }

        if (!categoryInList)
            return;

        SetNewIndicator();
    }

    public void SetCategory(ItemCategory itemCategory)
    {
        // Replaces the whole list with the single category and refreshes at once.
        CurrentCategories = new ItemCategory[1];
        CurrentCategories[0] = itemCategory;
        CheckCategories();
    }

    public void CheckCategories()
    {
        if (CurrentCategories.Length == 0)
            return;

        SetNewIndicator();
    }

    void SetNewIndicator ()
    {
        if (FirstThreeMinutesController.Instance.IsInTutorial())
            SetVisibility(false);

        // Visibility follows the lookup, so the children show when at least one listed category
        // has new items.
        if (IsAnyItemOfSelectedCategoryNew())
        {
            SetVisibility(true);
        }
        else {
            SetVisibility(false);
        }
    }

    bool IsAnyItemOfSelectedCategoryNew()
    {
        for (int i = 0; i < CurrentCategories.Length; i++)
        {
            // Returns at the first category with new items.
            if (ItemController.Instance.IsCategoryInListOfCategoriesWithNewItems(CurrentCategories[i]))
            {
                return true;
            }
        }

        return false;
    }

    void SetVisibility(bool activate)
    {
        // A null array is skipped, as are null or destroyed entries through Unity's object truth
        // test.
        if (ChildObjects == null)
            return;

        for (int i = 0; i < ChildObjects.Length; i++)
        {
            if (ChildObjects[i])
            {
                ChildObjects[i].gameObject.SetActive(activate);
            }
        }
    }
}
