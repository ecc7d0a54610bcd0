/*
 * Holds one feedback-bubble candidate (priority, category and icon name) and, because it inherits
 * the comparer, can also order such entries by priority.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Feedback bubble entry with a priority, an item category and an item name.
/// </summary>
public class BubbleFeedbackItem : BubbleFeedbackItemComparer
{
    int itemPriority;
    ItemCategory itemCategory;
    string itemStringName;

    /// <summary>
    /// The empty constructor leaves priority 0, the default category value and a null name until
    /// the properties are set.
    /// </summary>
    public BubbleFeedbackItem()
    {
    }

    public BubbleFeedbackItem(int priority, ItemCategory category, string name)
    {
        itemPriority = priority;
        itemCategory = category;
        itemStringName = name;
    }

    public int BubbleItemPriority {
        get {
            return itemPriority;
        }
        set {
            itemPriority = value;
        }
    }

    public ItemCategory BubbleItemCategory {
        get {
            return itemCategory;
        }
        set {
            itemCategory = value;
        }
    }
    public string BubbleItemStringName {
        get {
            return itemStringName;
        }
        set {
            itemStringName = value;
        }
    }
}
    
public class BubbleFeedbackItemComparer : IComparer<BubbleFeedbackItem> {

    public int Compare(BubbleFeedbackItem item1, BubbleFeedbackItem item2)
    {
        // Orders by ascending priority: for priorities 3 and 1 the result is positive, so the
        // priority-1 item sorts first. Both arguments must be non-null.
        return item1.BubbleItemPriority.CompareTo(item2.BubbleItemPriority);
    }

}
