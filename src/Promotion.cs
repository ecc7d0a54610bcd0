/*
 * Models one promotion: its time window, type, and either item price overrides or a payout
 * multiplier. ParsePromotion builds one from server JSON and returns null when a required field is
 * missing or unparsable, or when the state rules reject it. CreateLocalPromotion builds a
 * client-side promotion for a supported GameEventType. PromotionIsInTime both answers whether the
 * window holds now and overwrites PromotionState to match.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Promotion
{
	public GameEventType PromotionKey;
    public DateTime DateTimeStart;
    public DateTime DateTimeEnd;
    public PromotionType PromotionType;
    public PromotionState PromotionState;
    public List<PromotionItem> PromotionItems;
    /// <summary>
    /// A multiplier, filled by parsing only for Karma and Coins promotions; other types keep 0.
    /// </summary>
    public float PayoutValue;
    public int SavePercentage;

    public int GetPayoutPercentage()
    {
       // The cast truncates toward zero: 1.25 gives (0.25 × 100) = 25.
       return (int)((PayoutValue-1) * 100);
    }

    public bool PromotionIsInTime()
    {
        // Both bounds are inclusive. Every call also rewrites PromotionState, so merely querying
        // changes the object.
        if (DateTime.Now.Subtract(DateTimeStart).TotalSeconds >= 0 && DateTimeEnd.Subtract(DateTime.Now).TotalSeconds >= 0)
        {
            PromotionState = PromotionState.Active;
            return true;
        }
        PromotionState = PromotionState.Deactivated;
        return false;
    }

    public static Promotion ParsePromotion(JSONObject jsonPromotion)
    {
        if(jsonPromotion == null)
            return null;

        Promotion promotion = new Promotion();

        JSONObject fieldName = jsonPromotion.GetField("name");
        JSONObject fieldStartTime = jsonPromotion.GetField("from");
        JSONObject fieldEndTime = jsonPromotion.GetField("to");
        JSONObject fieldType = jsonPromotion.GetField("type");
        JSONObject fieldItems = jsonPromotion.GetField("items");
        JSONObject fieldPayout = jsonPromotion.GetField("payout");
        JSONObject fieldState = jsonPromotion.GetField("state");

        // The state field is optional; when absent, parsing continues with the enum's default
        // value.
        if (fieldState != null)
        {
            // Enum.Parse throws on a name that isn't a PromotionState member, and the catch turns
            // that into null.
            try
            {
                promotion.PromotionState = (PromotionState)System.Enum.Parse(typeof(PromotionState), fieldState.str);
                switch(promotion.PromotionState)
                {
                    case PromotionState.Deactivated:
                        return null;

                    case PromotionState.Active:   
                        break;

                    case PromotionState.Testing:
                        if(!LaunchController.Instance.SupportActive)
                            promotion.PromotionState = PromotionState.Active;
                        else
                            return null;
                        break;

                    default:
                        return null; 
                }
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        // KEY
        if (fieldName != null)
        {
            try
            {
                // The name must match a GameEventType member exactly; any other name or a missing
                // field rejects the whole promotion.
                promotion.PromotionKey = (GameEventType)System.Enum.Parse(typeof(GameEventType), fieldName.str);
            }
            catch(System.Exception)
            {
                return null;
            }
        }
        else
            return null;

        // DATE START
        if (fieldStartTime != null)
            promotion.DateTimeStart = Helpers.TimeFromUnixTimestamp((int)fieldStartTime.n).ToLocalTime();
        else
            return null;

        // DATA END
        if (fieldEndTime != null)
            promotion.DateTimeEnd = Helpers.TimeFromUnixTimestamp((int)fieldEndTime.n).ToLocalTime();
        else
            return null;

        // PROMOTION TYPE
        if (fieldType != null)
        {
            try
            {
                promotion.PromotionType = (PromotionType)System.Enum.Parse(typeof(PromotionType), fieldType.str);
            }
            catch(System.Exception)
            {
                return null;
            }
        }
        else
            return null;

        // PROMOTION ITEMS
        if(promotion.PromotionType == PromotionType.Items)
        {
            if (fieldItems != null)
            {
                promotion.PromotionItems = new List<PromotionItem>();
                // An item that fails to parse is skipped rather than rejecting the promotion, so
                // the list may end up empty.
                foreach (JSONObject jsonpromotionItem in fieldItems.list)
                {
                    PromotionItem promoItem = PromotionItem.ParsePromotionItem(jsonpromotionItem);
                    if (promoItem != null)
                        promotion.PromotionItems.Add(promoItem);
                }             
            }
            else
                return null;
        }

        // PROMOTION PAYOUT
        if(promotion.PromotionType == PromotionType.Karma || promotion.PromotionType == PromotionType.Coins)
        {
            // Payout is required only for Karma and Coins; Items promotions ignore it.
            if (fieldPayout != null)
            {
                promotion.PayoutValue = fieldPayout.n;
            }
            else
            {
                return null;
            }
        }

        return promotion;
    }

    /// <summary>
    /// Only Promo_Local_Freshman is handled; any other key leaves promo null and returns null.
    /// </summary>
    public static Promotion CreateLocalPromotion(GameEventType gameEventType, int durationInDays)
    {
        Promotion promo = null;
        IABItem promoItem = null;
        Item item = null;
        List<Item> items;

        switch(gameEventType)
        {
            case GameEventType.Promo_Local_Freshman:
                promoItem = IABController.Instance.GetItemInfoForPromotion(gameEventType);
                if (promoItem == null)
                    return null;

                // Refuses to start when the user already owns the package tied to this promotion.
                if(IABController.Instance.IsOwningPackage(promoItem.ProductID))
                {
                    DebugController.Log("User already owning package of promotion '" + gameEventType + "', unable to start promotion!");
                    return null;
                }

                promo = new Promotion();

                promo.DateTimeStart = DateTime.Now;
                // A durationInDays of 1 makes the window end exactly 24 hours after now.
                promo.DateTimeEnd = promo.DateTimeStart.AddDays(durationInDays);
                promo.PromotionState = PromotionState.Active;
                promo.PromotionKey = GameEventType.Promo_Local_Freshman;
                promo.PromotionType = PromotionType.Items;
                promo.SavePercentage = 0;

                items = new List<Item>();
                // The single item is looked up by this ID, and its current ID, currency and price
                // become the promotion entry.
                items.Add(ItemController.Instance.GetItemByID(12002));
                promo.PromotionItems = PromotionItem.ConvertItemsToPromotionItems(items);
                break;
        }

        return promo;
    }
}
