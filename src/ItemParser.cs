/*
 * Converts game items between Item objects and XML and builds placeholder items for customization
 * and upgrade slots. ParseItem walks an item node's children by element name and hands each nested
 * block to a matching private reader (potion, toy, medicine, cloth, scenary, color, effects).
 * After that loop it adjusts potion duration and food hunger values. WriteItemToXml emits the
 * shared fields in a fixed order and chooses one sub-writer from the item's Category. The readers
 * match children by name, so the written element order does not matter when reading, and no method
 * keeps state between calls.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System;

/// <summary>
/// Every method is static and builds new objects or XML nodes on each call, so calls can be made in
/// any order and repeated freely.
/// </summary>
public class ItemParser
{
    #region Fields

    // value of item effect is 1 for all items that are in EffectClassConfig
    // value of item effect is 3 for decorations, because they have 3 effects
    private static Dictionary<string, int> itemIDClassesHygiene = new Dictionary<string, int>
    {
        // default 
        { "Hygiene", 1 },
        // attribute id boundaries
        { "HygieneMinId", 1000 },
        { "HygieneMaxId", 1019 }
    };

    // value of item effect is 1 for all items that are in EffectClassConfig
    // value of item effect is 3 for decorations, because they have 3 effects
    private static Dictionary<string, int> itemIDClassesHunger = new Dictionary<string, int>
    {
        // default values
        { "Hunger", 1 },
        // attribute id boundaries
        { "HungerMinId", 2000 },
        { "HungerMaxId", 2019 }
    };

    // value of item effect is 1 for food and for minigames
    // value of item effect is 3 for toys 
    private static Dictionary<string, int> itemIDClassesFun = new Dictionary<string, int>
    {
        // default 
        { "Fun", 1 },
        // attribute id boundaries
        { "JoyMinId", 3000 },
        { "JoyMaxId", 3019 }
    };

    private static Dictionary<string, int> itemIDClassesEnergy = new Dictionary<string, int>
    {
        // default 
        { "Energy", 1 },
        // attribute id boundaries
        { "EnergyMinId", 4000 },
        { "EnergyMaxId", 4019 }
    };

    private static Dictionary<string, int> itemIDClassesInventory = new Dictionary<string, int>
    {
        // default 
        { "Inventory", 0 },
        // attribute id boundaries
        { "InventoryMinId", 10000 },
        { "InventoryMaxId", 10019 }
    };

    private static Dictionary<string, int> itemIDClassesPotion = new Dictionary<string, int>
    {
        // default 
        { "Potion", 0 },
        // attribute id boundaries
        { "PotionMinId", 6000 },
        { "PotionMaxId", 6019 }
    };

    private static Dictionary<string, int> itemIDClassesMedicine = new Dictionary<string, int>
    {
        // default 
        { "Medicine", 0 },
        // attribute id boundaries
        { "MedicineMinId", 7000 },
        { "MedicineMaxId", 7019 }
    };

    private static Dictionary<string, int> itemIDClassesStatUpgrade = new Dictionary<string, int>
    {
        // default 
        { "StatUpgrade", 0 },
        // attribute id boundaries
        { "StatMinId", 33000 },
        { "StatMaxId", 33019 }
    };

    private static Dictionary<string, int> itemIDClassesCustomize = new Dictionary<string, int>
    {
        // default 
        { "Customize", 0 },
        // attribute id boundaries
        { "CustomizeMinId", 11000 },
        { "CustomizeMaxId", 11019 }
    };

    #endregion

    #region Methods

    /// <summary>
    /// Return the default Big Shield
    /// </summary>
    /// <returns>the Default Item</returns>
    public static Item GetDefaultBigEnvItem()
    {
        // Each call creates a new ScenaryItem and Item, so a caller can change the returned
        // placeholder without affecting the next default it asks for.
        ScenaryItem scenary = new ScenaryItem
        {
            EnvironmentCustomizationSlotType = EnvironmentCustomizationSlotType.UniversalEnvironmentSlot,
            ScenaryItemName = "Placeholder_Big_Shield_Pref"
        };

        // Amount 1, an empty effect list and IsUnique true are shared by every default builder in
        // this class. Only ID, Category and the attached sub-item differ; here the ID is 22000
        // with BigEnvCustomization.
        Item item = new Item
        {
            ID = 22000,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.BigEnvCustomization,
            ScenaryItem = scenary,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Return the default Middle Shield
    /// </summary>
    /// <returns>the Default Item </returns>
    public static Item GetDefaultMiddleEnvItem()
    {
        ScenaryItem scenary = new ScenaryItem
        {
            EnvironmentCustomizationSlotType = EnvironmentCustomizationSlotType.UniversalEnvironmentSlot,
            ScenaryItemName = "Placeholder_Middle_Shield_Pref"
        };

        // Same shape as the big placeholder, with the slot still UniversalEnvironmentSlot, but
        // with ID 21000 and category MiddleEnvCustomization.
        Item item = new Item
        {
            ID = 21000,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.MiddleEnvCustomization,
            ScenaryItem = scenary,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Return the default Little Shield
    /// </summary>
    /// <returns>the Default </returns>
    public static Item GetDefaultLittleEnvItem()
    {
        ScenaryItem scenary = new ScenaryItem
        {
            EnvironmentCustomizationSlotType = EnvironmentCustomizationSlotType.UniversalEnvironmentSlot,
            ScenaryItemName = "Placeholder_Little_Shield_Pref"
        };

        // Same shape again, with ID 20000 and category LittleEnvCustomization.
        Item item = new Item
        {
            ID = 20000,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.LittleEnvCustomization,
            ScenaryItem = scenary,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Builds the hunger upgrade placeholder: a ScenaryItem named "Empty" in HungerUpgradeSlot,
    /// wrapped in a unique Item with ID 30001 and category HungerUpgrade.
    /// </summary>
    public static Item GetDefaultHungerUpgradeItem()
    {
        ScenaryItem scenary = new ScenaryItem
        {
            EnvironmentCustomizationSlotType = EnvironmentCustomizationSlotType.HungerUpgradeSlot,
            ScenaryItemName = "Empty"
        };

        Item item = new Item
        {
            ID = 30001,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.HungerUpgrade,
            ScenaryItem = scenary,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Hygiene counterpart of the hunger upgrade default: a ScenaryItem named "Empty" in
    /// HygieneUpgradeSlot, with ID 31001.
    /// </summary>
    public static Item GetDefaultHygieneUpgradeItem()
    {
        ScenaryItem scenary = new ScenaryItem
        {
            EnvironmentCustomizationSlotType = EnvironmentCustomizationSlotType.HygieneUpgradeSlot,
            ScenaryItemName = "Empty"
        };

        Item item = new Item
        {
            ID = 31001,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.HygieneUpgrade,
            ScenaryItem = scenary,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Fun counterpart of the upgrade defaults: a ScenaryItem named "Empty" in FunUpgradeSlot, with
    /// ID 32001.
    /// </summary>
    public static Item GetDefaultFunUpgradeItem()
    {
        ScenaryItem scenary = new ScenaryItem
        {
            EnvironmentCustomizationSlotType = EnvironmentCustomizationSlotType.FunUpgradeSlot,
            ScenaryItemName = "Empty"
        };

        Item item = new Item
        {
            ID = 32001,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.FunUpgrade,
            ScenaryItem = scenary,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Builds a Mesh cloth item with a single part named Pref_EmptyHat and ID 12000. The part gets
    /// no ItemSlot here, and ClothParts is not assigned before Add, so the part goes into whatever
    /// list ClothItem itself provides.
    /// </summary>
    public static Item GetDefaultHatItem()
    {
        ClothPart part = new ClothPart
        {
            ClothPartName = "Pref_EmptyHat"
        };

        ClothItem cloth = new ClothItem
        {
            ClothType = ClothType.Mesh
        };
        cloth.ClothParts.Add(part);

        Item item = new Item
        {
            ID = 12000,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.Hat,
            ClothItem = cloth,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Unlike the hat default, the part is given ItemSlot.Glasses, and ClothParts is assigned a new
    /// list before the part is added. The item carries ID 12500 and category Glasses.
    /// </summary>
    public static Item GetDefaultGlassesItem()
    {
        ClothPart part = new ClothPart
        {
            ClothPartName = "Pref_EmptyHat",
            ItemSlot = ItemSlot.Glasses
        };

        ClothItem cloth = new ClothItem
        {
            ClothType = ClothType.Mesh,
            ClothParts = new List<ClothPart>()
        };
        cloth.ClothParts.Add(part);

        Item item = new Item
        {
            ID = 12500,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.Glasses,
            ClothItem = cloth,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Builds two parts, Hip and Spine, that share the Pref_EmptyHat name, plus ClothName "None"
    /// and ID 14000. ClothType is not set here, so what WriteClothItem later emits for this item
    /// depends on ClothType's default value.
    /// </summary>
    public static Item GetDefaultSuitItem()
    {
        ClothPart part1 = new ClothPart
        {
            ClothPartName = "Pref_EmptyHat",
            ItemSlot = ItemSlot.Hip
        };

        ClothPart part2 = new ClothPart
        {
            ClothPartName = "Pref_EmptyHat",
            ItemSlot = ItemSlot.Spine
        };

        ClothItem cloth = new ClothItem
        {
            ClothName = "None",
            ClothParts = new List<ClothPart>()
        };
        cloth.ClothParts.Add(part1);
        cloth.ClothParts.Add(part2);

        Item item = new Item
        {
            ID = 14000,
            Amount = 1,
            ItemEffects = new List<ItemEffect>(),
            Category = ItemCategory.CustomizeSuits,
            ClothItem = cloth,
            IsUnique = true
        };

        return item;
    }

    /// <summary>
    /// Returns the Default Item for a Specific Category
    /// </summary>
    /// <param name="itemCategory"> Item Category: Hat, GlassesSlot, SuitSlot, Customize Color ect...</param>
    /// <returns> Default Item </returns>
    public static Item GetDefaulItem(ItemCategory itemCategory)
    {
        // Categories not listed below return this plain new Item instead of a placeholder.
        Item defaultItem = new Item();

        // Each Event category shares the placeholder of its non-event counterpart, so the result
        // keeps the non-event Category. For example, EventHat returns an item with Category Hat
        // and ID 12000. LittleEnvCustomization has no event case here, and categories such as Food
        // reach the end with the plain new Item.
        switch (itemCategory)
        {
            case ItemCategory.BigEnvCustomization:
            case ItemCategory.EventBigEnvCustomization:
                defaultItem = GetDefaultBigEnvItem();
                break;

            case ItemCategory.MiddleEnvCustomization:
            case ItemCategory.EventMiddleEnvCustomization:
                defaultItem = GetDefaultMiddleEnvItem();
                break;

            case ItemCategory.LittleEnvCustomization:
                defaultItem = GetDefaultLittleEnvItem();
                break;

            case ItemCategory.CustomizeSuits:
            case ItemCategory.EventSuit:
                defaultItem = GetDefaultSuitItem();
                break;

            case ItemCategory.Hat:
            case ItemCategory.EventHat:
                defaultItem = GetDefaultHatItem();
                break;

            case ItemCategory.Glasses:
            case ItemCategory.EventGlasses:
                defaultItem = GetDefaultGlassesItem();
                break;

            case ItemCategory.FunUpgrade:
                defaultItem = GetDefaultFunUpgradeItem();
                break;

            case ItemCategory.HygieneUpgrade:
                defaultItem = GetDefaultHygieneUpgradeItem();
                break;

            case ItemCategory.HungerUpgrade:
                defaultItem = GetDefaultHungerUpgradeItem();
                break;
        }

        return defaultItem;
    }

    /// <summary>
    /// Parses an item from xml node
    /// </summary>
    /// <param name="itemNode">XmlNode</param>
    /// <returns>Item</returns>
    public static Item ParseItem(XmlNode itemNode)
    {
        // Any field whose node is absent from the XML keeps the value Item gives it on
        // construction.
        Item item = new Item();
        XmlNodeList itemProperties = itemNode.ChildNodes;

        // Children are matched by element name in any order. A repeated name overwrites the
        // earlier value; a second Effects node replaces the whole effect list read from the first.
        foreach (XmlNode child in itemProperties)
        {
            switch (child.Name)
            {
                case "ID":
                    // int.Parse throws on empty or non-numeric text. Nothing here catches the
                    // exception, so one bad number aborts parsing of the whole item.
                    item.ID = int.Parse(child.InnerText);
                    break;

                case "NameKey":
                    item.ItemName = child.InnerText;
                    break;

                case "IconName":
                    item.IconName = child.InnerText;
                    break;

                case "Amount":
                    item.Amount = int.Parse(child.InnerText);
                    break;

                case "Currency":
                    // The two-argument Enum.Parse is case-sensitive and throws ArgumentException
                    // for an unknown name. It also accepts a numeric string, even one with no
                    // matching named member.
                    item.Currency = (Currency)Enum.Parse(typeof(Currency), child.InnerText);
                    break;

                case "Price":
                    item.Price = int.Parse(child.InnerText);
                    break;

                case "ItemState":
                    item.ItemState = (ItemState)Enum.Parse(typeof(ItemState), child.InnerText);
                    break;

                case "EventItem":
                    // The EventItem node fills GameEventType, and WriteItemToXml writes that field
                    // back under the same EventItem name.
                    item.GameEventType = (GameEventType)Enum.Parse(typeof(GameEventType), child.InnerText);
                    break;

                case "PositionInList":
                    item.PositionInList = int.Parse(child.InnerText);
                    break;

                case "Effects":
                    // Each Effects node starts a fresh list. Every child, whatever its element
                    // name, is handed to ReadItemEffect, so a child without Type or Value yields
                    // an effect holding ItemEffect's default values.
                    item.ItemEffects = new List<ItemEffect>();
                    XmlNodeList fedditems = child.ChildNodes;

                    foreach (XmlNode itemEffect in fedditems)
                    {
                        ItemEffect FoodedEffect = ReadItemEffect(itemEffect);
                        item.ItemEffects.Add(FoodedEffect);
                    }

                    break;

                case "ItemCategory":
                    item.Category = (ItemCategory)Enum.Parse(typeof(ItemCategory), child.InnerText);
                    break;

                case "Unique":
                    // bool.Parse ignores case and surrounding whitespace, so it accepts the "True"
                    // and "False" that bool.ToString writes in WriteItemToXml.
                    item.IsUnique = bool.Parse(child.InnerText);
                    break;

                case "Locked":
                    item.Locked = bool.Parse(child.InnerText);
                    break;

                case "ToyItem":
                    // The nested readers skip children they do not recognise without logging them,
                    // unlike the default branch of this switch.
                    item.ToyItem = ReadToyItem(child);
                    break;

                case "MedicineItem":
                    item.MedicineItem = ReadMedicineItem(child);
                    break;

                case "PotionItem":
                    item.PotionItem = ReadPotionItem(child);
                    break;

                case "ClothItem":
                    item.ClothItem = ReadClothItem(child);
                    break;

                case "ScenaryItem":
                    item.ScenaryItem = ReadScenaryItem(child);
                    break;

                case "ColorItem":
                    item.ColorItem = ReadBodyColorItem(child);
                    break;

                case "UnlockType":
                    item.UnlockType = (UnlockType)Enum.Parse(typeof(UnlockType), child.InnerText);
                    break;

                case "UnlockLevel":
                    // The UnlockLevel node fills UnlockId, and WriteItemToXml writes UnlockId back
                    // under the same UnlockLevel name, so the pair round-trips.
                    item.UnlockId = int.Parse(child.InnerText);
                    break;

                case "UnlockValue":
                    item.UnlockValue = int.Parse(child.InnerText);
                    break;

                case "UnlockCurrency":
                    item.UnlockCurrency = (Currency)Enum.Parse(typeof(Currency), child.InnerText);
                    break;

                default:
                    // An unrecognised child is only logged with its name and text; parsing carries
                    // on with the remaining nodes.
                    DebugController.LogWarning("Not used Node: " + child.Name + " " + child.InnerText);
                    break;
            }
        }

        // Potion Item Duration
        if (item.Category == ItemCategory.Potion)
        {
            // This pass runs after the loop, so it does not matter whether Effects comes before or
            // after PotionItem in the XML. It reads item.PotionItem and item.ItemEffects, so a
            // Potion entry is expected to have both nodes. The first Time effect overrides any
            // PotionDuration already read: PotionDuration 30 together with a Time effect of 60
            // leaves a duration of 60.
            foreach (ItemEffect itemEffec in item.ItemEffects)
            {
                if (itemEffec.EffectType == EffectType.Time)
                {
                    item.PotionItem.PotionEffectDuration = itemEffec.EffectValue;
                    // Only the first Time effect counts; any later Time effect in the list is
                    // ignored.
                    break;
                }
            }
        }

        // if it food item, dehardcode the hunger value
        if (item.Category == ItemCategory.Food)
        {
            // The Hunger value read from the XML is passed through
            // NeedController.CalcMinFoodValue, and the result replaces it. The stored effect
            // therefore holds the computed value rather than the raw number from the file.
            int hunger = item.GetEffectValueForType(EffectType.Hunger);
            item.SetEffectValueForType(EffectType.Hunger, NeedController.CalcMinFoodValue(hunger));

            // This check runs after the calculation, so a food entry with Amount 0 always ends
            // with a Hunger effect of 0, whatever CalcMinFoodValue returned.
            if (item.Amount == 0)
            {
                item.SetEffectValueForType(EffectType.Hunger, 0);
            }
        }

        return item;
    }

    /// <summary>
    /// Writes an item into an xml node
    /// </summary>
    /// <param name="writeItem">Item</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    public static XmlElement WriteItemToXml(Item writeItem, XmlDocument xmlDocument)
    {
        // The element is created by xmlDocument but not appended to it; the caller must place the
        // returned element in the tree.
        XmlElement itemElement = xmlDocument.CreateElement("Item");

        // Children are written in a fixed order. ParseItem matches them by name, so changing this
        // order does not affect reading.
        XmlElement itemName = xmlDocument.CreateElement("NameKey");
        itemName.InnerText = writeItem.ItemName;
        itemElement.AppendChild(itemName);

        XmlElement iconName = xmlDocument.CreateElement("IconName");
        iconName.InnerText = writeItem.IconName;
        itemElement.AppendChild(iconName);

        // ID
        XmlElement itemID = xmlDocument.CreateElement("ID");
        itemID.InnerText = writeItem.ID.ToString();
        itemElement.AppendChild(itemID);

        XmlElement itemState = xmlDocument.CreateElement("ItemState");
        itemState.InnerText = writeItem.ItemState.ToString();
        itemElement.AppendChild(itemState);

        XmlElement eventItem = xmlDocument.CreateElement("EventItem");
        // GameEventType is written under the EventItem name, which ParseItem maps back to the same
        // field.
        eventItem.InnerText = writeItem.GameEventType.ToString();
        itemElement.AppendChild(eventItem);

        XmlElement currency = xmlDocument.CreateElement("Currency");
        currency.InnerText = writeItem.Currency.ToString();
        itemElement.AppendChild(currency);

        XmlElement price = xmlDocument.CreateElement("Price");
        price.InnerText = writeItem.Price.ToString();
        itemElement.AppendChild(price);

        XmlElement amount = xmlDocument.CreateElement("Amount");
        amount.InnerText = writeItem.Amount.ToString();
        itemElement.AppendChild(amount);

        XmlElement position = xmlDocument.CreateElement("PositionInList");
        position.InnerText = writeItem.PositionInList.ToString();
        itemElement.AppendChild(position);

        // An Effects element is always written. An empty list gives an empty Effects element,
        // which ParseItem reads back as an empty list.
        itemElement.AppendChild(WriteItemEffects(writeItem.ItemEffects, xmlDocument));

        XmlElement itemCategory = xmlDocument.CreateElement("ItemCategory");
        itemCategory.InnerText = writeItem.Category.ToString();
        itemElement.AppendChild(itemCategory);

        // Only the listed categories get a nested element, and each Event category shares the
        // writer of its non-event counterpart. Any other category, such as Food, writes no nested
        // block, so reading it back leaves that sub-item at Item's default.
        switch (writeItem.Category)
        {
            case ItemCategory.Potion:
                itemElement.AppendChild(WritePotionItem(writeItem.PotionItem, xmlDocument));
                break;

            case ItemCategory.Toy:
            case ItemCategory.Minigame:
                // The category is passed on because WriteToyItem writes different fields for Toy
                // and for Minigame.
                itemElement.AppendChild(WriteToyItem(writeItem.ToyItem, writeItem.Category, xmlDocument));
                break;

            case ItemCategory.Medicine:
                itemElement.AppendChild(WriteMedicineItem(writeItem.MedicineItem, xmlDocument));
                break;

            case ItemCategory.Hat:
            case ItemCategory.Glasses:
            case ItemCategory.CustomizeSuits:
            case ItemCategory.EventHat:
            case ItemCategory.EventGlasses:
            case ItemCategory.EventSuit:
                itemElement.AppendChild(WriteClothItem(writeItem.ClothItem, xmlDocument));
                break;

            case ItemCategory.BigEnvCustomization:
            case ItemCategory.MiddleEnvCustomization:
            case ItemCategory.LittleEnvCustomization:
            case ItemCategory.ShelterCustomization:
            case ItemCategory.HungerUpgrade:
            case ItemCategory.HygieneUpgrade:
            case ItemCategory.FunUpgrade:
            case ItemCategory.EventMiddleEnvCustomization:
            case ItemCategory.EventBigEnvCustomization:
                itemElement.AppendChild(WriteScenaryItem(writeItem.ScenaryItem, xmlDocument));
                break;

            case ItemCategory.CustomizeColor:
            case ItemCategory.CustomizeEyeColor:
            case ItemCategory.EventBodyColor:
            case ItemCategory.EventEyeColor:
                // The category decides whether the color is written under EyeColor or SkinColor;
                // ReadBodyColorItem maps both names back into Color.
                itemElement.AppendChild(WriteColorItem(writeItem.ColorItem, writeItem.Category, xmlDocument));
                break;
        }

        // Bool-Fields
        XmlElement unique = xmlDocument.CreateElement("Unique");
        // bool.ToString writes "True" or "False", which bool.Parse in ParseItem accepts.
        unique.InnerText = writeItem.IsUnique.ToString();
        itemElement.AppendChild(unique);

        XmlElement locked = xmlDocument.CreateElement("Locked");
        locked.InnerText = writeItem.Locked.ToString();
        itemElement.AppendChild(locked);

        XmlElement unlockType = xmlDocument.CreateElement("UnlockType");
        unlockType.InnerText = writeItem.UnlockType.ToString();
        itemElement.AppendChild(unlockType);

        // UnlockId is stored under the UnlockLevel name, matching the case in ParseItem that reads
        // it.
        XmlElement unlockID = xmlDocument.CreateElement("UnlockLevel");
        unlockID.InnerText = writeItem.UnlockId.ToString();
        itemElement.AppendChild(unlockID);

        XmlElement unlockCurrency = xmlDocument.CreateElement("UnlockCurrency");
        unlockCurrency.InnerText = writeItem.UnlockCurrency.ToString();
        itemElement.AppendChild(unlockCurrency);

        XmlElement unlockValue = xmlDocument.CreateElement("UnlockValue");
        unlockValue.InnerText = writeItem.UnlockValue.ToString();
        itemElement.AppendChild(unlockValue);

        return itemElement;
    }

    /// <summary>
    /// Reads Potion-Item from an xml node
    /// </summary>
    /// <param name="potionNode">XmlNode</param>
    /// <returns>PotionItem</returns>
    private static PotionItem ReadPotionItem(XmlNode potionNode)
    {
        PotionItem potionItem = new PotionItem();
        XmlNodeList potionValues = potionNode.ChildNodes;

        // Children other than the three known names are ignored. The duration set here can still
        // be replaced by a Time effect in the pass at the end of ParseItem.
        foreach (XmlNode child in potionValues)
        {
            switch (child.Name)
            {
                case "PotionEffect":
                    potionItem.PotionEffect = (PotionEffect)Enum.Parse(typeof(PotionEffect), child.InnerText);
                    break;

                case "PotionDuration":
                    // The PotionDuration node fills PotionEffectDuration, the same field that
                    // WritePotionItem writes under that name.
                    potionItem.PotionEffectDuration = int.Parse(child.InnerText);
                    break;

                case "PotionValue":
                    potionItem.PotionValue = int.Parse(child.InnerText);
                    break;
            }
        }

        return potionItem;
    }

    /// <summary>
    /// Writes Potion-Item into an xml node
    /// </summary>
    /// <param name="potionItem">PotionItem</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    private static XmlElement WritePotionItem(PotionItem potionItem, XmlDocument xmlDocument)
    {
        // Writes the three fields that ReadPotionItem recognises, using the same element names, so
        // a potion item round-trips through the two methods.
        XmlElement itemElement = xmlDocument.CreateElement("PotionItem");

        XmlElement potionEffect = xmlDocument.CreateElement("PotionEffect");
        potionEffect.InnerText = potionItem.PotionEffect.ToString();
        itemElement.AppendChild(potionEffect);

        XmlElement potionDuration = xmlDocument.CreateElement("PotionDuration");
        potionDuration.InnerText = potionItem.PotionEffectDuration.ToString();
        itemElement.AppendChild(potionDuration);

        XmlElement potionValue = xmlDocument.CreateElement("PotionValue");
        potionValue.InnerText = potionItem.PotionValue.ToString();
        itemElement.AppendChild(potionValue);

        return itemElement;
    }

    /// <summary>
    /// Reads Scenary-Item from an xml node
    /// </summary>
    /// <param name="scenaryItemNode">XmlNode</param>
    /// <returns>ScebaryItem</returns>
    private static ScenaryItem ReadScenaryItem(XmlNode scenaryItemNode)
    {
        ScenaryItem item = new ScenaryItem();
        XmlNodeList itemProperties = scenaryItemNode.ChildNodes;

        // Only ScenaryItemName and EnvironmentSlotType are read; any other child is skipped.
        foreach (XmlNode child in itemProperties)
        {
            switch (child.Name)
            {
                case "ScenaryItemName":
                    item.ScenaryItemName = child.InnerText;
                    break;

                case "EnvironmentSlotType":
                    // The EnvironmentSlotType node fills EnvironmentCustomizationSlotType and is
                    // parsed with the same case-sensitive Enum.Parse as the other enums.
                    item.EnvironmentCustomizationSlotType = (EnvironmentCustomizationSlotType)Enum.Parse(typeof(EnvironmentCustomizationSlotType), child.InnerText);
                    break;
            }
        }

        return item;
    }

    /// <summary>
    /// Writes Scenary-Item into an xml node
    /// </summary>
    /// <param name="scenaryItem">ScenaryItem</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    private static XmlElement WriteScenaryItem(ScenaryItem scenaryItem, XmlDocument xmlDocument)
    {
        XmlElement itemElement = xmlDocument.CreateElement("ScenaryItem");

        XmlElement scenaryItemName = xmlDocument.CreateElement("ScenaryItemName");
        // The name is stored as inner text, and the slot type goes under EnvironmentSlotType, the
        // name that ReadScenaryItem expects.
        scenaryItemName.InnerText = scenaryItem.ScenaryItemName;
        itemElement.AppendChild(scenaryItemName);

        XmlElement environmentSlotType = xmlDocument.CreateElement("EnvironmentSlotType");
        environmentSlotType.InnerText = scenaryItem.EnvironmentCustomizationSlotType.ToString();
        itemElement.AppendChild(environmentSlotType);

        return itemElement;
    }

    /// <summary>
    /// Reads Cloth-Item from xmlNode
    /// </summary>
    /// <param name="clothNode">XmlNode</param>
    /// <returns>ClothItem</returns>
    private static ClothItem ReadClothItem(XmlNode clothNode)
    {
        ClothItem clothItem = new ClothItem();
        XmlNodeList itemClothChilds = clothNode.ChildNodes;

        foreach (XmlNode child in itemClothChilds)
        {
            switch (child.Name)
            {
                case "ClothType":
                    clothItem.ClothType = (ClothType)Enum.Parse(typeof(ClothType), child.InnerText);
                    break;

                case "ClothName":
                    clothItem.ClothName = child.InnerText;
                    break;

                case "ClothParts":
                    // Every child of ClothParts is read as a part whatever its element name. Parts
                    // are appended to the existing list, so two ClothParts nodes add both sets of
                    // parts.
                    foreach (XmlNode itemClothPart in child.ChildNodes)
                    {
                        clothItem.ClothParts.Add(ReadClothPart(itemClothPart));
                    }

                    // The flags are derived from the parts after reading, and WriteClothItem never
                    // writes them, so they are rebuilt on each read. The loop only ever sets flags
                    // to true. For example, parts with the Hat and Beard slots set HasHatPart and
                    // HasBeardPart, while HasGlassesPart keeps its default.
                    foreach (ClothPart clothPart in clothItem.ClothParts)
                    {
                        if (clothPart.ItemSlot == ItemSlot.Hat)
                        {
                            clothItem.HasHatPart = true;
                        }

                        if (clothPart.ItemSlot == ItemSlot.Glasses)
                        {
                            clothItem.HasGlassesPart = true;
                        }

                        if (clothPart.ItemSlot == ItemSlot.Beard)
                        {
                            clothItem.HasBeardPart = true;
                        }
                    }

                    break;
            }
        }

        return clothItem;
    }

    /// <summary>
    /// Writes Cloth-Item into an xml node
    /// </summary>
    /// <param name="clothItem">ClothItem</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    private static XmlElement WriteClothItem(ClothItem clothItem, XmlDocument xmlDocument)
    {
        XmlElement itemElement = xmlDocument.CreateElement("ClothItem");

        XmlElement clothType = xmlDocument.CreateElement("ClothType");
        clothType.InnerText = clothItem.ClothType.ToString();
        itemElement.AppendChild(clothType);

        // ClothName is saved only for Texture and TextureMesh. A Mesh item's name is therefore not
        // written, and reading it back leaves ClothName at its default.
        if (clothItem.ClothType == ClothType.Texture || clothItem.ClothType == ClothType.TextureMesh)
        {
            XmlElement clothName = xmlDocument.CreateElement("ClothName");
            clothName.InnerText = clothItem.ClothName;
            itemElement.AppendChild(clothName);
        }

        // Parts are saved only for Mesh and TextureMesh. A TextureMesh item writes both ClothName
        // and ClothParts.
        if (clothItem.ClothType == ClothType.Mesh || clothItem.ClothType == ClothType.TextureMesh)
        {
            // An empty part list writes no ClothParts element. Reading such an item back gives no
            // parts, and none of the three part flags is set.
            if (clothItem.ClothParts.Count > 0)
            {
                XmlElement clothParts = xmlDocument.CreateElement("ClothParts");

                foreach (ClothPart clothPart in clothItem.ClothParts)
                {
                    clothParts.AppendChild(WriteClothPart(clothPart, xmlDocument));
                }

                itemElement.AppendChild(clothParts);
            }
        }

        return itemElement;
    }

    /// <summary>
    /// Reads Cloth-Part from xml node
    /// </summary>
    /// <param name="clothPartNode">XmlNode</param>
    /// <returns>ClothPart</returns>
    private static ClothPart ReadClothPart(XmlNode clothPartNode)
    {
        ClothPart clothPart = new ClothPart();

        // Only ItemSlot and ClothPartName are read, matching the two elements that WriteClothPart
        // emits.
        foreach (XmlNode child in clothPartNode.ChildNodes)
        {
            switch (child.Name)
            {
                case "ItemSlot":
                    clothPart.ItemSlot = (ItemSlot)Enum.Parse(typeof(ItemSlot), child.InnerText);
                    break;

                case "ClothPartName":
                    clothPart.ClothPartName = child.InnerText;
                    break;
            }
        }

        return clothPart;
    }

    /// <summary>
    /// Writes ClothPart in a xmlNode
    /// </summary>
    /// <param name="clothPart">ClothPart</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    private static XmlElement WriteClothPart(ClothPart clothPart, XmlDocument xmlDocument)
    {
        XmlElement itemElement = xmlDocument.CreateElement("ClothPart");

        // The slot enum is written by name, so ReadClothPart can parse it back with Enum.Parse.
        XmlElement itemSlot = xmlDocument.CreateElement("ItemSlot");
        itemSlot.InnerText = clothPart.ItemSlot.ToString();
        itemElement.AppendChild(itemSlot);

        XmlElement clothName = xmlDocument.CreateElement("ClothPartName");
        clothName.InnerText = clothPart.ClothPartName;
        itemElement.AppendChild(clothName);

        return itemElement;
    }

    /// <summary>
    /// Reads Body-Color-Item from xm node
    /// </summary>
    /// <param name="bodyColorNode">XmlNode</param>
    /// <returns>ColorItem</returns>
    private static ColorItem ReadBodyColorItem(XmlNode bodyColorNode)
    {
        ColorItem colorItem = new ColorItem();

        XmlNodeList itemBodyColorChilds = bodyColorNode.ChildNodes;

        // EyeColor and SkinColor both fill Color. WriteColorItem emits only one of them, chosen by
        // category; if both appear in the XML, the later one wins.
        foreach (XmlNode child in itemBodyColorChilds)
        {
            switch (child.Name)
            {
                case "EyeColor":
                    // Attributes is null only for nodes that are not elements. If an element lacks
                    // one of the R, G, B or A attributes, the indexer returns null and the
                    // InnerText access throws.
                    if (child.Attributes != null)
                    {
                        // float.Parse uses the current culture, as does float.ToString in
                        // WriteColorAttritubes. The XML is therefore expected to be read under the
                        // same culture it was written with.
                        float r = float.Parse(child.Attributes["R"].InnerText);
                        float g = float.Parse(child.Attributes["G"].InnerText);
                        float b = float.Parse(child.Attributes["B"].InnerText);
                        float a = float.Parse(child.Attributes["A"].InnerText);

                        colorItem.Color = new Color(r, g, b, a);
                    }

                    break;

                case "BellyColor":
                    if (child.Attributes != null)
                    {
                        float r = float.Parse(child.Attributes["R"].InnerText);
                        float g = float.Parse(child.Attributes["G"].InnerText);
                        float b = float.Parse(child.Attributes["B"].InnerText);
                        float a = float.Parse(child.Attributes["A"].InnerText);

                        // BellyColor is its own field, written only for body-color categories
                        // whose IsMatCap is true.
                        colorItem.BellyColor = new Color(r, g, b, a);
                    }

                    break;

                case "SkinColor":
                    if (child.Attributes != null)
                    {
                        float r = float.Parse(child.Attributes["R"].InnerText);
                        float g = float.Parse(child.Attributes["G"].InnerText);
                        float b = float.Parse(child.Attributes["B"].InnerText);
                        float a = float.Parse(child.Attributes["A"].InnerText);

                        colorItem.Color = new Color(r, g, b, a);
                    }
                    break;

                case "IsMatCap":
                    // Boolean.Parse accepts the "True" or "False" that WriteColorItem writes for
                    // IsMatCap.
                    colorItem.IsMatCap = Boolean.Parse(child.InnerText);
                    break;

                case "MatCapTexture":
                    colorItem.MatCapTextureName = child.InnerText;
                    break;
            }
        }

        return colorItem;
    }

    /// <summary>
    /// Writes Body-Color-Item in an xmlNode.
    /// </summary>
    /// <param name="colorItem">ColorItem</param>
    /// <param name="category">ItemCategory</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    public static XmlElement WriteColorItem(ColorItem colorItem, ItemCategory category, XmlDocument xmlDocument)
    {
        // IsMatCap is always written first, for every category, including those that get no color
        // element.
        XmlElement itemElement = xmlDocument.CreateElement("ColorItem");

        // set MatCap
        XmlElement matCap = xmlDocument.CreateElement("IsMatCap");
        matCap.InnerText = colorItem.IsMatCap.ToString();
        itemElement.AppendChild(matCap);

        // write color
        switch (category)
        {
            case ItemCategory.CustomizeEyeColor:
            case ItemCategory.EventEyeColor:
                // Eye categories store only Color, under the EyeColor name; BellyColor and
                // MatCapTexture are not written for them.
                itemElement.AppendChild(WriteColorAttritubes(xmlDocument, colorItem.Color, "EyeColor"));

                break;

            case ItemCategory.CustomizeColor:
            case ItemCategory.EventBodyColor:
                // Body categories store Color under SkinColor. BellyColor and MatCapTexture follow
                // only when IsMatCap is true. When IsMatCap is false, neither is saved, and
                // reading back leaves both at ColorItem's defaults.
                itemElement.AppendChild(WriteColorAttritubes(xmlDocument, colorItem.Color, "SkinColor"));

                if (colorItem.IsMatCap == true)
                {
                    itemElement.AppendChild(WriteColorAttritubes(xmlDocument, colorItem.BellyColor, "BellyColor"));

                    // write material
                    XmlElement matCapTexture = xmlDocument.CreateElement("MatCapTexture");
                    matCapTexture.InnerText = colorItem.MatCapTextureName;
                    itemElement.AppendChild(matCapTexture);
                }

                break;

            // Any other category produces a ColorItem element that holds only IsMatCap.
            default:
                break;
        }

        return itemElement;
    }

    /// <summary>
    /// Writes the attributes of a single body color (which are the RGBA values) into an xml node
    /// </summary>
    /// <param name="xmlDocument"></param>
    /// <param name="color"></param>
    /// <returns></returns>
    private static XmlElement WriteColorAttritubes(XmlDocument xmlDocument, Color color, string name)
    {
        // The caller passes EyeColor, SkinColor or BellyColor as the name, matching the cases in
        // ReadBodyColorItem. The channels go into attributes rather than child elements, which is
        // why the reader looks them up through Attributes.
        XmlElement element = xmlDocument.CreateElement(name);

        XmlAttribute red = xmlDocument.CreateAttribute("R");
        // float.ToString uses the current culture, matching the float.Parse calls in
        // ReadBodyColorItem.
        red.Value = color.r.ToString();
        element.Attributes.Append(red);

        XmlAttribute green = xmlDocument.CreateAttribute("G");
        green.Value = color.g.ToString();
        element.Attributes.Append(green);

        XmlAttribute blue = xmlDocument.CreateAttribute("B");
        blue.Value = color.b.ToString();
        element.Attributes.Append(blue);
        
        XmlAttribute alpha = xmlDocument.CreateAttribute("A");
        alpha.Value = color.a.ToString();
        element.Attributes.Append(alpha);

        return element;
    }

    /// <summary>
    /// Reads Medicine-Item from an xml node
    /// </summary>
    /// <param name="natureNode">XmlNode</param>
    /// <returns>MedicineItem</returns>
    private static MedicineItem ReadMedicineItem(XmlNode natureNode)
    {
        MedicineItem natureItem = new MedicineItem();
        XmlNodeList natureChildren = natureNode.ChildNodes;

        foreach (XmlNode child in natureChildren)
        {
            // Only a Medicine child is read. Its text is parsed as an Illness name and stored in
            // the Medicine field.
            switch (child.Name)
            {
                case "Medicine":
                    natureItem.Medicine = (Illness)Enum.Parse(typeof(Illness), child.InnerText);
                    break;
            }
        }

        return natureItem;
    }

    /// <summary>
    /// Writes Medicine-Item into an xml node
    /// </summary>
    /// <param name="medicineItem">MedicineItem</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    private static XmlElement WriteMedicineItem(MedicineItem medicineItem, XmlDocument xmlDocument)
    {
        XmlElement itemElement = xmlDocument.CreateElement("MedicineItem");

        XmlElement medicine = xmlDocument.CreateElement("Medicine");
        // The Illness value is written by name under Medicine, the single child that
        // ReadMedicineItem expects.
        medicine.InnerText = medicineItem.Medicine.ToString();
        itemElement.AppendChild(medicine);

        return itemElement;
    }

    /// <summary>
    /// Reads Toy-Item from an xml node
    /// </summary>
    /// <param name="toyNode">XmlNode</param>
    /// <returns>Toy-Item</returns>
    private static ToyItem ReadToyItem(XmlNode toyNode)
    {
        ToyItem toyItem = new ToyItem();

        XmlNodeList toyChilds = toyNode.ChildNodes;

        // All six fields are accepted regardless of the item's category. Fields absent from the
        // node keep ToyItem's defaults; a Minigame entry, for example, keeps the default Fun and
        // duration values.
        foreach (XmlNode child in toyChilds)
        {
            switch (child.Name)
            {
                case "Type":
                    toyItem.Type = (global::Enums.ToyType)Enum.Parse(typeof(global::Enums.ToyType), child.InnerText);
                    break;

                case "MiniGame":
                    toyItem.MiniGame = (MiniGame)Enum.Parse(typeof(MiniGame), child.InnerText);
                    break;

                case "FunPerMinute":
                    // FunPerMinute and DurationInMinutes are parsed with the current culture,
                    // matching the float.ToString calls in WriteToyItem.
                    toyItem.FunPerMinute = float.Parse(child.InnerText);
                    break;

                case "DurationInMinutes":
                    toyItem.DurationInMinutes = float.Parse(child.InnerText);
                    break;

                case "SkipValue":
                    // SkipValue and Fun are integers, so a decimal value in these nodes makes
                    // int.Parse throw.
                    toyItem.SkipValue = int.Parse(child.InnerText);
                    break;

                case "Fun":
                    toyItem.Fun = int.Parse(child.InnerText);
                    break;
            }
        }

        return toyItem;
    }

    /// <summary>
    /// Writes Toy-Item into an xml node
    /// </summary>
    /// <param name="toyItem">ToyItem</param>
    /// <param name="category">ItemCategory</param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    private static XmlElement WriteToyItem(ToyItem toyItem, ItemCategory category, XmlDocument xmlDocument)
    {
        XmlElement itemElement = xmlDocument.CreateElement("ToyItem");

        // Minigame writes only MiniGame. Toy writes Type, Fun, FunPerMinute, DurationInMinutes and
        // SkipValue, but not MiniGame. Any other category yields an empty ToyItem element,
        // although WriteItemToXml passes only Toy or Minigame.
        switch (category)
        {
            case ItemCategory.Minigame:
                XmlElement minigame = xmlDocument.CreateElement("MiniGame");
                minigame.InnerText = toyItem.MiniGame.ToString();
                itemElement.AppendChild(minigame);

                break;

            case ItemCategory.Toy:
                XmlElement type = xmlDocument.CreateElement("Type");
                type.InnerText = toyItem.Type.ToString();
                itemElement.AppendChild(type);

                XmlElement fun = xmlDocument.CreateElement("Fun");
                fun.InnerText = toyItem.Fun.ToString();
                itemElement.AppendChild(fun);

                XmlElement funPerMinute = xmlDocument.CreateElement("FunPerMinute");
                funPerMinute.InnerText = toyItem.FunPerMinute.ToString();
                itemElement.AppendChild(funPerMinute);

                XmlElement durationInMinutes = xmlDocument.CreateElement("DurationInMinutes");
                durationInMinutes.InnerText = toyItem.DurationInMinutes.ToString();
                itemElement.AppendChild(durationInMinutes);

                XmlElement skipValue = xmlDocument.CreateElement("SkipValue");
                skipValue.InnerText = toyItem.SkipValue.ToString();
                itemElement.AppendChild(skipValue);

                break;
        }

        return itemElement;
    }

    /// <summary>
    /// Reads ItemEffect from xml node
    /// </summary>
    /// <param name="effectNode">XmlNode</param>
    /// <returns>ItemEffect</returns>
    private static ItemEffect ReadItemEffect(XmlNode effectNode)
    {
        ItemEffect itemEffect = new ItemEffect();
        XmlNodeList itemEffects = effectNode.ChildNodes;

        // Only Type and Value are read. A missing Value leaves the effect's value at its default,
        // and for a Food item that default then goes through the hunger calculation in ParseItem.
        foreach (XmlNode effect in itemEffects)
        {
            switch (effect.Name)
            {
                case "Type":
                    itemEffect.EffectType = (EffectType)Enum.Parse(typeof(EffectType), effect.InnerText);
                    break;

                case "Value":
                    // The effect value is an integer, so the potion duration and hunger amounts
                    // derived from it in ParseItem are whole numbers too.
                    itemEffect.EffectValue = int.Parse(effect.InnerText);
                    break;
            }
        }

        return itemEffect;
    }

    /// <summary>
    /// Writes List<ItemEffect> in XmlNode
    /// </summary>
    /// <param name="itemEffects">List<ItemEffect></param>
    /// <param name="xmlDocument">XmlDocument</param>
    /// <returns>XmlElement</returns>
    private static XmlElement WriteItemEffects(List<ItemEffect> itemEffects, XmlDocument xmlDocument)
    {
        XmlElement effectsElement = xmlDocument.CreateElement("Effects");

        // One Effect element is written per list entry, in list order, and ParseItem reads them
        // back in the same order. That order matters because the potion pass takes the first Time
        // effect it finds.
        foreach (ItemEffect itemEffect in itemEffects)
        {
            XmlElement effectElement = xmlDocument.CreateElement("Effect");

            XmlElement type = xmlDocument.CreateElement("Type");
            type.InnerText = itemEffect.EffectType.ToString();
            effectElement.AppendChild(type);

            XmlElement value = xmlDocument.CreateElement("Value");
            value.InnerText = itemEffect.EffectValue.ToString();
            effectElement.AppendChild(value);

            // Each Effect element holds a Type and a Value child, the two names ReadItemEffect
            // recognises.
            effectsElement.AppendChild(effectElement);
        }

        return effectsElement;
    }
    #endregion
}
