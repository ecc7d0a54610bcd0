/*
 * Serializable record of one item: price, currency, unlock data, a list of typed effects and
 * optional per-category payloads. Effect lookups use the first effect of a type, and
 * SetEffectValueForType keeps the first nonzero value as the original. Unlock flags the item as
 * new on its first unlock and tells ItemController.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Item
{
    public int PositionInList;

    public int ID;
    public string ItemName = string.Empty;
    public string IconName = string.Empty;
    public ItemCategory Category;
    public Currency Currency;
    public int Price;
    public int Amount;
    /// <summary>
    /// Scanned in order; with two effects of one type, only the first is read or written.
    /// </summary>
    public List<ItemEffect> ItemEffects = new List<ItemEffect>();
    public ItemState ItemState;
    public bool Locked = true;
    public GameEventType GameEventType;

    //Category Data
    public ToyItem ToyItem;
    public MedicineItem MedicineItem;
    public PotionItem PotionItem;
    public ClothItem ClothItem;
    public ColorItem ColorItem;
    public ScenaryItem ScenaryItem;

    //IsUnique
    public bool IsUnique;

    //isNewFlag
    public bool IsNew;

    public UnlockType UnlockType;
    public int UnlockId;
    public Currency UnlockCurrency;
    public int UnlockValue;


    #region Public Methods

    //GetEffectValueForType
    public int GetEffectValueForType(EffectType type)
    {
        foreach (ItemEffect itemEffect in ItemEffects)
        {
            if (type == itemEffect.EffectType)
            {
                return itemEffect.EffectValue;
            }
        }

        // Items without that effect report 0.
        return 0;
    }

    public Protection GetprotectionValues()
    {
        // Only sun, precipitation and freeze are filled; wind is not read here.
        Protection protectionValues = new Protection();

        protectionValues.Sun = GetEffectValueForType(EffectType.ProtectionSun);
        protectionValues.Precipitation = GetEffectValueForType(EffectType.ProtectionPrecipitation);
        protectionValues.Freeze = GetEffectValueForType(EffectType.ProtectionFreeze);

        return protectionValues;
    }

    //GetOrigialEffectValueForType
    public int GetOrigialEffectValueForType(EffectType type)
    {
        foreach (ItemEffect itemEffect in ItemEffects)
        {
            if (type == itemEffect.EffectType)
            {
                return itemEffect.OriginalEffectValue;
            }
        }

        return 0;
    }

    //SetEffectValueForType
    public void SetEffectValueForType(EffectType type, int newEffectValue)
    {
        // A type not in the list is not added, so the call does nothing.
        foreach (ItemEffect itemEffect in ItemEffects)
        {
            if (type == itemEffect.EffectType)
            {
                itemEffect.EffectValue = newEffectValue;

                // The first write, or any write while the original is still 0, also sets the
                // original value.
                if (itemEffect.OriginalEffectValue == 0)
                {
                    itemEffect.OriginalEffectValue = newEffectValue;
                }

                return;
            }
        }
    }

    //Unlock
    public void Unlock(bool setToNew = true)
    {
        // Only a locked item unlocked with setToNew becomes new and updates ItemController's
        // categories; unlocking again changes nothing.
        if (Locked && setToNew)
        {
            IsNew = true;
            ItemController.Instance.UpdateListOfCategoriesWithNewItems(Category);
        }

        Locked = false;
    }


    #endregion
}
