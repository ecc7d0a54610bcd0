/*
 * Keeps the server promotions as a list, plus at most one local promotion. Awake registers
 * handlers: launch init requests promotions from the server, a time change prunes ended ones, and
 * an in-app purchase can drop the local promotion. ParsePromotionResponse replaces the list and
 * pushes item price overrides to ItemController. SaveValues and LoadValues persist the local
 * promotion in PlayerPrefs under "LocalPromotion", and SerializeValues/DeserializeValues copy that
 * string in and out of a JSON save.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PromotionController : MonoBehaviour, ISaveController
{
	public static PromotionController Instance;
	public List<Promotion> promotions = new List<Promotion>();
    /// <summary>
    /// It is replaced by CreateLocalPromotion and cleared by a matching purchase, by expiry seen in
    /// HasActiveLocalPromotion, or by LoadValues.
    /// </summary>
    private Promotion locaPromotion;

	void Awake()
	{
        Instance = this;
        LaunchController.InitAwake += InitAwake;	
        DaytimeController.OnTimeChanged += CheckofPromotionEnd;
        IABController.OnInappItemPurchased += OnInappItemPurchased;
	}

    void InitAwake()
    {
        AskForPromotions();
    }

    void AskForPromotions()
    {
        ServerCommunicationController.Instance.AskForPromotion();
    }

    /// <summary>
    /// Ended promotions are collected first and removed afterwards, because removing from a List
    /// inside its foreach throws InvalidOperationException.
    /// </summary>
    public void CheckofPromotionEnd(DateTime now)
    {
        if(promotions.Count < 1)
            return;

        List<Promotion> deleteablePromos = new List<Promotion>();
        foreach (Promotion p in promotions)
        {
            // The comparison is strict, so a promotion ending exactly at now is kept until the
            // next call.
            if (p.DateTimeEnd < now)
                deleteablePromos.Add(p);
        }

        foreach (Promotion dp in deleteablePromos)
        {
            promotions.Remove(dp);
        }
    }

	public void ParsePromotionResponse(JSONObject jsonPromotion)
	{	
        if (jsonPromotion == null)
            return;

        // A response replaces every server promotion. A null response returns before this line and
        // keeps the old list.
        promotions.Clear();

        foreach (JSONObject j in jsonPromotion.list)
        {
            Promotion p = Promotion.ParsePromotion(j);
            if (p != null)
            {
                promotions.Add(p);

                // Price overrides are applied when the promotion is parsed, whether or not its
                // window has started.
                if(p.PromotionType == PromotionType.Items)
                    ChangeItemPricesForPromotion(p);
            }
        }
	}

    public Promotion GetLocalPromotion()
    {
        return locaPromotion;
    }

    /// <summary>
    /// ContextMenu lets this run from the component's Inspector menu in the Unity Editor, creating
    /// a one-day promotion.
    /// </summary>
    [ContextMenu("CreateLocalFirstTimeUserPromotion")]
    void CreateLocalFirstTimeUserPromotion()
    {
        CreateLocalPromotion(GameEventType.Promo_Local_Freshman, 1);
    }

    void OnInappItemPurchased(string productid)
    {
        // This is a prefix match, so any product ID beginning with this string clears the local
        // promotion.
        if (productid.StartsWith("hifrog.special.freshman"))
            RemoveLocalPromotion(GameEventType.Promo_Local_Freshman);
    }

    public void RemoveLocalPromotion(GameEventType gameEventType)
    {
        if (locaPromotion == null)
            return;

        if(locaPromotion.PromotionKey == gameEventType)
        {
            locaPromotion = null;
        }
    }

    /// <summary>
    /// When creation fails, the existing local promotion stays as it was.
    /// </summary>
    public void CreateLocalPromotion(GameEventType gameEventType, int durationInDays = 2)
    {
        Promotion promo = Promotion.CreateLocalPromotion(gameEventType, durationInDays);

        if(promo != null)
            locaPromotion = promo;
        else
            DebugController.LogWarning("Unable to create local Promotion, because Promotion.CreateLocalPromotion returned no promotion!");
    }

    void ChangeItemPricesForPromotion(Promotion promotion)
    {
        foreach (PromotionItem pItem in promotion.PromotionItems)
        {
            ItemController.Instance.ChangeItemPriceForPromotion(pItem.Id, pItem.Price, pItem.Currency);
        }
    }

    /// <summary>
    /// PromotionIsInTime also updates each checked promotion's state, and the first match returns.
    /// </summary>
    public bool HasActiveCurrencyPromotion(Currency currency)
    {
        foreach (Promotion p in promotions)
        {
            if (p.PromotionType == PromotionType.Karma && currency == Currency.Karma && p.PromotionIsInTime())
                return true;
            if (p.PromotionType == PromotionType.Coins && currency == Currency.Coins && p.PromotionIsInTime())
                return true;
        }
        return false;
    }

    public bool HasActiveItemPromotion()
    {
        foreach (Promotion p in promotions)
        {
            if (p.PromotionType == PromotionType.Items && p.PromotionIsInTime())
                return true;
        }

        return false;
    }

    /// <summary>
    /// An expired local promotion is dropped here, so later GetLocalPromotion calls return null.
    /// </summary>
    public bool HasActiveLocalPromotion()
    {
        if(locaPromotion == null)
            return false;

        bool isTime = locaPromotion.PromotionIsInTime();

        if (!isTime)
            locaPromotion = null;

        return isTime;
    }

    /// <summary>
    /// Returns the first in-time promotion of the type, in list order.
    /// </summary>
    public Promotion GetPromotionOfType(PromotionType type)
    {
        foreach (Promotion p in promotions)
        {
            if (p.PromotionType == type && p.PromotionIsInTime())
                return p;
        }

        return null;
    }

    /// <summary>
    /// HasActiveLocalPromotion can null out an expired promotion, which then deletes the saved key.
    /// Times are stored with DateTime.ToString, and LoadValues reads them back with DateTime.Parse.
    /// </summary>
    public void SaveValues()
    {
        // save local promotionpackage state
        if (locaPromotion != null && HasActiveLocalPromotion())
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("Promokey", locaPromotion.PromotionKey.ToString());
            json.AddField("StartTime", locaPromotion.DateTimeStart.ToString());
            json.AddField("EndTime", locaPromotion.DateTimeEnd.ToString());
            PlayerPrefs.SetString("LocalPromotion", json.ToString());
        }
        else if (PlayerPrefs.HasKey("LocalPromotion"))
        {
            PlayerPrefs.DeleteKey("LocalPromotion");
        }
    }

    /// <summary>
    /// Rebuilds the promotion via Promotion.CreateLocalPromotion, then restores the saved window,
    /// so the duration of 2 passed there is overwritten. A missing end field leaves 1970, which
    /// fails the check below and nulls it.
    /// </summary>
    public void LoadValues(bool afterPause = false)
    {
        // load local promotionpackage state
        string keyPromo = PlayerPrefs.GetString("LocalPromotion", string.Empty);
        if (!string.IsNullOrEmpty(keyPromo))
        {
            JSONObject json = new JSONObject(keyPromo);

            GameEventType promoKey = GameEventType.None;
            JSONObject fieldKey = json.GetField("Promokey");
            if (fieldKey != null)
            {
                promoKey = (GameEventType)Enum.Parse(typeof(GameEventType), fieldKey.str);
            }

            var timeStart = new DateTime(1970, 1, 1);
            JSONObject fieldStartTime = json.GetField("StartTime");
            if(fieldStartTime != null)
            {
                timeStart = DateTime.Parse(fieldStartTime.str);
            }

            var endTime = new DateTime(1970, 1, 1);
            JSONObject fieldEndTime = json.GetField("EndTime");
            if (fieldEndTime != null)
            {
                endTime = DateTime.Parse(fieldEndTime.str);
            }

            // The end is inclusive, matching PromotionIsInTime.
            if (DateTime.Now <= endTime)
            {
                // Rebuilding re-checks package ownership, so a purchased package is not restored.
                locaPromotion = Promotion.CreateLocalPromotion(promoKey, 2);
                if (locaPromotion != null)
                {
                    locaPromotion.DateTimeStart = timeStart;
                    locaPromotion.DateTimeEnd = endTime;
                }
            }
            else
            {
                locaPromotion = null;
            }
        }
    }


    public void SerializeValues(ref JSONObject json)
    {
        // URL-escaping keeps the stored JSON text intact inside the field; DeserializeValues
        // reverses it.
        json.AddField("LocalPromotion", WWW.EscapeURL(PlayerPrefs.GetString("LocalPromotion", string.Empty)));
    }

    public void DeserializeValues(JSONObject json)
    {
        PlayerPrefs.SetString("LocalPromotion", WWW.UnEscapeURL(json.GetField("LocalPromotion").str));
    }

    public void ClearPromotions()
    {
        promotions.Clear();
    }

    /// <summary>
    /// Replaces only the in-time promotion of this type. The new one runs from local midnight today
    /// for one day, with a 1.25 multiplier that GetPayoutPercentage shows as 25.
    /// </summary>
    public void CreatePromotion(PromotionType promotionType, GameEventType eventType)
    {
        Promotion existingPromo = GetPromotionOfType(promotionType);
        if (existingPromo != null)
            promotions.Remove(existingPromo);

        Promotion promo = new Promotion();
        promo.PromotionKey = eventType;
        promo.PromotionType = promotionType;
        promo.DateTimeStart = DateTime.Now.Date;
        promo.DateTimeEnd = promo.DateTimeStart.AddDays(1);
        promo.PayoutValue = 1.25f;
        promotions.Add(promo);
    }
}
