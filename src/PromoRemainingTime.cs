/*
 * Shows a live countdown for one promotion on a label and, when a second label is assigned, swaps
 * it with a payout message while punch-rotating the object. OnEnable fetches the promotion from
 * PromotionController, either the local one or the in-time one of PromoType, and caches its window
 * and localized strings. Update then recomputes the remaining seconds from the wall clock each
 * frame. When the countdown goes negative, the object stops itself.
 */
using System;
using UnityEngine;

public class PromoRemainingTime : MonoBehaviour
{
    public PromotionType PromoType;
    public UILabel PromoTime;
    public UILabel PromoLabel;
    public bool UseLocalPromotion;

    private bool showPromoTimer;
    private int payoutValue;
    private int promoTotalSeconds;
    private DateTime promoStartTime;
    private DateTime promoEndTime;
    private bool labelExchangeActive;
    private float timeForNextExchange;
    /// <summary>
    /// Seconds between swaps of PromoTime and PromoLabel visibility.
    /// </summary>
    private float timerForNextExchange = 5.0f;

    private string text = string.Empty;
    private string amount = string.Empty;

    private void OnEnable()
    {
        Promotion promo;

        if(UseLocalPromotion)
            promo = PromotionController.Instance.GetLocalPromotion();
        else
            promo = PromotionController.Instance.GetPromotionOfType(PromoType);

        // A multiplier of 1.25 gives 25, which replaces the "<TargetValue>" placeholder below.
        payoutValue = promo.GetPayoutPercentage();
        promoStartTime = promo.DateTimeStart;
        promoEndTime = promo.DateTimeEnd;
        // Update subtracts the elapsed seconds from this fixed total. For example, a 10:00–12:00
        // window gives 7200; at 11:30, 7200 − 5400 leaves 1800 seconds.
        promoTotalSeconds = (int)promoEndTime.Subtract(promoStartTime).TotalSeconds;
        showPromoTimer = true;

        text = Localization.Get("Promo.Only");
        amount = Localization.Get("Promo.More");
        amount = amount.Replace("<TargetValue>", payoutValue.ToString());

        if (PromoLabel != null)
        {
            labelExchangeActive = true;
            timeForNextExchange = Time.time;
            // The payout label starts hidden so the timer shows first; Update alternates the two.
            PromoLabel.alpha = 0.0f;

            transform.localEulerAngles = Vector3.zero;
            // Its 5-second loop matches the default swap interval; iTween calls ResetRotation by
            // name when each punch completes.
            iTween.PunchRotation(gameObject, iTween.Hash("amount", new Vector3(-40.0f, 5.0f, 5.0f), "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop, "time", 5.0f, "oncomplete", "ResetRotation", "oncompletetarget", gameObject));
        }
    }

    private void ResetRotation()
    {
        transform.localEulerAngles = Vector3.zero;
    }

    private void Update()
    {
        if (!showPromoTimer)
            return;

        // DateTime.Now is local time, like the promotion times, which parsing converts to local.
        int elapsedTime = (int)DateTime.Now.Subtract(promoStartTime).TotalSeconds;
        int time = promoTotalSeconds - elapsedTime;

        // Zero is still displayed; the object only deactivates once the remaining time is
        // negative.
        if(time >= 0)
        {
            // Item promotions show the bare time without the "Promo.Only" prefix.
            if (PromoType != PromotionType.Items)
                PromoTime.text = text + " " + Helpers.GetTimeStringFromSeconds(time, true);
            else
                PromoTime.text = Helpers.GetTimeStringFromSeconds(time, true);
        }
        else
        {
            DeactivateGameObject();
        }

        if(labelExchangeActive)
        {
            timeForNextExchange += Time.deltaTime;
            if (timeForNextExchange > timerForNextExchange)
            {
                timeForNextExchange = 0.0f;
                // PromoTime's alpha decides which label is currently visible, so each pass flips
                // them.
                if (PromoTime.alpha > 0.1f)
                {
                    PromoTime.alpha = 0.0f;
                    PromoLabel.alpha = 1.0f;
                    PromoLabel.text = amount;
                }
                else
                {
                    PromoTime.alpha = 1.0f;
                    PromoLabel.alpha = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// Stops the tween before disabling the object; OnEnable restarts both the timer and the tween
    /// on re-enable.
    /// </summary>
    private void DeactivateGameObject()
    {
        showPromoTimer = false;
        PromoTime.text = "0s";
        labelExchangeActive = false;
        iTween.Stop(gameObject);
        gameObject.SetActive(false);
    }
}
