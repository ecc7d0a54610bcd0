/*
 * Holds one item price override of a promotion: item ID, price and currency. Entries come from
 * server JSON or are copied from existing Item objects for local promotions. PromotionController
 * hands each entry to ItemController.ChangeItemPriceForPromotion.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PromotionItem
{
    public int Id;
    public int Price;
    public Currency Currency;

    public static PromotionItem ParsePromotionItem(JSONObject jsonPromoItem)
    {
        if (jsonPromoItem == null)
            return null;

        PromotionItem item = new PromotionItem();

        JSONObject fieldId = jsonPromoItem.GetField("id");
        JSONObject fieldPrice = jsonPromoItem.GetField("price");
        JSONObject fieldCurrency = jsonPromoItem.GetField("currency");

        // Only the ID is required. A missing price or currency keeps its default, while an unknown
        // currency name rejects the item, and ParsePromotion then skips it.
        if (fieldId != null)
            item.Id = (int)fieldId.n;
        else
            return null;

        if (fieldPrice != null)
            item.Price = (int)fieldPrice.n;

        if (fieldCurrency != null)
        {
            try
            {                
                item.Currency = (Currency)System.Enum.Parse(typeof(Currency), fieldCurrency.str);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        return item;
    }

    /// <summary>
    /// Copies each Item's ID, currency and price into a new entry, keeping the input order.
    /// </summary>
    public static List<PromotionItem> ConvertItemsToPromotionItems(List<Item> items)
    {
        List<PromotionItem> promoItems = new List<PromotionItem>();

        foreach(Item i in items)
        {
            PromotionItem pItem = new PromotionItem();
            pItem.Id = i.ID;
            pItem.Currency = i.Currency;
            pItem.Price = i.Price;
            promoItems.Add(pItem);
        }

        return promoItems;
    }
}
